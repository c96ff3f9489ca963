/*
 * Mutable record counting logo impressions at one GUI location for a hash held as a byte array.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

public record BrandLogoImpression
{
    public byte[] DcfGuidHash { get; set; }
    public string GuiLocation { get; set; }
    public int Count { get; set; }
    
    /// <summary>
    /// Both reference fields start empty instead of null.
    /// </summary>
    public BrandLogoImpression()
    {
        DcfGuidHash = [];
        GuiLocation = string.Empty;
    }
}
