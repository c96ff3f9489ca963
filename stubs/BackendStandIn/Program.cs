// Stand-in for the servers the add-in talks to, which cannot be had here: the telemetry
// collector (CollectorRoutes.cs). One small ASP.NET Core app on 127.0.0.1, everything in memory.
// Start: dotnet run --project stubs/BackendStandIn -- <port>
using BackendStandIn;

var app = StandInApp.Build(args);
app.Run();
