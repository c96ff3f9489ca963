namespace WelnoFen.Client.Abstract.v1.Modules.Geolocation;

/// <summary>
/// The caller's country as the backend reports it; no caller reads a field of it yet.
/// </summary>
public record Country;
