/*
 * Records a version and its name together with the point in time from which non-partner import is
 * disabled.
 */
using System;

namespace WelnoFen.Data.Domain.Modules.NonPartnerImport
{
    public class NonPartnerImportStatus
    {
        public string Version { get; set; }
        public string VersionName { get; set; }
        public DateTime DisabledFrom { get; set; }
    }
}
