/*
 * Backs a WPF table of luminaire data for one selected Tm32Parameter. Init copies the parameter
 * with its length fields converted from feet to meters. It then rebuilds five titled sections,
 * each filled by ObservableCollectionService from its own property dictionary. HeadLine, InfoText
 * and Sections are CommunityToolkit observable properties, so each assignment in Init notifies
 * bound views. Without a parameter, the view shows a prompt to select a luminaire.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Application.ViewModels.Services;
using Landeno.RalnerenBridge.Domain.Abstractions.Enums;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class Tm32TableViewModel : ObservableObject
{
    private ILogger<Tm32TableViewModel> _logger;

    /// <summary>
    /// The international foot is defined as exactly 0.3048 m.
    /// </summary>
    private const double MetersPerFoot = 0.3048;

    [ObservableProperty]
    private string? _headLine;

    [ObservableProperty]
    private string? _infoText;

    [ObservableProperty]
    private ObservableCollection<TableSection>? _sections;

    /// <summary>
    /// Writes the backing fields directly, so no change events fire during construction. The start
    /// state matches Init(null), except that HeadLine stays null instead of empty.
    /// </summary>
    public Tm32TableViewModel(ILogger<Tm32TableViewModel> logger)
    {
        _logger = logger;
        _infoText = Translations.ResourceManager.GetString(nameof(Translations.SelectLuminaire), CultureInfo.CurrentUICulture);
        _sections = [];
    }

    /// <summary>
    /// Each call replaces Sections with a new collection rather than changing the old one. Views
    /// must therefore bind to the Sections property and not hold a previous collection.
    /// </summary>
    internal void Init(Tm32Parameter? tm32Parameter, LengthUnit? lengthUnit)
    {
        _logger.MethodCalled(nameof(Init));
        // The converted copy is null only when the input is null, and the caller's object stays
        // unchanged.
        var tm32ParameterInMeter = ConvertTm32LengthToMeter(tm32Parameter);
        if (tm32ParameterInMeter is not null)
        {
            _logger.SelectionStatementCase($"{nameof(Tm32Parameter)} is not null", nameof(Init));
            HeadLine = Translations.ResourceManager.GetString(nameof(Translations.Tm32ParameterHeader), CultureInfo.CurrentUICulture);
            InfoText = string.Empty;

            var unit = GetLengthUnitAsString(lengthUnit);
            // Sections appear in this order. Each section's rows come only from the properties its
            // dictionary names.
            Sections = new ObservableCollection<TableSection>
            {
                new TableSection(
                    Translations.General,
                    tm32ParameterInMeter.ToObservableCollection(ObservableCollectionService.GetGeneralSectionProperties(unit))),
                new TableSection(
                    Translations.Photometric,
                    tm32ParameterInMeter.ToObservableCollection(ObservableCollectionService.GetPhotometricSectionProperties)),
                new TableSection(
                    Translations.Mounting,
                    tm32ParameterInMeter.ToObservableCollection(ObservableCollectionService.GetMountingSectionProperties)),
                new TableSection(
                    Translations.Mechanical,
                    tm32ParameterInMeter.ToObservableCollection(ObservableCollectionService.GetMechanicalSectionProperties)),
                new TableSection(
                    Translations.Electrical,
                    tm32ParameterInMeter.ToObservableCollection(ObservableCollectionService.GetElectricalSectionProperties))
            };
        }
        else
        {
            // Clears any previous luminaire so the table returns to the prompt.
            _logger.SelectionStatementCase($"{nameof(Tm32Parameter)} is null", nameof(Init));
            HeadLine = string.Empty;
            InfoText = Translations.ResourceManager.GetString(nameof(Translations.SelectLuminaire), CultureInfo.CurrentUICulture);
            Sections = [];
        }

        _logger.MethodFinished(nameof(Init));
    }

    private static string GetLengthUnitAsString(LengthUnit? unit)
    {
        return "m";
    }

    /// <summary>
    /// Null stays null through the lifted multiplication. For example, 4 ft gives 1.2192 m, later
    /// shown as "1.22 m".
    /// </summary>
    private static double? FeetToMeters(double? value) => value * MetersPerFoot;

    /// <summary>
    /// Converts the eight length fields and copies the rest unchanged. A property left out of this
    /// initializer keeps its default in the copy, so any property added to a section dictionary
    /// must also be copied here.
    /// </summary>
    private static Tm32Parameter? ConvertTm32LengthToMeter(Tm32Parameter? tm32Parameter)
    {
        if (tm32Parameter is null)
        {
            return null;
        }

        return new Tm32Parameter
        {
            Description = tm32Parameter.Description,
            Diameter = FeetToMeters(tm32Parameter.Diameter),
            DiameterOfLuminousArea = FeetToMeters(tm32Parameter.DiameterOfLuminousArea),
            Height = FeetToMeters(tm32Parameter.Height),
            HeightOfLuminousArea = FeetToMeters(tm32Parameter.HeightOfLuminousArea),
            LastUpdated = tm32Parameter.LastUpdated,
            Length = FeetToMeters(tm32Parameter.Length),
            LengthOfLuminousArea = FeetToMeters(tm32Parameter.LengthOfLuminousArea),
            Manufacturer = tm32Parameter.Manufacturer,
            ManufacturerUrl = tm32Parameter.ManufacturerUrl,
            ProductName = tm32Parameter.ProductName,
            Width = FeetToMeters(tm32Parameter.Width),
            WidthOfLuminousArea = FeetToMeters(tm32Parameter.WidthOfLuminousArea),
            ColorRenderingIndex = tm32Parameter.ColorRenderingIndex,
            CorrelatedColorTemperature = tm32Parameter.CorrelatedColorTemperature,
            LightLossFactor = tm32Parameter.LightLossFactor,
            PhotometricWebFile = tm32Parameter.PhotometricWebFile,
            MountingType = tm32Parameter.MountingType,
            NumberOfLightOutputs = tm32Parameter.NumberOfLightOutputs,
            ApparentLoad = tm32Parameter.ApparentLoad,
            Dimmable = tm32Parameter.Dimmable,
            DimmingMethodProtocol = tm32Parameter.DimmingMethodProtocol,
            DimmingRange = tm32Parameter.DimmingRange,
            LedModuleReplaceable = tm32Parameter.LedModuleReplaceable,
            LightSource = tm32Parameter.LightSource,
            RatedInputPower = tm32Parameter.RatedInputPower,
            VoltageNominal = tm32Parameter.VoltageNominal
        };
    }
}
