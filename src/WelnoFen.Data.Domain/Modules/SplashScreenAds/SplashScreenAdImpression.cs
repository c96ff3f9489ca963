/*
 * Logs one showing of an ad. Its fields are the same as a click record's: ad id, time,
 * installation, app, region and sector.
 */
using System;

namespace WelnoFen.Data.Domain.Modules.SplashScreenAds
{
    public class SplashScreenAdImpression
    {
        public string Id { get; set; }
        public string AdId { get; set; }
        public DateTime Date { get; set; }
        public string DxInstanceId { get; set; }
        public string DxVersion { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string Region { get; set; }
        public string Sector { get; set; }
    }
}
