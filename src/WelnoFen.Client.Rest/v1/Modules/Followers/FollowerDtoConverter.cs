using System.Linq;
using WelnoFen.Client.Abstract.v1.Modules.Followers;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.Follower;

namespace WelnoFen.Client.Rest.v1.Modules.Followers
{
    public static class FollowerDtoConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="follower"></param>
        /// <returns></returns>
        public static FollowerDto ToDto(Follower follower)
        {
            return new FollowerDto
            {
                InstanceId = follower.InstanceId,
                WindowsUserId = follower.WindowsUserId,
                DxVersion = follower.DxVersion,
                UserId = follower.UserId,
                Lcid = follower.Lcid,
                Sector = follower.Sector,
                
                // GUIDs in binary form != GUIDs in clear text/string so
                // we do not use ".ToList()" on a .Select() but Enumerable.Select...
                DcfGuidHashes = follower.DcfGuidHashes.Select(DcfGuidConverter.ToString),
            };
        }
    }
}
