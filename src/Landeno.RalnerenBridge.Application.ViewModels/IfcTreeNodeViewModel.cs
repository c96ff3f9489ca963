/*
 * Represents one node of a displayed element tree. Each node carries the element's status, spatial
 * type, parameter and optional length unit as plain properties. It also holds bindable display
 * state (text, colour, font, icon, decorations, expansion) that starts neutral and is restyled
 * later by IfcTreeViewModel.TraverseTree. FromIfcTreeView builds a whole subtree at once by
 * copying each model entry and recursing into its TreeItem children.
 */
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Domain.Abstractions.Enums;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Infrastructure.Tracking;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class IfcTreeNodeViewModel : ObservableObject
{
    #region Constructor
    /// <summary>
    /// Every node starts with black, normal-weight, normal-style text, and with no icon, no
    /// decorations and collapsed.
    /// </summary>
    public IfcTreeNodeViewModel(string text, IfcElementStatus status, IfcSpatialType spatialType, Tm32Parameter parameter, LengthUnit? lengthUnit)
    {
        Status = status;
        SpatialType = spatialType;
        Tm32Parameter = parameter;
        LengthUnit = lengthUnit;
        // Backing fields are assigned directly, so the generated properties raise no change
        // notifications during construction.
        _text = text;
        _textColor = Brushes.Black;
        _fontWeight = FontWeights.Normal;
        _fontStyle = FontStyles.Normal;
        Children = new ObservableCollection<IfcTreeNodeViewModel>();
    }
    #endregion

    #region Properties
    public IfcElementStatus Status { get; set; }

    public IfcSpatialType SpatialType { get; set; }

    public Tm32Parameter Tm32Parameter { get; set; }

    public LengthUnit? LengthUnit { get; set; }

    /// <summary>
    /// Get-only, so the collection instance never changes; children are added into it, as
    /// FromIfcTreeView does.
    /// </summary>
    public ObservableCollection<IfcTreeNodeViewModel> Children { get; }
    #endregion

    #region Observables
    [ObservableProperty]
    private string _text;

    [ObservableProperty]
    private Brush _textColor;

    [ObservableProperty]
    private FontWeight _fontWeight;

    [ObservableProperty]
    private FontStyle _fontStyle;

    [ObservableProperty]
    private ImageSource? _iconSource;

    [ObservableProperty]
    private TextDecorationCollection? _textDecorations;

    [ObservableProperty]
    private bool _isExpanded;
    #endregion

    #region Methods
    /// <summary>
    /// Only the pair's value is read and the Guid key is dropped. Children keep the model's
    /// enumeration order, and the recursion depth equals the model tree's depth.
    /// </summary>
    public static IfcTreeNodeViewModel FromIfcTreeView(KeyValuePair<Guid, IfcTreeModel> node, ILogger logger)
    {
        logger.MethodCalled(nameof(FromIfcTreeView));
        var newNode = new IfcTreeNodeViewModel(node.Value.Content, node.Value.Status, node.Value.SpatialType, node.Value.Tm32Parameter, node.Value.LengthUnit);
        foreach (var child in node.Value.TreeItem)
            newNode.Children.Add(FromIfcTreeView(child, logger));
        logger.MethodFinished(nameof(FromIfcTreeView));
        return newNode;
    }
    #endregion
}
