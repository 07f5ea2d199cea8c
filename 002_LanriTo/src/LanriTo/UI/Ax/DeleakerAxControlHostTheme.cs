/*
 * Adapts a theme interface supplied by the ActiveX container to IThemeProvider. Each getter asks
 * the container for one named color and converts the returned OLE color integer to a
 * System.Drawing.Color with ColorTranslator.FromOle. Nothing is cached, so every call goes to the
 * container and reflects whatever colors it reports at that moment. The getters fall into groups
 * for info panels, links, list views and their headers, the splitter, and tool strips and their
 * buttons.
 */
using System;
using System.Drawing;

namespace LanriTo.UI.Ax
{
  class DeleakerAxControlHostTheme: IThemeProvider
  {
    /// <summary>
    /// The container's theme object, queried on every getter call.
    /// </summary>
    readonly IDeleakerAxControlHostTheme _theme;

    public event EventHandler ThemeChanged;

    /// <summary>
    /// Created only by DeleakerControlHostImpl when the container implements
    /// IDeleakerAxControlHost3.
    /// </summary>
    internal DeleakerAxControlHostTheme(IDeleakerAxControlHostTheme theme)
    {
      _theme = theme;
    }

    public Color GetInfoBackgroundColor()
    {
      // OLE colors are stored as 0x00BBGGRR, so a returned 0x000000FF converts to pure red.
      // FromOle also maps system-color values to the matching system colors.
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.INFO_BACKGROUND)));
    }

    public Color GetInfoTextColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.INFO_TEXT)));
    }

    public Color GetLinkColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LINK)));
    }

    /// <summary>
    /// List view body colors; the header colors follow as a separate group.
    /// </summary>
    public Color GetListViewBackColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_BACKGROUND)));
    }

    public Color GetListViewForeColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_FOREGROUND)));
    }

    public Color GetListViewHeaderBackColor()
    {
      // Header background, border and text each have a normal and a selected variant, read as
      // separate container colors.
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_HEADER_BACKGROUND)));
    }

    public Color GetListViewHeaderBorderColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_HEADER_BORDER)));
    }

    public Color GetListViewHeaderSelectedBackColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_HEADER_SELECTED_BACKGROUND)));
    }

    public Color GetListViewHeaderTextColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_HEADER_TEXT)));
    }

    public Color GetListViewHeaderSelectedTextColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.LISTVIEW_HEADER_SELECTED_TEXT)));
    }

    /// <summary>
    /// Background for the splitter between panes.
    /// </summary>
    public Color GetSplitterBackColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.SPLITTER_BACKGROUND)));
    }

    /// <summary>
    /// Tool strip button backgrounds come in plain, checked and hover variants, each a separate
    /// container color.
    /// </summary>
    public Color GetToolStripButtonBackColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_BUTTON_BACKGROUND)));
    }

    public Color GetToolStripButtonCheckedBackColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_BUTTON_CHECKED_BACKGROUND)));
    }

    public Color GetToolStripButtonHoverBackColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_BUTTON_HOVER_BACKGROUND)));
    }

    public Color GetToolStripButtonHoverBorderColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_BUTTON_HOVER_BORDER)));
    }

    /// <summary>
    /// The two gradient colors are read independently; a gradient is drawn between the pair.
    /// </summary>
    public Color GetToolStripGradientBeginColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_GRADIENTBEGIN)));
    }

    public Color GetToolStripGradientEndColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_GRADIENTEND)));
    }

    public Color GetToolStripTextColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_TEXT)));
    }

    /// <summary>
    /// Text colors for selected and checked tool strip buttons, separate from the general tool
    /// strip text color.
    /// </summary>
    public Color GetToolStripButtonSelectedTextColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_SELECTED_TEXT)));
    }

    public Color GetToolStripButtonCheckedTextColor()
    {
      return (ColorTranslator.FromOle(_theme.GetColor(DeleakerAxControlHostThemeColor.TOOLSTRIP_CHECKED_TEXT)));
    }
  }
}
