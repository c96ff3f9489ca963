/*
 * Mutable record counting interactions of one Type at a GUI location, keyed by a hash held as a
 * byte array.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

public record BrandInteraction
{
    public byte[] DcfGuidHash { get; set; }
    public string GuiLocation { get; set; }
    public string Type { get; set; }
    public int Count { get; set; }
    
    /// <summary>
    /// Strings and the array start empty rather than null, and Count starts at zero.
    /// </summary>
    public BrandInteraction()
    {
        DcfGuidHash = [];
        GuiLocation = string.Empty;
        Type = string.Empty;
    }
}
