/*
 * Saves brand motivation and looks up brand info through the v1 BrandMotivation endpoints, using
 * the shared client. Failed responses become exceptions via ThrowOnFaulted.
 */
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;
using System.Collections.Generic;
using System.Linq;


namespace WelnoFen.Client.Rest.v1.Modules.BrandMotivation;

public class BrandMotivationModule : IBrandMotivationModule
{
    private readonly SharpClientFacade _sharpClientFacade;

    public BrandMotivationModule(SharpClientFacade sharpClientFacade)
    {
        _sharpClientFacade = sharpClientFacade;
    }

    public async Task<bool> PostSaveAsync(BrandMotivationRequest brandMotivation, CancellationToken cancellationToken = default)
    {
        // An empty brand list counts as already saved, and no request is sent.
        if (brandMotivation.Brands.Count == 0)
        {
            return true;
        }

        var request = new RestRequest("v1/BrandMotivation", Method.Post);

        request.AddJsonBody(brandMotivation);

        var data = await _sharpClientFacade.Client.ExecutePostAsync(request, cancellationToken).ConfigureAwait(false);

        data.ThrowOnFaulted();

        // The only possible return is true. Any failure comes out as an exception, never as false.
        return true;
    }

    public async Task<BrandInfo> GetBrandInfoAsync(string brandName, CancellationToken cancellationToken = default)
    {
        // A blank name returns a placeholder holding the given name, without a request.
        if (string.IsNullOrWhiteSpace(brandName))
        {
            return new BrandInfo {BrandName = brandName};
        }
            
        var request = new RestRequest("v1/BrandMotivation/brandinfos");
        request.AddQueryParameter(nameof(brandName), brandName);

        var data = await _sharpClientFacade.Client.ExecuteGetAsync<List<BrandInfo>?>(request, cancellationToken).ConfigureAwait(false);

        data.ThrowOnFaulted();

        // The endpoint returns a list and only its first entry is used. A null or empty list gives
        // the same placeholder as a blank name.
        return data.Data?.FirstOrDefault() ?? new BrandInfo { BrandName = brandName };
    }
}
