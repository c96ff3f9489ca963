/*
 * Defines a splash screen ad. It holds its manufacturer and state, a default locale, white- and
 * blacklists, a start and end date, click and impression counters with limits, per-locale details
 * and a version range given as strings.
 */
using System;
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.SplashScreenAds
{
    public class SplashScreenAd
    {
        public string Id { get; set; }
        public int Revision { get; set; }
        public string Manufacturer { get; set; }
        public string AdName { get; set; }
        public AdState AdState { get; set; }
        public int DefaultLcid { get; set; }
        public List<string> Whitelist { get; set; }
        public List<string> Blacklist { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int ClickCount { get; set; }
        public int ClickLimit { get; set; }
        public int ImpressionCount { get; set; }
        public int ImpressionLimit { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Each entry pairs a locale id with a click link. DefaultLcid is kept separately from
        /// these entries.
        /// </summary>
        public List<SplashScreenAdDetails> Details { get; set; }

        public string MinDxVersion { get; set; }

        public string MaxDxVersion { get; set; }

        public SplashScreenAd()
        {
            // Revision is set to zero, which matches the int default. The three lists are created
            // empty so they are never null on a new ad.
            Revision = 0;
            Whitelist = new List<string>();
            Blacklist = new List<string>();
            Details = new List<SplashScreenAdDetails>();
        }
    }
}
