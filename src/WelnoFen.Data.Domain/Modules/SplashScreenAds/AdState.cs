/*
 * Lifecycle states of a splash screen ad: Scheduled through Running, Paused and Canceled, then
 * four completed variants.
 */
namespace WelnoFen.Data.Domain.Modules.SplashScreenAds;

public enum AdState
    {
        Scheduled,
        Running,
        Paused,
        Canceled,
        Completed,
        CompledtedByDate,
        CompletedByImpressions,
        CompletedByClicks,
    }
