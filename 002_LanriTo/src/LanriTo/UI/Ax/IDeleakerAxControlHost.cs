using System.Runtime.InteropServices;

namespace LanriTo.UI.Ax
{
  /// <summary>
  /// Implemented by the native host (the IDE). The numbered interfaces are optional.
  /// </summary>
  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E11"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerAxControlHost
  {
    void OnPropertyChanged(string name);
    void ShowWindow();
    void ShowSourceCode(string path, int line);
  }

  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E12"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerAxControlHost2
  {
    void OnDebuggingStarted();
    void OnDebuggingStopped();
  }

  /// <summary>
  /// GetProperty returns 0 when the host answers for the option itself.
  /// </summary>
  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E13"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerAxControlHost3
  {
    IDeleakerAxControlHostTheme GetTheme();
    int GetProperty(string page, string name, out object value);
  }

  /// <summary>
  /// Marks a RAD Studio host.
  /// </summary>
  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E14"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerRADStudioHost
  {
  }

  /// <summary>
  /// GetColor returns an OLE colour.
  /// </summary>
  [ComVisible(true), Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E15"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDeleakerAxControlHostTheme
  {
    int GetColor(DeleakerAxControlHostThemeColor color);
  }

  [ComVisible(true)]
  public enum DeleakerAxControlHostThemeColor
  {
    INFO_BACKGROUND,
    INFO_TEXT,
    LINK,
    LISTVIEW_BACKGROUND,
    LISTVIEW_FOREGROUND,
    LISTVIEW_HEADER_BACKGROUND,
    LISTVIEW_HEADER_BORDER,
    LISTVIEW_HEADER_SELECTED_BACKGROUND,
    LISTVIEW_HEADER_TEXT,
    LISTVIEW_HEADER_SELECTED_TEXT,
    SPLITTER_BACKGROUND,
    TOOLSTRIP_BUTTON_BACKGROUND,
    TOOLSTRIP_BUTTON_CHECKED_BACKGROUND,
    TOOLSTRIP_BUTTON_HOVER_BACKGROUND,
    TOOLSTRIP_BUTTON_HOVER_BORDER,
    TOOLSTRIP_GRADIENTBEGIN,
    TOOLSTRIP_GRADIENTEND,
    TOOLSTRIP_TEXT,
    TOOLSTRIP_SELECTED_TEXT,
    TOOLSTRIP_CHECKED_TEXT
  }
}
