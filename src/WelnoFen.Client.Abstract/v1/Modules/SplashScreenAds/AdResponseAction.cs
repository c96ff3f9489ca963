/*
 * Four named ad actions; New is listed first, so it is the enum's zero default.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds
{
    public enum AdResponseAction
    {
        New,
        Ok,
        Delete,
        Update
    }
}
