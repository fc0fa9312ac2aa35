/*
 * Gives the state of the locally held license copy, separate from the server's
 * LicenseResponseResult, and stored in ServerLicense.LocalResult, which has no DataMember and so
 * stays out of that contract.
 */
using System.Data.Objects;
using System.ServiceModel;
using System.Web.Services;
using System.Runtime.Serialization;


namespace ObnoLix.SiteLicenseService
{
    #region Enums
    [DataContract]
    public enum LicenseLocalResult
    {
        [EnumMember]
        Valid,
        [EnumMember]
        NoLicense,
        [EnumMember]
        SiteUnavailable,
        [EnumMember]
        LocalExpired,
        [EnumMember]
        LocalCorrupted,
        [EnumMember]
        LocalBlocked,
        [EnumMember]
        SiteBlocked
    }
    #endregion
}
