namespace WelnoFen.Client.Abstract.v1.Modules.Geolocation;

/// <summary>
/// The caller's country as the backend reports it: the two-letter ISO code, as lead countries are
/// given, and its name.
/// </summary>
public record Country
{
    public string IsoCode { get; set; }
    public string Name { get; set; }
}
