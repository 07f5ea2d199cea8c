using System.Runtime.InteropServices;

namespace LanriTo.UI.Ax
{
  /// <summary>
  /// What a native host calls on DeleakerAxControl. Member order fixes the vtable layout.
  /// </summary>
  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E01"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerAxControl
  {
    void Init(IDeleakerAxControlHost host);
    void ShowSettingsPage();
    void OpenHomePage();
    void OpenOrderPage();
    void StartTakingSnapshot();
    bool Get_Enabled();
    void Set_Enabled(bool enable);
    string GetLicenseStatus();
  }

  /// <summary>
  /// Init in two steps, for hosts that must do work between them.
  /// </summary>
  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E02"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerAxControl2
  {
    void InitDeleakerHost(IDeleakerAxControlHost host);
    void CreateDeleakerControl();
  }
}
