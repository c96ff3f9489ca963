/*
 * Checks the rules the client's calls depend on, not their normal results. Most theories choose
 * the call to make from their string or number parameter through a switch, so each case is one row
 * of InlineData or MemberData and all cases share one assertion. Tests use a disposable client
 * from the shared BackendFixture, except where the call must fail without a backend. Those tests
 * use DeadAddress, a loopback port with nothing listening, so requests there cannot connect.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using WelnoFen.Client.Abstract.Exceptions;
using WelnoFen.Client.Abstract.v1.Modules;
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Rest;
using WelnoFen.Data.Domain.Modules.Account;
using WelnoFen.Data.Domain.Modules.Contract;
using WelnoFen.Data.Domain.Modules.RalnerenUrl;

namespace WelnoFen.Client.Tests;

/// <summary>
/// The rules the client's jobs rest on: error mapping, licence refusal, activation polling, GLDF
/// verdicts, KPI subtypes and the sign-up/sign-in outcomes.
/// </summary>
public class ClientRuleTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// Contains + and /, which have special meaning in URLs and form data, and is sent by every
    /// licence and activation call below.
    /// </summary>
    private const string Fingerprint = "device+42/fingerprint";

    // 403 (ForbiddenException) comes from every licence call, tested below.
    [Theory]
    [InlineData(401, typeof(UnauthorizedException))]
    [InlineData(404, typeof(EntityNotFoundException))]
    [InlineData(409, typeof(ConflictException))]
    [InlineData(400, typeof(UnsuccessfulRequestException))]
    [InlineData(0, typeof(UnsuccessfulRequestException))]
    public async Task ThrowOnFaulted_MapsStatusCodesToExceptions(int status, Type expected)
    {
        using var client = backend.Client();
        // A new Guid in the id keeps other tests' entries from colliding with this one, so only
        // the second save in the 409 case conflicts.
        var help = new DxUrl { DxUrlId = $"help-{Guid.NewGuid():N}", Lcid = 1033, Url = "https://example.com/help" };
        // Each status picks a request that should produce it: an unknown token gives 401, an
        // unknown id gives 404, saving the same DxUrlId and Lcid twice gives 409, and an entry
        // without Url gives 400. The 0 case points the client at DeadAddress, so no response
        // arrives.
        Func<Task> call = status switch
        {
            401 => () => client.Account.GetUserInfoAsync("no-such-token"),
            404 => () => client.DxUrl.GetByIdAsync("no-such-id"),
            409 => async () =>
            {
                await client.DxUrl.PostSaveAsync(help);
                await client.DxUrl.PostSaveAsync(new DxUrl { DxUrlId = help.DxUrlId, Lcid = 1033, Url = "https://example.com/other" });
            },
            400 => () => client.DxUrl.PostSaveAsync(new DxUrl { DxUrlId = "no-url" }),
            _ => () => { client.BaseUri = DeadAddress(); return client.Service.IsInServiceMode(); },
        };

        var exception = await Assert.ThrowsAsync(expected, call);

        // Every mapped exception is a DosClientException whose HttpStatusCode carries the response
        // status, or 0 when no response came.
        Assert.Equal(status, ((DosClientException)exception).HttpStatusCode);
    }

    /// <summary>
    /// Each string becomes one theory case, mapped to its call by the switch in the test below. A
    /// name added here without a matching switch arm falls through to RejectRevocationAsync.
    /// </summary>
    public static TheoryData<string> LicenceCalls() =>
    [
        "v1 contracts", "v1 licence keys", "v2 contracts", "v2 browser contracts", "v2 licence keys", "trial status", "create trial",
        "Revit plugin", "licence request", "begin deactivation", "end deactivation", "reject revocation",
    ];

    [Theory]
    [MemberData(nameof(LicenceCalls))]
    public async Task LicenceAndTrial_EveryLicenceCallIsRefusedForASignedInUser(string call)
    {
        using var client = backend.Client();
        // The token belongs to a signed-in user, so the 403 shows that a valid user is refused,
        // not that a login is missing, which would give 401.
        var token = await BackendFixture.TokenAsync(client);
        var (v1, v2) = (client.V1.License, client.License);
        Func<Task> refused = call switch
        {
            "v1 contracts" => () => v1.GetContractsAsync(token, Fingerprint, 1033),
            "v1 licence keys" => () => v1.GetLicensesAsync(token, Fingerprint),
            "v2 contracts" => () => v2.GetContractsAsync(token, Fingerprint, 1033),
            "v2 browser contracts" => () => v2.GetContractsAsync(token, Fingerprint, "de-DE", "en-US"),
            "v2 licence keys" => () => v2.GetLicensesAsync(token, Fingerprint),
            "trial status" => () => v2.GetDxProTrialStatusAsync(token, Fingerprint),
            "create trial" => () => v2.CreateDxProTrialAsync(token, 1033, Fingerprint),
            "Revit plugin" => () => v2.GetRevitPluginLicenseAsync(token, Fingerprint),
            "licence request" => () => v2.RequestLicenseAsync(token, "product-1", "contract-1"),
            "begin deactivation" => () => v2.BeginDeactivateProductAsync(token, Fingerprint, "product-1"),
            "end deactivation" => () => v2.EndDeactivateProductAsync(token, "activation-1", "proof"),
            _ => () => v2.RejectRevocationAsync(token, "activation-1"),
        };

        Assert.Equal(403, (await Assert.ThrowsAsync<ForbiddenException>(refused)).HttpStatusCode);
    }

    [Fact]
    public async Task LicenceAndTrial_NonPartnerImportIsReportedSwitchedOff()
    {
        using var client = backend.Client();

        // Both APIs report the import as switched off. The v1 call is sent a three-part version
        // and the v2 call a four-part one.
        Assert.True((await client.V1.License.GetNonPartnerImportStatusAsync(new Version(1, 2, 3))).IsServersideDisabled);
        Assert.True((await client.License.GetNonPartnerImportStatusAsync(new Version(1, 2, 3, 4))).IsServersideDisabled);
    }

    [Theory]
    [InlineData("v1 job")]
    [InlineData("v2 job")]
    [InlineData("v2 browser token")]
    public async Task Activation_PollsPastInProgressToTheFinalRefusal(string route)
    {
        using var client = backend.Client();
        var token = await BackendFixture.TokenAsync(client);
        var (v1, v2) = (client.V1.License, client.License);
        // With polls every 20 ms and a 5 s timeout, the backend must reach its final state within
        // about 250 polls for the test to see it.
        v1.PollingCheckInterval = v2.PollingCheckInterval = TimeSpan.FromMilliseconds(20);
        v1.PollingTimeout = v2.PollingTimeout = TimeSpan.FromSeconds(5);
        var activation = new ContractActivation
        {
            Token = token, ContractId = "contract-1", Fingerprint = Fingerprint, FriendlyName = "Workstation", InstanceId = "install-1",
        };

        // Every route must end in NoActivationsAvailable. The browser-token route passes its
        // values one by one instead of in a ContractActivation.
        var state = route switch
        {
            "v1 job" => await v1.ActivateContractAsync(activation),
            "v2 job" => await v2.ActivateContractAsync(activation),
            _ => await v2.ActivateContractAsync(token, "contract-1", "1", Fingerprint),
        };

        Assert.Equal(ContractActivationState.NoActivationsAvailable, state);
    }

    [Theory]
    [InlineData(false, ValidationResult.Valid)]
    [InlineData(true, ValidationResult.Invalid)]
    public async Task GldfValidation_OnlineAndOfflineGiveTheSameVerdict(bool tampered, ValidationResult expected)
    {
        using var client = backend.Client();
        // With tampered set to true, the file is expected to fail its signature check, so both the
        // offline and the online path must answer Invalid.
        var gldf = BackendFixture.SignedGldf(tampered);
        var validation = client.V1.ValidationResultContainer;

        var offline = await validation.Offline.CreateValidationResultContainerAsync(gldf);
        var online = await validation.Online.CreateValidationResultContainerAsync(gldf);
        // The online result is also fetched back by the SHA-256 of the file bytes, as the
        // uppercase hex that Convert.ToHexString produces.
        var looked = await validation.Online.GetValidationResultContainerByChecksumAsync(Convert.ToHexString(SHA256.HashData(gldf)));

        Assert.All(new[] { offline, online, looked }, container =>
        {
            Assert.Equal(expected, container.Result);
            Assert.Equal("Example Lights", container.JwtPayload.Manufacturer);
            Assert.Equal(2, container.JwtPayload.FileHashes.Count);
        });
        // Both paths give the same signature, so both read the same JWT from the file.
        Assert.Equal(offline.JwtSignature, online.JwtSignature);
        // An unknown checksum gives Unknown instead of an exception.
        Assert.Equal(ValidationResult.Unknown, (await validation.Online.GetValidationResultContainerByChecksumAsync("00")).Result);
    }

    /// <summary>
    /// A KPI subtype whose Type value matches none of the subtypes below, used to check the
    /// client's refusal.
    /// </summary>
    private sealed record UnknownKpi : KpiBase
    {
        public override Data.Domain.Modules.KPI.KPIType Type => (Data.Domain.Modules.KPI.KPIType)99;
    }

    public static TheoryData<KpiBase> Kpis()
    {
        var metadata = new Metadata { InstanceId = "install-1", WindowsUserId = "user", LdapUserId = "ldap-1", DxVersion = "1.0", Lcid = 1033 };
        return
        [
            new BrandInteractions { Metadata = metadata, Interactions = [new BrandInteraction { DcfGuidHash = [0xA1], GuiLocation = "tree", Type = "click", Count = 2 }] },
            new BrandLogoImpressions { Metadata = metadata, Impressions = [new BrandLogoImpression { DcfGuidHash = [0xB2], GuiLocation = "footer", Count = 5 }] },
            new ProjectState
            {
                Metadata = metadata, Timestamp = DateTime.UtcNow,
                Luminaires = [new ProjectStateLuminaire { DcfGuidHash = [0xC3], BrandName = "Example", ArticleName = "Downlight", ArticleNumber = "D-1", Count = 3 }],
            },
        ];
    }

    [Theory]
    [MemberData(nameof(Kpis))]
    public async Task Kpi_EachSubtypeIsSentAsItsOwnType(KpiBase kpi)
    {
        using var client = backend.Client();

        // Each of the three subtypes is accepted when sent as its own concrete type.
        Assert.True(await client.KPI.PostSaveAsync(kpi));
    }

    [Fact]
    public async Task Kpi_UnknownSubtypeFailsBeforeAnyRequest()
    {
        // The client points at DeadAddress, so a NotImplementedException can only come from the
        // client refusing the subtype before any connection. A sent request would have failed with
        // status 0 instead.
        using var client = new RestApiClient("client", "secret") { BaseUri = DeadAddress() };

        await Assert.ThrowsAsync<NotImplementedException>(() => client.KPI.PostSaveAsync(new UnknownKpi()));
    }

    [Theory]
    [InlineData("short", SignUpStatus.PasswordTooShort)]
    [InlineData("no-at-sign", SignUpStatus.InvalidEmailAddress)]
    [InlineData("taken", SignUpStatus.EmailAlreadyExists)]
    [InlineData("incomplete", SignUpStatus.IncompleteData)]
    public async Task SignUp_RefusalsComeBackAsStatuses(string refusal, SignUpStatus expected)
    {
        using var client = backend.Client();
        // Only the taken case needs an existing account. The other cases use a fresh random
        // address, so EmailAlreadyExists cannot hide their refusal.
        var email = refusal == "taken" ? await BackendFixture.NewAccountAsync(client) : $"{Guid.NewGuid():N}@example.com";
        // The short case sets a short password, the no-at-sign case changes only the address, and
        // the incomplete case clears LastName on a record copy made with "with".
        var signUp = refusal switch
        {
            "short" => BackendFixture.SignUp(email, "2short"),
            "no-at-sign" => BackendFixture.SignUp("nobody.example.com"),
            "incomplete" => BackendFixture.SignUp(email) with { LastName = "" },
            _ => BackendFixture.SignUp(email),
        };

        Assert.Equal(expected, await client.Account.SignUpAsync(signUp));
    }

    [Fact]
    public async Task SignIn_WrongPasswordOrMissingSignInIsInvalidCredentials()
    {
        using var client = backend.Client();
        var email = await BackendFixture.NewAccountAsync(client);

        Assert.Equal(SignInStatus.InvalidCredentials, (await client.Account.LoginAsync(new SignIn(email, "wrong password"))).SignInStatus);
        // On v1, a null SignIn is answered as InvalidCredentials, not as an exception.
        Assert.Equal(SignInStatus.InvalidCredentials, (await client.V1.Account.LoginAsync(null)).SignInStatus);
    }

    /// <summary>An address on a port where nothing listens.</summary>
    private static Uri DeadAddress()
    {
        // Port 0 asks the OS for a free port. Stopping the listener releases it, so connections
        // there are refused unless another process takes the port in the meantime.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return new Uri($"http://127.0.0.1:{port}/");
    }
}
