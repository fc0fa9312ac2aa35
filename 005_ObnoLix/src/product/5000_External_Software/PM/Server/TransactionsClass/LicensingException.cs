using System;

namespace ObnoLix
{
    /// <summary>
    /// The site licence server refused a licensing request (e.g. a scanner port over the channel limit).
    /// </summary>
    public class LicensingException : Exception
    {
        public SiteLicenseService.LicenseResponseResult Result { get; private set; }

        public LicensingException(SiteLicenseService.LicenseResponseResult result)
            : base("Site license refused: " + result)
        {
            Result = result;
        }
    }
}
