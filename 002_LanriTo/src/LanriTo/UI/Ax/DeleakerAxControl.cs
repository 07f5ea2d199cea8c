/*
 * A COM-visible WinForms user control that lets an ActiveX container embed the leak inspection UI.
 * Init must run first: it wraps the container's host interface in a DeleakerControlHostImpl and
 * then builds the inner DeleakerControl, docked to fill this control. The other members forward to
 * one of those two objects, read or write the Enabled setting, or open a web page.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanriTo.UI.Ax
{
  [ComVisible(true), ProgId("LanriTo.DeleakerAxControl"), Guid("2746F1CC-FCC3-4A7E-AC87-520B8246E0FC")]
  public class DeleakerAxControl : UserControl, IDeleakerAxControl, IDeleakerAxControl2
  {
    private DeleakerControlHostImpl _deleakerControlHost;
    private DeleakerControl _deleakerControl;
    private IContainer components;

    public DeleakerAxControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The order matters, because CreateDeleakerControl passes _deleakerControlHost into the new
    /// control. The members below rely on the two fields set here.
    /// </summary>
    public void Init(IDeleakerAxControlHost host)
    {
      InitDeleakerHost(host);
      CreateDeleakerControl();
    }

    public void ShowSettingsPage()
    {
      _deleakerControlHost.ShowSettingsPage();
    }

    public void OpenHomePage()
    {
      // Process.Start with a URL-like string hands it to the shell, which opens it in the default
      // handler.
      Process.Start(Consts.HomePage);
    }

    public void OpenOrderPage()
    {
      Process.Start(Consts.OrderPage);
    }

    public void StartTakingSnapshot()
    {
      _deleakerControl.StartMakingSnapshot(null, -1, -1);
    }

    public bool Get_Enabled()
    {
      return (_deleakerControlHost.GetProperty<bool>("Settings", "Enabled"));
    }

    public void Set_Enabled(bool enable)
    {
      _deleakerControlHost.SetProperty("Settings", "Enabled", enable);
    }

    public string GetLicenseStatus()
    {
      return _deleakerControl.GetLicenseStatus();
    }

    #region IDeleakerAxControl2

    /// <summary>
    /// Exposed separately through IDeleakerAxControl2, so a container can run the two Init steps
    /// itself, in the same order.
    /// </summary>
    public void InitDeleakerHost(IDeleakerAxControlHost host)
    {
      _deleakerControlHost = new DeleakerControlHostImpl(host);
      _deleakerControlHost.Init(DeleakerSDK.DeEnumApplicationType.AT_FORM);
    }

    public void CreateDeleakerControl()
    {
      _deleakerControl = new DeleakerControl(_deleakerControlHost, true);
      // The control takes the inner control's size before docking, so its initial size follows the
      // inner control.
      ClientSize = _deleakerControl.Size;
      _deleakerControl.Dock = DockStyle.Fill;
      Controls.Add(_deleakerControl);
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // DeleakerAxControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "DeleakerAxControl";
      this.Size = new System.Drawing.Size(394, 258);
      this.ResumeLayout(false);
    }
  }
}
