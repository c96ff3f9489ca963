// Stand-in for the servers the add-in talks to, which cannot be had here: the telemetry
// collector (CollectorRoutes.cs). One small ASP.NET Core app on 127.0.0.1, everything in memory.
// Collector routes under /collector: health, OTLP /v1/{logs,traces,metrics}, v1/RemoteConfig.
// Backend routes (BackendRoutes.cs): every route the 005 REST client calls; licences always refused.
// Start: dotnet run --project stubs/BackendStandIn -- <port>
using BackendStandIn;

var app = StandInApp.Build(args);
app.Run();
