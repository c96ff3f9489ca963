/*
 * Pairs a Tm32Parameter with an optional LengthUnit in one record, built and unpacked positionally
 * through its constructor and Deconstruct.
 */
using Landeno.RalnerenBridge.Domain.Abstractions.Enums;
using Landeno.RalnerenBridge.Domain.Ifc2x3;

namespace Landeno.RalnerenBridge.Application.ViewModels.Models;

public sealed record SelectedTreeItemParameterMessage
{
    /// <summary>
    /// LengthUnit defaults to null, so callers may pass only the parameter.
    /// </summary>
    public SelectedTreeItemParameterMessage(Tm32Parameter Parameter ,LengthUnit? LengthUnit=null)
    {
        this.Parameter = Parameter;
        this.LengthUnit= LengthUnit;
    }

    public Tm32Parameter Parameter { get; init; }
    public LengthUnit? LengthUnit { get; init; }

    public void Deconstruct(out Tm32Parameter Parameter, out LengthUnit? LengthUnit)
    {
        Parameter = this.Parameter;
        LengthUnit = this.LengthUnit;
    }
}
