/*
 * Turns a stream of progress events into a percentage and a coloured log. Ticks and flagged
 * reports advance a step counter, which is scaled against the total set by SetProgressSteps, and
 * every report also appends a styled log entry. SetProgressSteps has to be called before events
 * arrive, because without a positive total the percentage is never recalculated. The
 * import-complete message forces the bar to 100 and replaces the info text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Domain.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Landeno.RalnerenBridge.Application.ViewModels
{
    public abstract partial class ProgressViewModelBase : ObservableObject
    {
        [ObservableProperty] private string _infoText = Translations.ImportWait;
        [ObservableProperty] private int _progressValue = 0;

        protected int ProgressSteps { get; set; } = 0;
        /// <summary>
        /// Running count of completed steps. Only SetProgressSteps resets it, so it keeps growing
        /// across events and can exceed ProgressSteps.
        /// </summary>
        private int _progressStepsDone = 0;

        public ObservableCollection<LogEntry> LogEntries { get; } =
            new ObservableCollection<LogEntry>();

        public void SetProgressSteps(int steps)
        {
            ProgressSteps = steps;
            ProgressValue = 0;
            _progressStepsDone = 0;
        }

        public virtual void ReportProgressEvent(ProgressEvent report)
        {
            switch (report)
            {
                // A tick can advance several steps at once through its Count. Event types not
                // matched here are silently ignored.
                case ProgressTick tick:
                    AdvanceProgress(tick.Count);
                    break;
                case ProgressReport progressMessage:
                    HandleProgressReport(progressMessage);
                    break;
            }
        }

        private void HandleProgressReport(ProgressReport report)
        {
            var color = report.Status switch
            {
                ProgressMessageStatus.Initialization => Brushes.LightGray,
                ProgressMessageStatus.Success => Brushes.Green,
                ProgressMessageStatus.Error => Brushes.Red,
                ProgressMessageStatus.Warning => Brushes.Orange,
                ProgressMessageStatus.Skipped => Brushes.DarkGray,
                _ => Brushes.Black
            };

            // Only Step-status messages are bold. Step has no colour arm above, so it falls
            // through to black.
            var weight = report.Status == ProgressMessageStatus.Step
                ? FontWeights.Bold
                : FontWeights.Normal;

            LogEntries.Add(new LogEntry{
                Text = report.Message,
                Foreground = color,
                FontWeight = weight,
                FontStyle = FontStyles.Normal
            });
            
            if (report.MoveProgressBar)
                AdvanceProgress(1);

            // Completion is detected by comparing the message text with the translated string, so
            // the report has to carry exactly that text.
            if (report.Message == Translations.ImportComplete)
            {
                InfoText = Translations.ImportComplete;
                ProgressValue = 100;
            }
        }

        private void AdvanceProgress(int steps)
        {
            _progressStepsDone += steps;
            RecalculateProgressValue();
        }

        private void RecalculateProgressValue()
        {
            if (ProgressSteps <= 0) return;

            // Math.Round uses banker's rounding, so 1 of 8 steps gives 12.5, which rounds to 12.
            // Clamping caps any overshoot, so 10 of 8 steps shows 100.
            var value = (int)Math.Round(
                (_progressStepsDone / (double)ProgressSteps) * 100
            );

            ProgressValue = Math.Clamp(value, 0, 100);
        }
    }
}
