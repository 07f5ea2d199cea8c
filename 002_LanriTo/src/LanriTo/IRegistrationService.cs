namespace LanriTo
{
    public enum RegistrationServiceState
    {
        Ready,
        ConnectingToLicenseServer,
        FailedToConnectToLicenseServer,
        WaitingForReconnectingToLicenseServer,
        ReleasingLicense,
    }

    public delegate void RegistrationServiceStateChangedEvent(RegistrationServiceState state);

    /// <summary>
    /// The licence side of a host: the local licence or a lease from a licence server.
    /// </summary>
    public interface IRegistrationService
    {
        event RegistrationServiceStateChangedEvent RegistrationServiceStateChanged;
        bool IsFlsSupported();
        License GetLicenseInformation();
        void StartRegistrationService();
        void StopRegistrationService();
        FlsDetails GetFlsDetails();
        void SetFlsDetails(FlsDetails flsDetails);
        bool TestFlsConnection(string address);
    }
}
