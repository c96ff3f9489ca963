/*
 * Names the two values an import type can take: ReferencePlane and FreePlaced.
 */
namespace Landeno.RalnerenBridge.Application.ViewModels.Models;

public enum ImportTypeReferencePlane
{
    ReferencePlane,
    FreePlaced
}
