namespace BackendStandIn;

/// <summary>
/// Builds the stand-in app on 127.0.0.1; the port is the first argument (0 takes a free one).
/// Tests start it in-process and read the bound address from <c>app.Urls</c> after StartAsync.
/// </summary>
public static class StandInApp
{
    public static WebApplication Build(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        var app = builder.Build();
        app.MapCollector();
        app.MapBackend();
        return app;
    }
}
