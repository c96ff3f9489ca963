using System.Globalization;
using System.IO;
using System.Windows;
using Autodesk.Revit.UI;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Landeno.RalnerenBridge.Application.Abstractions;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Application.ViewModels.Services;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Domain.Implementations.Services;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Application.ViewModels;

/// <summary>
/// Hosts the child view models of the main window: the welcome screen until an IFC file is
/// chosen, then the tree; the TM-32 table follows the tree's selection through the default
/// messenger, which IsActive registers.
/// </summary>
public partial class ShellViewModel : ObservableRecipient, IRecipient<SelectedTreeItemParameterMessage>
{
    private readonly ILogger<ShellViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IDialogService _dialogService;
    private readonly RalnerenBridgeForRevitTrackingModelV1 _tracking;
    private ExternalCommandData? _data;
    private Window? _mainWindow;
    private FileInfo? _selectedFile;
    private CreatePrototypesResult? _createPrototypesResult;

    public ShellViewModel(
        ILogger<ShellViewModel> logger,
        ILoggerFactory loggerFactory,
        IDialogService dialogService,
        RalnerenBridgeForRevitTrackingModelV1 tracking,
        WelcomeViewModel welcome,
        IfcTreeViewModel ifcTree,
        Tm32TableViewModel tm32Table,
        ImportViewModel import,
        InfoFooterViewModel infoFooter)
    {
        _logger = logger;
        _loggerFactory = loggerFactory;
        _dialogService = dialogService;
        _tracking = tracking;
        Welcome = welcome;
        IfcTree = ifcTree;
        Tm32Table = tm32Table;
        Import = import;
        InfoFooter = infoFooter;
        _currentContent = welcome;
    }

    public WelcomeViewModel Welcome { get; }
    public IfcTreeViewModel IfcTree { get; }
    public Tm32TableViewModel Tm32Table { get; }
    public ImportViewModel Import { get; }
    public InfoFooterViewModel InfoFooter { get; }

    [ObservableProperty]
    private object _currentContent;

    [ObservableProperty]
    private ImportTypeReferencePlane _selectedReferencePlane;

    public void SetExternalCommandData(ExternalCommandData? data) => _data = data;

    public void SetMainWindow(Window window) => _mainWindow = window;

    public void Receive(SelectedTreeItemParameterMessage message) => Tm32Table.Init(message.Parameter, message.LengthUnit);

    [RelayCommand]
    private void SelectFile()
    {
        _logger.MethodCalled();
        if (_data is not null && IfcFileSelectionService.TrySelectFile(out var file))
            LoadFile(file!);
        _logger.MethodFinished();
    }

    /// <summary>
    /// Compares the file with the open document and shows the result in the tree; a file that
    /// cannot be read is reported in the import log.
    /// </summary>
    private void LoadFile(FileInfo file)
    {
        try
        {
            _createPrototypesResult = new ImportService(_loggerFactory, _tracking).CreatePrototypes(_data!, file);
            _selectedFile = file;
            IfcTree.UpdateTreeModel(_createPrototypesResult.TreeModel);
            CurrentContent = IfcTree;
        }
        catch (Exception ex)
        {
            _createPrototypesResult = null;
            _logger.UnhandledException(ex);
            Import.ReportProgressEvent(new ProgressReport(
                string.Format(CultureInfo.CurrentCulture, Translations.Error ?? "", ex.Message),
                ProgressMessageStatus.Error));
        }
        FinishCommand.NotifyCanExecuteChanged();
    }

    private bool CanFinish() => _createPrototypesResult is { ProgressSteps: > 0 };

    /// <summary>
    /// Imports on Revit's thread while the progress window runs on its own; afterwards the file is
    /// read again, so the tree shows the model's new state.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanFinish))]
    private void Finish()
    {
        _logger.MethodCalled();
        var result = _createPrototypesResult!;
        var cts = new CancellationTokenSource();
        IfcTree.DisableViewFlag = true;
        _dialogService.ShowImportProgress(result.ProgressSteps, cts);
        Import.StartImportProcess(result.ProgressSteps, _data!, result, SelectedReferencePlane, cts.Token);
        IfcTree.DisableViewFlag = false;
        LoadFile(_selectedFile!);
        _logger.MethodFinished();
    }

    [RelayCommand]
    private void SendHelp() => _dialogService.ShowAbout();

    [RelayCommand]
    private void Exit() => _mainWindow?.Close();
}
