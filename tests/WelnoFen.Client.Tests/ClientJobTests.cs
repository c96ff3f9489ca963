/*
 * Runs each module of the REST client end to end against the backend that BackendFixture provides,
 * with one test per module. Every test opens its own disposable client from the fixture, so tests
 * share only the data the backend has stored, not client state. Each test posts data and then
 * reads it back through the same client to check what the backend kept. Several assertions depend
 * on order: a token is checked as invalid only after the call that retires it.
 */
using System.Globalization;
using WelnoFen.Client.Abstract.Exceptions;
using WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;
using WelnoFen.Client.Abstract.v1.Modules.Followers;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Data.Domain.Modules.Account;
using WelnoFen.Data.Domain.Modules.Leads;
using WelnoFen.Data.Domain.Modules.News;
using WelnoFen.Data.Domain.Modules.RalnerenUrl;
using WelnoFen.Data.Domain.Modules.SplashScreenAds;

namespace WelnoFen.Client.Tests;

/// <summary>
/// One test a job of the client (PLAN job 13), each through RestApiClient against the stand-in.
/// </summary>
public class ClientJobTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    [Fact]
    public async Task AccountV2_SignsUpLogsInRenewsAndLogsOut()
    {
        using var client = backend.Client();
        // Each test makes its own account, so the logins and logouts below touch no other test's
        // token.
        var email = await BackendFixture.NewAccountAsync(client);

        var signIn = await client.Account.LoginAsync(new SignIn(email, BackendFixture.Password));
        Assert.Equal(SignInStatus.LoggedIn, signIn.SignInStatus);
        Assert.Equal(email, (await client.Account.GetUserInfoAsync(signIn.Token!)).Email);

        // Renewal retires the old token. The next two assertions expect the old token to be
        // invalid and the renewed one to be valid, so they must come after this call.
        var renewed = (await client.Account.RenewTokenAsync(signIn.Token!))!;
        Assert.False(await client.Account.IsTokenValidAsync(signIn.Token!));
        Assert.True(await client.Account.IsTokenValidAsync(renewed));
        // Only the suffix is checked, so the portal's host and base path do not matter to this
        // test.
        Assert.EndsWith($"/AccountEdit?token={renewed}", await client.Account.GetPortalUrlWithTokenAsync(PortalTarget.AccountEdit, renewed));
        Assert.True(await client.Account.ResendEmailVerificationTokenAsync(renewed));
        // Logout answers LoggedOut and invalidates the token it was given, which the next validity
        // check confirms.
        Assert.Equal(SignInStatus.LoggedOut, await client.Account.LogoutAsync(renewed));
        Assert.False(await client.Account.IsTokenValidAsync(renewed));
    }

    [Fact]
    public async Task AccountV1_LogsInReadsUserAndImageLogsOutAndExchangesItsToken()
    {
        using var client = backend.Client();
        var email = await BackendFixture.NewAccountAsync(client);
        var account = client.V1.Account;

        var token = (await account.LoginAsync(new SignIn(email, BackendFixture.Password))).Token!;
        var user = await account.GetUserInfoAsync(token);
        Assert.Equal("Ada Lovelace", user.Name);
        // Only the first byte of the returned image is compared.
        Assert.Equal(0x89, (await account.GetUserImageAsync(token, user.UserImageId))[0]);
        Assert.True(await account.IsTokenValidAsync(token));
        Assert.EndsWith($"/Homepage?token={token}", await account.GetPortalUrlWithToken(PortalTarget.Homepage, token));
        Assert.Equal(SignInStatus.LoggedOut, await account.LogoutAsync(token));
        Assert.False(await account.IsTokenValidAsync(token));

        // A second login is needed because the logout above retired the first v1 token.
        var v1Token = (await account.LoginAsync(new SignIn(email, BackendFixture.Password))).Token!;
        // The exchange takes a v1 token plus an instance id and returns a different v2 token.
        // Reading the user info with that token shows it belongs to the same account.
        var v2Token = await client.Account.ExchangeV1TokenAsync(v1Token, "install-1");
        Assert.NotEqual(v1Token, v2Token);
        Assert.Equal(email, (await client.Account.GetUserInfoAsync(v2Token)).Email);
    }

    [Fact]
    public async Task ServiceModeAndCountry_AreAnswered()
    {
        using var client = backend.Client();

        Assert.False(await client.Service.IsInServiceMode());
        var country = await client.Geolocation.GetCountryAsync();
        // The backend is expected to report the region of the machine running the test, so both
        // the ISO code and the English name come from RegionInfo.CurrentRegion.
        Assert.Equal((RegionInfo.CurrentRegion.TwoLetterISORegionName, RegionInfo.CurrentRegion.EnglishName), (country.IsoCode, country.Name));
    }

    [Fact]
    public async Task BrandMotivation_PostedBrandIsFoundByItsEnteredName()
    {
        using var client = backend.Client();
        var request = new BrandMotivationRequest
        {
            Brands = [new BrandRequestDetails { OriginalName = "Lumen Works", EnteredName = "LumenWorks GmbH", Subject = "Data please" }],
        };

        Assert.True(await client.BrandMotivation.PostSaveAsync(request));
        // The lookup uses the entered name in lower case and still returns the original name, so
        // matching on the entered name ignores case. The next line shows that an unknown name
        // comes back as its own BrandName instead of failing.
        Assert.Equal("Lumen Works", (await client.BrandMotivation.GetBrandInfoAsync("lumenworks gmbh")).BrandName);
        Assert.Equal("Nobody", (await client.BrandMotivation.GetBrandInfoAsync("Nobody")).BrandName);
    }

    [Fact]
    public async Task Followers_FollowedCatalogueGetsALeadStatus()
    {
        using var client = backend.Client();
        byte[] hash = [0x0A, 0xB1, 0x7F];
        var follower = new Follower { InstanceId = "install-1", DxVersion = "1.0", Lcid = 1031, DcfGuidHashes = [hash] };

        Assert.True(await client.Follower.PostSaveAsync(follower));
        // Byte arrays compare by reference, so the posted hash is looked for among all lead
        // statuses with SequenceEqual.
        Assert.Contains(await client.Leads.GetLeadStatusAsync(), status => status.DcfGuidHash.SequenceEqual(hash));
    }

    [Fact]
    public async Task Leads_InquiryIsStoredAndShowsInTheManufacturersLeadStatus()
    {
        using var client = backend.Client();
        byte[] hash = [0x11, 0x22, 0x33, 0x44];
        var inquiry = new Inquiry
        {
            RequestId = "r-1", InstanceId = "install-1", DcfGuidHash = hash, SelectedContactCountry = "AT", SelectedReason = Reason.Price,
            Email = "buyer@example.com", Subject = "Price", InquiryText = "What does it cost?",
            Products = [new Abstract.v1.Modules.Leads.Product { ProductNumber = "P-1", ProductName = "Downlight", ProductImage = [1, 2], Count = 4 }],
        };

        await client.Leads.PostInquiryAsync(inquiry);
        // The lookup by hash returns the status of the inquiry posted above, and that inquiry's
        // selected contact country is the only contact country.
        var status = await client.Leads.GetLeadStatusByDcfGuidAsync(hash);

        Assert.Equal(hash, status.DcfGuidHash);
        Assert.Equal(StatusType.IsAvailable, status.Status);
        Assert.Equal(["AT"], status.ContactCountries);
        // An unknown hash surfaces as EntityNotFoundException instead of an empty status.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => client.Leads.GetLeadStatusByDcfGuidAsync([0xEE]));
    }

    [Fact]
    public async Task News_SyncsAgainstKnownItemsAndTakesStatistics()
    {
        using var client = backend.Client();
        var request = new NewsRequest { InstanceId = "install-1", DxVersion = "1.0", Lcid = 1033, DcfGuidHashes = [[0xAB]] };

        // The first request carries no KnownNews, so every item comes back as New. The test needs
        // at least two published items, because it reads the first two.
        var published = await client.News.PostRequestAsync(request);
        Assert.All(published, news => Assert.Equal(NewsResponseAction.New, news.ResponseAction));
        Assert.All(published, news => Assert.False(string.IsNullOrEmpty(news.Subject)));

        var (current, revised) = (published[0], published[1]);
        // Three known items drive the three sync outcomes. A matching id and revision gives Ok, a
        // lower revision gives Update, and an id the backend does not publish gives Delete. For
        // example, if revised.Revision is 3, the client claims 2 and is told to update.
        request.KnownNews = [new KnownNews(current.Id, current.Revision), new KnownNews(revised.Id, revised.Revision - 1), new KnownNews("withdrawn", 2)];
        // ToDictionary throws on a duplicate key, so the response must list each id only once.
        var actions = (await client.News.PostRequestAsync(request)).ToDictionary(n => n.Id, n => n.ResponseAction);
        Assert.Equal(NewsResponseAction.Ok, actions[current.Id]);
        Assert.Equal(NewsResponseAction.Update, actions[revised.Id]);
        Assert.Equal(NewsResponseAction.Delete, actions["withdrawn"]);

        var statistics = new NewsStatisticsRequest { InstanceId = "install-1", Impressions = [new NewsTimeEvent(current.Id, current.Revision, DateTime.UtcNow)] };
        Assert.True(await client.News.Statistics.PostSaveAsync(statistics));
        // Adding a click for the unpublished id makes the same request throw
        // EntityNotFoundException, even though its impression alone was accepted.
        statistics.Clicks.Add(new NewsTimeEvent("withdrawn", 2, DateTime.UtcNow));
        await Assert.ThrowsAsync<EntityNotFoundException>(() => client.News.Statistics.PostSaveAsync(statistics));
    }

    [Fact]
    public async Task SplashScreenAds_AreStoredWithFilesServedToClientsCountedAndDeleted()
    {
        using var client = backend.Client();
        var ads = client.SplashScreenAds;
        // The ad runs from a day ago to a day ahead, so the active listing and the served request
        // below both see it as current.
        var ad = new SplashScreenAd
        {
            AdName = "Spring", Manufacturer = "Example Lights", AdState = AdState.Running, DefaultLcid = 1033,
            StartDate = DateTime.UtcNow.AddDays(-1), EndDate = DateTime.UtcNow.AddDays(1),
            Details = [new SplashScreenAdDetails { Lcid = 1033, ClickLink = "https://example.com/spring" }],
        };

        // From here on, every call uses ad.Id, read after this save.
        await ads.PostSaveAsync(ad);
        Assert.True(await ads.GetExistsByIdAsync(ad.Id));
        Assert.Equal("Spring", (await ads.GetByIdAsync(ad.Id)).AdName);
        Assert.Contains(await ads.GetAllActiveAsync(), stored => stored.Id == ad.Id);

        byte[] image = [0x89, 0x50, 0x4E, 0x47];
        // The image is stored for lcid 1033 only, which is the ad's DefaultLcid.
        await ads.Files.PostSaveFileAsync(ad.Id, 1033, "spring.png", image);
        Assert.True(await ads.Files.GetExistsByIdAndLcidAsync(ad.Id, 1033));
        Assert.Equal(image, await ads.Files.GetByIdAndLcidAsync(ad.Id, 1033));

        // German clients get the default language's image and link.
        var served = Assert.Single(await ads.PostRequestAsync(new AdsRequest("install-1", "1.0", 1031)));
        Assert.Equal((AdResponseAction.New, "https://example.com/spring"), (served.ResponseAction, served.ClickLink));
        Assert.Equal(image, served.Image);
        // Reporting the served revision as known makes the next request answer Ok instead of New.
        var known = new AdsRequest("install-1", "1.0", 1031, [new KnownAd(ad.Id, served.Revision)]);
        Assert.Equal(AdResponseAction.Ok, Assert.Single(await ads.PostRequestAsync(known)).ResponseAction);

        var now = DateTime.UtcNow;
        // One impression and one click are sent, which gives the (1, 1) counts checked on the next
        // line.
        Assert.True(await ads.Statistics.PostSaveAsync(new AdStatisticsRequest("install-1", "1.0", 1031, [new AdTimeEvent(ad.Id, now)], [new AdTimeEvent(ad.Id, now)])));
        Assert.Equal((1, 1), (await ads.Statistics.GetImpressionCountAsync(ad.Id), await ads.Statistics.GetClickCountAsync(ad.Id)));
        Assert.Equal("install-1", Assert.Single(await ads.Statistics.GetImpressionsByIdAsync(ad.Id)).DxInstanceId);
        // A statistics record is deleted by its own Id, not the ad's id. After deleting the only
        // click, the click count drops to 0.
        await ads.Statistics.DeleteByIdAsync(Assert.Single(await ads.Statistics.GetClicksByIdAsync(ad.Id)).Id);
        Assert.Equal(0, await ads.Statistics.GetClickCountAsync(ad.Id));

        await ads.Files.DeleteByIdAndLcidAsync(ad.Id, 1033);
        Assert.False(await ads.Files.GetExistsByIdAndLcidAsync(ad.Id, 1033));
        await ads.DeleteAsync(ad.Id);
        Assert.False(await ads.GetExistsByIdAsync(ad.Id));
        // After the ad is deleted, the same known-ad request answers Delete for it.
        Assert.Equal(AdResponseAction.Delete, Assert.Single(await ads.PostRequestAsync(known)).ResponseAction);
    }

    [Fact]
    public async Task DxUrl_CrudCountAndFilter()
    {
        using var client = backend.Client();
        // The save returns the stored entry, and its Id is used for the later get, put and delete.
        var english = await client.DxUrl.PostSaveAsync(new DxUrl { DxUrlId = "help", Lcid = 1033, Url = "https://example.com/help" });
        await client.DxUrl.PostSaveAsync(new DxUrl { DxUrlId = "help", Lcid = 1031, Url = "https://example.com/hilfe" });
        await client.DxUrl.PostSaveAsync(new DxUrl { DxUrlId = "news", Lcid = 1033, Url = "https://example.com/news" });

        // The class's tests share one fixture, so this count of 3 assumes no other test here
        // stores DxUrl entries.
        Assert.Equal(3, await client.DxUrl.GetTotalCountAsync());
        Assert.Equal("https://example.com/help", (await client.DxUrl.GetByIdAsync(english.Id!)).Url);
        Assert.Equal(2, (await client.DxUrl.GetAsync(new DxUrlSearchFilter { DxUrlId = "help" }))!.Count);
        // With PageSize 1, PageNumber 2 skips one entry. Expecting 1033 there means the backend
        // puts the 1031 entry first, as ordering by ascending Lcid would.
        Assert.Equal([1033], (await client.DxUrl.GetAsync(new DxUrlSearchFilter { DxUrlId = "help", PageSize = 1, PageNumber = 2 }))!.Select(u => u.Lcid));

        // The put replaces the entry under its existing Id, and the read that follows sees the new
        // URL.
        await client.DxUrl.PutSaveAsync(english.Id!, new DxUrl { DxUrlId = "help", Lcid = 1033, Url = "https://example.com/help/v2" });
        Assert.Equal("https://example.com/help/v2", (await client.DxUrl.GetByIdAsync(english.Id!)).Url);
        await client.DxUrl.DeleteAsync(english.Id!);
        // Deleting one of the three entries leaves 2.
        Assert.Equal(2, await client.DxUrl.GetTotalCountAsync());
    }
}
