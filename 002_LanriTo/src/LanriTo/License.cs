using DeleakerSDK;

namespace LanriTo
{
    /// <summary>
    /// What DeleakerControlHost knows of the licence: the SDK's answer, or the lease from the
    /// licence server.
    /// </summary>
    public class License
    {
        public Api.LicenseInformation? _licenseInformation;
        public bool _registered;
        public string _serialKey;
        public string _flsAddress;
        public string _userId;
        public int _refreshLicensePeriod;
    }
}
