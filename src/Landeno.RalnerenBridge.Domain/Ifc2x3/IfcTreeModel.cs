using Landeno.RalnerenBridge.Domain.Abstractions.Enums;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

namespace Landeno.RalnerenBridge.Domain.Ifc2x3;

/// <summary>
/// A node of the file's spatial tree, keyed by GlobalId in its parent and kept in file order. The
/// root is a container whose entries are the tree's root nodes; only luminaires carry parameters.
/// </summary>
public class IfcTreeModel
{
    public string Content { get; set; } = string.Empty;

    public IfcElementStatus Status { get; set; } = IfcElementStatus.Unchanged;

    public IfcSpatialType SpatialType { get; set; }

    public Tm32Parameter? Tm32Parameter { get; set; }

    public LengthUnit? LengthUnit { get; set; }

    public Dictionary<Guid, IfcTreeModel> TreeItem { get; } = [];
}
