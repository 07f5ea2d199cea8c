namespace LanriTo
{
    /// <summary>
    /// The licence server that DeleakerFloatingLicenseServerClient.xml names.
    /// </summary>
    public class FlsDetails
    {
        /// <summary>
        /// Public and writable after construction.
        /// </summary>
        public string _address;
        public bool _enabled;

        public FlsDetails(string address, bool enabled)
        {
            _address = address;
            _enabled = enabled;
        }

        public override string ToString()
        {
            // For example "address: host:port, enabled: True".
            return string.Format("address: {0}, enabled: {1}", _address, _enabled);
        }
    }
}
