/*
 * Holds one line of log text with the WPF brush, weight and style to draw it. By default it is
 * black, normal-weight, upright text.
 */
using System.Windows;
using System.Windows.Media;

namespace Landeno.RalnerenBridge.Application.ViewModels.Models;

public class LogEntry
{
    public string Text { get; set; } = string.Empty;

    public Brush Foreground { get; set; } = Brushes.Black;

    public FontWeight FontWeight { get; set; } = FontWeights.Normal;

    public FontStyle FontStyle { get; set; } = FontStyles.Normal;
}
