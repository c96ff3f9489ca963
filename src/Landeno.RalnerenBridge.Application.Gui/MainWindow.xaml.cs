/*
 * Builds a dependency-injection host when the window is constructed and runs the authentication
 * and Revit-version startup checks. If a check fails, the window is closed and ErrorOccured is
 * set, which GuiLauncher reads to return Failed instead of showing the dialog. If the checks pass,
 * progress reports are routed to the ImportViewModel, the ShellViewModel is activated, and a
 * ShellView is placed in the window. UpdateShellViewModelProperties then hands the command data to
 * that same host-resolved ShellViewModel. On closing, tracking data is stamped and sent.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.UI;
using Landeno.RalnerenBridge.Application.Gui.Services;
using Landeno.RalnerenBridge.Application.Gui.Views.Controls;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Application.ViewModels.Services;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Tracker = Landeno.RalnerenBridge.Infrastructure.Tracking.Services.Tracker;

namespace Landeno.RalnerenBridge.Application.Gui;

public partial class MainWindow
{
    /// <summary>
    /// Set only when the startup checks fail.
    /// </summary>
    public bool ErrorOccured { get; private set; }
    /// <summary>
    /// Formatted as "version.subversion.build, name", for example "2024.2.0, Autodesk Revit 2024".
    /// It stays null when the command data is null and is still passed on through the
    /// null-forgiving operator.
    /// </summary>
    private string? _revitVersion;
    private readonly IHost _host;
    /// <summary>
    /// ApplicationStarted logs the milliseconds from this moment until the startup wiring below has
    /// finished.
    /// </summary>
    private readonly DateTime _startupTime = DateTime.UtcNow;

    /// <summary>
    /// The window argument is not used. When data is null, the ShellViewModel still receives it,
    /// but MethodFinished is never logged because of the early return.
    /// </summary>
    public void UpdateShellViewModelProperties(ExternalCommandData data, Window window)
    {
        var logger = _host.Services.GetRequiredService<ILogger<MainWindow>>();
        logger.MethodCalled(nameof(UpdateShellViewModelProperties));

        var shellViewModel = _host.Services.GetRequiredService<ShellViewModel>();
        shellViewModel.SetExternalCommandData(data);

        if (data is null)
        {
            return;
        }

        logger.MethodFinished(nameof(UpdateShellViewModelProperties));
    }

    /// <summary>
    /// Runs before UpdateShellViewModelProperties, so the Revit version is read here from the
    /// command data, for WithRevitVersion below.
    /// </summary>
    public MainWindow(ExternalCommandData data)
    {
        Closing += OnClosing;
        if (data is not null)
            _revitVersion = $"{data.Application.Application.VersionNumber}.{data.Application.Application.SubVersionNumber}.{data.Application.Application.VersionBuild}, {data.Application.Application.VersionName}";
        
        // Every later service lookup in this class, including the ones in OnClosing, goes through
        // this host.
        _host = HostConfiguration.ConfigureHost();
        
        var logger = _host.Services.GetRequiredService<ILogger<MainWindow>>();
        var tracker = _host.Services.GetRequiredService<RalnerenBridgeForRevitTrackingModelV1>();
        
        logger.MethodCalled();

        var instrumentationSource = _host.Services.GetRequiredService<InstrumentationSource>();
        // This counts one start for each construction, before the startup checks decide whether
        // the window will be shown.
        instrumentationSource.Meter.CreateCounter<long>("application.gui.mainwindow.starts").Add(1);
        
        var configuration = _host.Services.GetRequiredService<IConfiguration>();
        
        using (var activity = instrumentationSource.ActivitySource.StartActivity(
                    "RalneRenBridge Initialization",
                    ActivityKind.Internal))
        {
            logger.ApplicationStarting(Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? string.Empty,
                configuration["Datahub:Environment"] ?? string.Empty);
        
            // A false result means one of the startup checks failed; the window is
            // closed before it was ever shown.
            var startupChecksPassed = StartupBuilder
                .Create(_host.Services, logger, tracker)
                .WithAuthentication()
                .WithRevitVersion(_revitVersion!)
                .TryBuild();
        
            // On failure the constructor returns here, so InitializeComponent never runs and
            // ShellViewHost is never filled.
            if (!startupChecksPassed)
            {
                Close();
                ErrorOccured = true;
                return;
            }

            // Progress routing and shell activation happen before InitializeComponent and before
            // the ShellView is created from the same ShellViewModel.
            ConfigureProgressReporting();
            ActivateMessengerAndSetMainWindow(logger);
        
            Icon = StartupServices.LoadIcon(Icons.RalneRen_Logo_16x16);
        
            logger.ApplicationStarted((long)(DateTime.UtcNow - _startupTime).TotalMilliseconds);

            InitializeComponent();

        }
        
        using (var activity = instrumentationSource.ActivitySource.StartActivity(
                    "RalneRenBridge Running",
                    ActivityKind.Internal))
        {
            ShellViewHost.Content = new ShellView(_host.Services.GetRequiredService<ShellViewModel>());
        }

        logger.MethodFinished();
    }

    private void ConfigureProgressReporting()
    {
        var logger = _host.Services.GetRequiredService<ILogger<MainWindow>>();
        
        logger.MethodCalled();

        // The cast requires the registered IProgress<ProgressEvent> to be an ImportProgress; any
        // other implementation throws InvalidCastException here.
        var importProgress = (ImportProgress)_host.Services.GetRequiredService<IProgress<Domain.Abstractions.ProgressEvent>>();
        var importViewModel = _host.Services.GetRequiredService<ImportViewModel>();
        // Each report raised through the shared ImportProgress is forwarded to the
        // ImportViewModel.
        importProgress.ProgressReported += (_, args) => importViewModel.ReportProgressEvent(args.Report);
        
        logger.MethodFinished();
    }


    private void ActivateMessengerAndSetMainWindow(ILogger logger)
    {
        logger.MethodCalled();

        var shellViewModel = _host.Services.GetRequiredService<ShellViewModel>();
        shellViewModel.IsActive = true;
        shellViewModel.SetMainWindow(this);
        
        logger.MethodFinished();
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        var logger = _host.Services.GetRequiredService<ILogger<MainWindow>>();
        var tracker = _host.Services.GetRequiredService<RalnerenBridgeForRevitTrackingModelV1>();
        
        logger.MethodCalled();
        logger.ApplicationShuttingDown();
        // FinishedAt is stamped before TryTrack and TrySend so the tracked data carries the
        // closing time.
        tracker.FinishedAt = DateTime.UtcNow;
        tracker.TryTrack();
        tracker.TrySend();
        // Detaching here keeps a later Closing on this instance from tracking and sending a second
        // time.
        Closing -= OnClosing;
        
        logger.MethodFinished();

        // Give the Messenger time to unregister its subscribers and tracking to send tracking data
        Thread.Sleep(1000);
    }
}
