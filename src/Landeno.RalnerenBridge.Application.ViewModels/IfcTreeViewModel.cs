/*
 * Drives the element tree view. UpdateTreeModel rebuilds RootNodes from a model: each root subtree
 * is built by IfcTreeNodeViewModel.FromIfcTreeView, then styled by TraverseTree, then added, and
 * finally every node is expanded. Styling depends on each node's status, which adds a translated
 * prefix, colour, font and strikethrough, and on its spatial type, which picks the icon. The
 * commands expand or collapse the whole tree. SelectItem broadcasts the selected node's parameter
 * and unit through the default weak-reference messenger.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;
using System.Windows.Media;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Microsoft.Extensions.Logging;
using CommunityToolkit.Mvvm.Messaging;
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Domain.Abstractions;
using System.Windows;
using Landeno.RalnerenBridge.Infrastructure.Tracking;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class IfcTreeViewModel(ILogger<IfcTreeViewModel> logger) : ObservableObject
{
    #region Private readonly fields
    private readonly ILogger<IfcTreeViewModel> _logger = logger;
    #endregion

    #region Methods
    /// <summary>
    /// Update IFC items in tree
    /// </summary>
    public void UpdateTreeModel(IfcTreeModel ifcTreeModel)
    {
        _logger.MethodCalled(nameof(UpdateTreeModel));
        try
        {
            // Old nodes are cleared first, so each call replaces the tree rather than merging into
            // it.
            RootNodes.Clear();
            foreach (var rootNode in ifcTreeModel?.TreeItem.Select(x => IfcTreeNodeViewModel.FromIfcTreeView(x, _logger)))
            {
                // Styling happens before the node is added, so the view first sees the root
                // already prefixed and coloured.
                TraverseTree(rootNode);
                RootNodes.Add(rootNode);
            }
            ExpandAll(); // we are currently not applying any "default state" to the nodes, so we need to expand them all just to make sure that we are able to see the nodes
        }
        catch (System.Exception ex)
        {
            // Exceptions are logged and swallowed, which can leave RootNodes partly filled and not
            // expanded.
            _logger.UnhandledException(ex, nameof(UpdateTreeModel));
        }
        _logger.MethodFinished(nameof(UpdateTreeModel));
    }
    #endregion

    #region Private Methods

    [RelayCommand]
    private void SelectItem(IfcTreeNodeViewModel node)
    {
        _logger.MethodCalled(nameof(SelectItem));

        // A message is sent only when both the parameter and the length unit are present.
        // Otherwise a selection does nothing beyond logging.
        if (node is { Tm32Parameter: not null })
            if (node.LengthUnit.HasValue)
                WeakReferenceMessenger.Default.Send(
                    new SelectedTreeItemParameterMessage(node.Tm32Parameter, node.LengthUnit));

        _logger.MethodFinished(nameof(SelectItem));
    }

    [RelayCommand]
    private void ExpandAll()
    {
        _logger.MethodCalled(nameof(ExpandAll));

        foreach (var rootNode in RootNodes)
            SetExpandedRecursive(rootNode, true);

        _logger.MethodFinished(nameof(ExpandAll));
    }

    [RelayCommand]
    private void CollapseAll()
    {
        _logger.MethodCalled(nameof(CollapseAll));

        foreach (var rootNode in RootNodes)
            SetExpandedRecursive(rootNode, false);

        _logger.MethodFinished(nameof(CollapseAll));
    }

    /// <summary>
    /// Walks the tree depth-first, setting a parent before its children.
    /// </summary>
    internal void SetExpandedRecursive(IfcTreeNodeViewModel node, bool isExpanded)
    {
        _logger.MethodCalled(nameof(SetExpandedRecursive));

        node.IsExpanded = isExpanded;
        foreach (var child in node.Children)
            SetExpandedRecursive(child, isExpanded);

        _logger.MethodFinished(nameof(SetExpandedRecursive));
    }

    /// <summary>
    /// Must run once per node, because each call prepends the status prefix again. For example, two
    /// passes over a New node "Wall" yield "(New) (New) Wall" in the current language.
    /// </summary>
    internal void TraverseTree(IfcTreeNodeViewModel node)
    {
        _logger.MethodCalled(nameof(TraverseTree));

        node.Text = PrependPrefix(node);

        // Unchanged keeps the constructor defaults. Any status outside the four handled ones
        // throws, and UpdateTreeModel catches it.
        switch (node.Status)
        {
            case IfcElementStatus.New:
                node.TextColor = Brushes.Green;
                node.FontWeight = FontWeights.Bold;
                node.FontStyle = FontStyles.Italic;
                break;
            case IfcElementStatus.Updated:
                node.TextColor = Brushes.Orange;
                node.FontStyle = FontStyles.Italic;
                break;
            case IfcElementStatus.Deleted:
                node.TextColor = Brushes.Black;
                node.TextDecorations = TextDecorations.Strikethrough;
                break;
            case IfcElementStatus.Unchanged:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(node));
        }

        // Spatial types missing from the cache get a null icon.
        node.IconSource = ImageCache.GetValueOrDefault(node.SpatialType);

        foreach (var child in node.Children)
            TraverseTree(child);

        _logger.MethodFinished(nameof(TraverseTree));
    }

    /// <summary>
    /// For example, an Updated node with text "Door" becomes "(" + Translations.Updated + ") Door",
    /// while Unchanged text is returned as-is.
    /// </summary>
    private static string PrependPrefix(IfcTreeNodeViewModel node) =>
        node.Status switch
        {
            IfcElementStatus.New => $"({Translations.New}) {node.Text}",
            IfcElementStatus.Updated => $"({Translations.Updated}) {node.Text}",
            IfcElementStatus.Deleted => $"({Translations.Deleted}) {node.Text}",
            IfcElementStatus.Unchanged => node.Text,
            _ => throw new ArgumentOutOfRangeException(nameof(node))
        };
    #endregion

    #region Fields
    /// <summary>
    /// Static, so it is built once and shared by all instances. Room and Zone map to the same icon.
    /// </summary>
    private static readonly Dictionary<IfcSpatialType, ImageSource?> ImageCache = new()
    {
        { IfcSpatialType.Project, Icons.Site.Convert() },
        { IfcSpatialType.Building, Icons.Building.Convert() },
        { IfcSpatialType.Level, Icons.Storey.Convert() },
        { IfcSpatialType.Room, Icons.Space.Convert() },
        { IfcSpatialType.Zone, Icons.Space.Convert() },
        { IfcSpatialType.LuminaireWaypoint, Icons.Luminaire.Convert() }
    };
    #endregion

    #region Observables
    [ObservableProperty]
    private ObservableCollection<IfcTreeNodeViewModel> _rootNodes = [];

    [ObservableProperty]
    private bool _disableViewFlag;
    #endregion
}
