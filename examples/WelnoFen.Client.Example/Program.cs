// Runs a few calls of the WelnoFen REST client against a running backend, for example the
// stand-in: dotnet run --project stubs/BackendStandIn -- 5080, then
// dotnet run --project examples/WelnoFen.Client.Example -- http://127.0.0.1:5080/
// It starts nothing itself; the address is its only argument.
using WelnoFen.Client.Abstract.Exceptions;
using WelnoFen.Client.Abstract.v1.Modules;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Rest;
using WelnoFen.Data.Domain.Modules.Account;
using WelnoFen.Data.Domain.Modules.Leads;

// Exits with code 2 unless there is exactly one argument and it parses as an absolute URI; a
// successful run ends with 0.
if (args.Length != 1 || !Uri.TryCreate(args[0], UriKind.Absolute, out var backend))
{
    Console.Error.WriteLine("Usage: WelnoFen.Client.Example <backend address, e.g. http://127.0.0.1:5080/>");
    return 2;
}

// The using declaration disposes the client when the top-level program ends, after every call
// below.
using var client = new RestApiClient("example", "example") { BaseUri = backend };
// The same byte array names the manufacturer in the inquiry, the lead lookup and the impression,
// so the lookup asks for the hash that the inquiry just sent.
byte[] manufacturer = [0x5E, 0xED, 0x01];

Console.WriteLine($"Country:      {await client.Geolocation.GetCountryAsync()}");

var news = await client.News.PostRequestAsync(new NewsRequest { InstanceId = "example", DxVersion = "1.0", Lcid = 1033 });
foreach (var item in news)
    Console.WriteLine($"News:         {item.ResponseAction} {item.Id} r{item.Revision}: {item.Subject}");

// InsightRoutes reports a manufacturer's lead status only after an inquiry or follower has named
// its hash, so this post must come before the lookup.
await client.Leads.PostInquiryAsync(new Inquiry
{
    RequestId = Guid.NewGuid().ToString(), InstanceId = "example", DcfGuidHash = manufacturer, SelectedContactCountry = "DE",
    SelectedReason = Reason.Product, Email = "planner@example.com", Subject = "Downlight", InquiryText = "Is there a 3000 K version?",
    Products = [new Product { ProductNumber = "D-100", ProductName = "Downlight", Count = 12 }],
});
var lead = await client.Leads.GetLeadStatusByDcfGuidAsync(manufacturer);
Console.WriteLine($"Lead inquiry: sent; manufacturer {Convert.ToHexString(lead.DcfGuidHash)} is {lead.Status}, contact countries {string.Join(", ", lead.ContactCountries)}");

var impressions = new BrandLogoImpressions
{
    Metadata = new Metadata { InstanceId = "example", WindowsUserId = "example", DxVersion = "1.0", Lcid = 1033 },
    Impressions = [new BrandLogoImpression { DcfGuidHash = manufacturer, GuiLocation = "tree", Count = 3 }],
};
Console.WriteLine($"KPI:          {impressions.Type} sent: {await client.KPI.PostSaveAsync(impressions)}");

// A new GUID on every run gives each run its own account address.
var email = $"example-{Guid.NewGuid():N}@example.com";
await client.Account.SignUpAsync(new SignUp { Email = email, Password = "example password", GivenName = "Example", LastName = "User", Sector = "Design", Lcid = 1033 });
// The ! only silences the null warning; the token from this login is what the licence call below
// receives.
var token = (await client.Account.LoginAsync(new SignIn(email, "example password"))).Token!;
try
{
    // Only a ForbiddenException counts as a refusal. Any other failure, here or in an earlier
    // call, ends the program with an unhandled exception.
    await client.License.GetRevitPluginLicenseAsync(token, "example-device");
    Console.WriteLine("Revit plugin licence: granted");
}
catch (ForbiddenException e)
{
    Console.WriteLine($"Revit plugin licence: refused ({e.HttpStatusCode}: {e.Message})");
}
return 0;
