/*
 * Sends a follower record to the service: PostSaveAsync converts it to a DTO with
 * FollowerDtoConverter, posts it as JSON to v1/Followers/PostSave through the RestSharp client
 * held by SharpClientFacade, and then calls ThrowOnFaulted on the response.
 */
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.Followers;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.Followers
{
    public class FollowerModule : IFollowerModule
    {
        private readonly SharpClientFacade _sharpClientFacade;

        /// <inheritdoc />
        public FollowerModule(SharpClientFacade sharpClientFacade)
        {
            _sharpClientFacade = sharpClientFacade;
        }

        /// <inheritdoc />
        public async Task<bool> PostSaveAsync(Follower follower, CancellationToken ct = default)
        {
            var followerDto = FollowerDtoConverter.ToDto(follower);
            
            var restRequest = new RestRequest("v1/Followers/PostSave", Method.Post)
                .AddJsonBody(followerDto);

            var response = await _sharpClientFacade.Client
                .ExecutePostAsync<string>(restRequest, ct)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();

            // The response body is never read, and true comes back only when ThrowOnFaulted did
            // not throw, so a failure reaches the caller as an exception and never as false.
            return true;
        }
    }
}
