// Stand-in for Visual Studio's Microsoft.Internal.VisualStudio.Interop, which ships only with
// Visual Studio: the types that Microsoft.VisualStudio.Shell.15.0 and Shell.Framework touch when
// the VSHost example runs the package. The host offers none of these services; the service GUIDs
// here are arbitrary, only distinct.
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.Internal.VisualStudio.Shell.Interop
{
    [Guid("0D915B59-2ED7-472A-9DE8-9161737EA1C5")]
    public interface SVsUnifiedSettingsManager { }

    [Guid("A2C9A56F-D9F6-4C5B-B5B0-34C8F06F1D4F")]
    public interface SVsUnifiedSettingsMetadata { }

    [Guid("BB4FA9C3-40B7-4E3B-8E8E-E43B4D1C5E0B")]
    public interface SVsFeatureFlags { }

    public interface IVsFeatureFlags
    {
        bool IsFeatureEnabled(string featureName, bool defaultValue);
    }

    public interface IVsProfileLazyImportControl
    {
        void CompletePendingLazyImportsForLoadedPackages();
    }

    public struct ContextStateInfo
    {
        public Guid Guid;
        public UIContextState State;
    }

    public delegate void UnderLockCallback(ContextStateInfo[] states);

    public interface IVsUIContextManagerPrivate
    {
        void InvokeCallbackUnderLock(Guid[] contexts, UnderLockCallback callback);
    }

    public interface IVsSolutionBatch { }
    public interface IVsSolutionReloadBatch2 { }
    public interface IVsSolutionReloadBatchHandler2 { }
    public interface IVsProjectDefinitionInSolution { }
}
