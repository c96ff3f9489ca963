/*
 * Sends splash-screen ad file requests to the v1 REST backend through the RestSharp client held by
 * SharpClientFacade. Every call identifies a file by its id and locale id, both sent as query
 * parameters. The lcid is formatted with the invariant culture, so the query text is the same on
 * any machine. The read calls either report whether a file exists or return its raw bytes. Save
 * and delete return nothing and only signal failure through the response check that follows each
 * request.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;
using Method = RestSharp.Method;

namespace WelnoFen.Client.Rest.v1.Modules.SplashScreenAds;

public class SplashScreenAdFileModule : ISplashScreenAdFileModule
{
	private readonly SharpClientFacade _sharpClientFacade;

	public SplashScreenAdFileModule(SharpClientFacade sharpClientFacade)
	{
		_sharpClientFacade = sharpClientFacade;
	}

	/// <inheritdoc />
	public async Task<bool> GetExistsByIdAndLcidAsync(string id, int lcid, CancellationToken cancellationToken = default)
	{
		var request = new RestRequest("v1/SplashScreenAdFiles/GetExistsByIdAndLcid", Method.Get);
		request.AddQueryParameter("id", id);
		request.AddQueryParameter("lcid", lcid.ToString(NumberFormatInfo.InvariantInfo));

		var result = await _sharpClientFacade.Client.ExecuteGetAsync<bool>(request, cancellationToken).ConfigureAwait(false);

		// The answer comes from IsSuccessful, so the typed bool body is never read. Any
		// unsuccessful status that ThrowOnUnauthorized lets through becomes false rather than an
		// exception.
		result.ThrowOnUnauthorized();

		return result.IsSuccessful;
	}

	/// <inheritdoc />
	public async Task<byte[]> GetByIdAndLcidAsync(string id, int lcid, CancellationToken cancellationToken = default)
	{
		var request = new RestRequest("v1/SplashScreenAdFiles/GetByIdAndLcid", Method.Get);
		request.AddQueryParameter("id", id);
		request.AddQueryParameter("lcid", lcid.ToString(NumberFormatInfo.InvariantInfo));

		var response = await _sharpClientFacade.Client.ExecuteGetAsync(request, cancellationToken).ConfigureAwait(false);

		response.ThrowOnFaulted();

		// A response with no body yields an empty array instead of null, so callers can check
		// Length without a null test.
		return response.RawBytes ?? Array.Empty<byte>();
	}

	/// <inheritdoc />
	public async Task PostSaveFileAsync(string id, int lcid, string name, byte[] file, CancellationToken cancellationToken = default)
	{
		var request = new RestRequest("v1/SplashScreenAdFiles/PostSave", Method.Post);
		request.AddQueryParameter("id", id);
		request.AddQueryParameter("lcid", lcid.ToString(NumberFormatInfo.InvariantInfo));
		// The content type depends only on how the file name ends. "banner.PNG" gives image/png,
		// while "banner.gif" or any other ending falls back to image/jpg.
		request.AddFile("image", file, name, contentType: name.EndsWith("png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "image/jpg");

		var response = await _sharpClientFacade.Client.ExecutePostAsync(request, cancellationToken).ConfigureAwait(false);

		response.ThrowOnFaulted();
	}

	/// <inheritdoc />
	public async Task DeleteByIdAndLcidAsync(string id, int lcid, CancellationToken cancellationToken = default)
	{
		var request = new RestRequest("v1/SplashScreenAdFiles/DeleteByIdAndLcid", Method.Delete);
		request.AddQueryParameter("id", id);
		request.AddQueryParameter("lcid", lcid.ToString(NumberFormatInfo.InvariantInfo));

		var result = await _sharpClientFacade.Client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);

		result.ThrowOnFaulted();
	}
}
