/*
 * Editor kinds: system default, Visual Studio versions, or a custom executable.
 */
namespace LanriTo.RADStudio {
    public enum EditorType {
        SystemDefault,
        VS2005,
        VS2008,
        VS2010,
        VS2012,
        VS2013,
        VS2015,
        Custom,
    }
}
