/*
 * Carries a licence response over WCF, and Sign hashes its fields with SHA-1 into Signature. Sign
 * must be called after every signed field is final, because a later change leaves the signature
 * stale.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace SiteLicenseServer
{
    // The answer of the site licence server to a local server: the result and, when granted, the terms,
    // signed for the server that asked.
    [DataContract]
    public class ServerLicense
    {
        [DataMember]
        public LicenseResponseResult Result;
        [DataMember]
        public DateTime ValidTo;
        [DataMember]
        public int MaxPeriod;
        [DataMember]
        public int SmallPeriod;
        [DataMember]
        public DateTime IssueDate;
        [DataMember]
        public int PanelId;
        [DataMember]
        public byte[] Signature;

        public ServerLicense(LicenseResponseResult result)
        {
            Result = result;
            // IssueDate is taken in local time at construction; Sign converts it to UTC ticks.
            IssueDate = DateTime.Now;
        }

        public ServerLicense(LicenseResponseResult result, DateTime validTo, int maxPeriod, int smallPeriod)
            : this(result)
        {
            ValidTo = validTo;
            MaxPeriod = maxPeriod;
            SmallPeriod = smallPeriod;
        }

        public void Sign(string serverName, string serverVersion)
        {
            // Fields are joined with '|' in a fixed order, with the server name lower-cased and
            // the dates as UTC ticks, so changing the order or format changes every signature.
            // PanelId is not part of the signed text.
            string data = string.Join("|", serverName.ToLower(), serverVersion, (int)Result, ValidTo.ToUniversalTime().Ticks,
                MaxPeriod, SmallPeriod, IssueDate.ToUniversalTime().Ticks);
            Signature = new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(data));
        }
    }
}
