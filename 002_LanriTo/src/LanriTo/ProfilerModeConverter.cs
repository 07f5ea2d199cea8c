using DeleakerSDK;

namespace LanriTo
{
    /// <summary>
    /// Shows the int ProfilerMode as the Resources' unmanaged-only and managed-only names.
    /// </summary>
    public class ProfilerModeConverter : IntBasedOnEnumTypeConverter<DeEnumProfilerMode>
    {
        protected override string GetDisplayName(DeEnumProfilerMode value)
        {
            return value == DeEnumProfilerMode.SamplingMode ? Resources.ManagedOnlyProfilerModeName : Resources.UnmanagedOnlyProfilerModeName;
        }
    }
}
