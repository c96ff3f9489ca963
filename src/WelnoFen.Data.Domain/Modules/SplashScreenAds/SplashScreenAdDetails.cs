/*
 * Gives one locale's click link for a splash screen ad.
 */
namespace WelnoFen.Data.Domain.Modules.SplashScreenAds
{
    public class SplashScreenAdDetails
    {
        public int Lcid
        {
            get;
            set;
        }

        public string ClickLink
        {
            get;
            set;
        }
    }
}
