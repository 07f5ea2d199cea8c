/*
 * Implements the control host for an ActiveX container. It keeps three property pages (Settings,
 * Exceptions, Symbols), each loaded from and saved to its own registry key under the current user.
 * Property reads first ask the container when it implements IDeleakerAxControlHost3; otherwise
 * they read the local objects by property name through reflection. Optional container interfaces
 * are found with as-casts, and theming and debugging notifications are wired only when the
 * matching interface is present. Window display, source navigation and property change names are
 * forwarded to the base container interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.Win32;
using LanriTo.RADStudio;
using DeleakerSDK;

namespace LanriTo.UI.Ax
{
  public class DeleakerControlHostImpl: DeleakerControlHost
  {
    private IDeleakerAxControlHost _axHost;
    private IDeleakerAxControlHost2 _axHost2;
    private IDeleakerAxControlHost3 _axHost3;
    private IThemeProvider _themeProvider;
    private RegistryKey _settingsPropsKey;
    private RegistryKey _exceptionsPropsKey;
    private RegistryKey _symbolsPropsKey;
    private bool _isRADStudioHost;

    private SettingsProps _settingsProps = new SettingsProps();
    private ExceptionsProps _exceptionsProps = new ExceptionsProps();
    private SymbolsProps _symbolsProps = new SymbolsProps();

    private Dictionary<string, object> _propPageToPropObject = new Dictionary<string, object>();
    private Dictionary<string, RegistryKey> _propPageToKey = new Dictionary<string, RegistryKey>();

    public DeleakerControlHostImpl(IDeleakerAxControlHost axHost)
      : base()
    {
      _axHost = axHost;
      // Each optional interface is null when the container does not implement it.
      _axHost2 = axHost as IDeleakerAxControlHost2;
      _axHost3 = axHost as IDeleakerAxControlHost3;
      if (null != _axHost3)
        _themeProvider = new DeleakerAxControlHostTheme(_axHost3.GetTheme());
      _isRADStudioHost = axHost is IDeleakerRADStudioHost;

      // CreateSubKey opens an existing key or creates an empty one, so a first run still gets
      // valid keys.
      _settingsPropsKey = Registry.CurrentUser.CreateSubKey(@"Software\Deleaker\Properties\Settings");
      _exceptionsPropsKey = Registry.CurrentUser.CreateSubKey(@"Software\Deleaker\Properties\Exceptions");
      _symbolsPropsKey = Registry.CurrentUser.CreateSubKey(@"Software\Deleaker\Properties\Symbols");

      // The objects are loaded before the PropertyChanged handlers are attached below, so any
      // change raised while loading does not reach the container.
      Utils.LoadObjectFromRegistry(_settingsProps, _settingsPropsKey);
      Utils.LoadObjectFromRegistry(_exceptionsProps, _exceptionsPropsKey);
      Utils.LoadObjectFromRegistry(_symbolsProps, _symbolsPropsKey);
      
      // These page names are the only Page values that GetProperty and SetProperty can resolve.
      _propPageToPropObject.Add("Settings", _settingsProps);
      _propPageToPropObject.Add("Exceptions", _exceptionsProps);
      _propPageToPropObject.Add("Symbols", _symbolsProps);
 
      _propPageToKey.Add("Settings", _settingsPropsKey);
      _propPageToKey.Add("Exceptions", _exceptionsPropsKey);
      _propPageToKey.Add("Symbols", _symbolsPropsKey);

      _settingsProps.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
      _exceptionsProps.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
      _symbolsProps.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

      // Debugging start and stop events are subscribed only when the container can receive them.
      if (null != _axHost2)
      {
        StartedProcessDebugging += new OnStartedProcessDebuggingEventHandler(DeleakerControlHostImpl_StartedProcessDebugging);
        StoppedProcessDebugging += new OnStoppedProcessDebuggingEventHandler(DeleakerControlHostImpl_StoppedProcessDebugging);
      }
    }

    public override bool IsRADStudioHost()
    {
      return _isRADStudioHost;
    }

    public override T GetProperty<T>(string Page, string Name)
    {
      object Value = null;
      // A return of 0 from the container means it supplied the value, which then overrides the
      // local setting; the boxed value must already be of type T.
      if (_axHost3 != null && _axHost3.GetProperty(Page, Name, out Value) == 0)
        return ((T)Value);
      object PropObject;
      // Page must be one of the three names registered in the constructor, and Name a public
      // readable property of that object.
      _propPageToPropObject.TryGetValue(Page, out PropObject);
      Value = PropObject.GetType().GetProperty(Name).GetGetMethod().Invoke(PropObject, null);
      // A null array property becomes an empty array of its element type, so a null string[] is
      // returned as string[0]; other null values are returned unchanged.
      if (Value == null)
      {
        Type Type = typeof(T);
        if (Type.IsArray)
          Value = Array.CreateInstance(Type.GetElementType(), 0);
      }
      return ((T)Value);
    }

    public override void SetProperty(string Page, string Name, object Value)
    {
      object PropObject;
      _propPageToPropObject.TryGetValue(Page, out PropObject);
      // After the reflective set, the whole page object is saved, so every property of that page
      // is rewritten to the registry.
      PropObject.GetType().GetProperty(Name).GetSetMethod().Invoke(PropObject, new object[] { Value });
      Utils.SaveObjectToRegistry(PropObject, _propPageToKey[Page]);
    }

    public override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(sender, e);
      // Only the property name reaches the container, not the sender or the new value.
      _axHost.OnPropertyChanged(e.PropertyName);
    }

    private void ShowOptionsPage(Type PageType)
    {
      // The dialog gets all three objects and opens on the page of the given type; the registry is
      // written only when it closes with OK.
      OptionsForm f = new OptionsForm(new object[] { _settingsProps, _exceptionsProps, _symbolsProps }, PageType);
      if (DialogResult.OK == f.ShowDialog())
      {
        Utils.SaveObjectToRegistry(_settingsProps, _settingsPropsKey);
        Utils.SaveObjectToRegistry(_exceptionsProps, _exceptionsPropsKey);
        Utils.SaveObjectToRegistry(_symbolsProps, _symbolsPropsKey);
      }
      // The form is disposed whatever the dialog result was.
      f.Dispose();
    }

    public override void ShowExceptionsPage()
    {
      ShowOptionsPage(typeof(ExceptionsProps));
    }

    public override void ShowSettingsPage()
    {
      ShowOptionsPage(typeof(SettingsProps));
    }

    public override void ShowSymbolsPage()
    {
      ShowOptionsPage(typeof(SymbolsProps));
    }

    public override void ShowWindow()
    {
      _axHost.ShowWindow();
    }

    public override void ShowSourceCode(string path, int lineNumber)
    {
      _axHost.ShowSourceCode(path, lineNumber);
    }

    /// <summary>
    /// Tells the container that debugging has started; subscribed only when _axHost2 is set.
    /// </summary>
    void DeleakerControlHostImpl_StartedProcessDebugging(object sender, OnStartedProcessDebuggingEventArgs e)
    {
      if (null != _axHost2)
        _axHost2.OnDebuggingStarted();
    }

    void DeleakerControlHostImpl_StoppedProcessDebugging(object sender, OnStoppedProcessDebuggingEventArgs e)
    {
      if (null != _axHost2)
        _axHost2.OnDebuggingStopped();
    }

    public override IThemeProvider GetThemeProvider()
    {
      // Returns null when the container does not implement IDeleakerAxControlHost3.
      return _themeProvider;
    }
  }
}
