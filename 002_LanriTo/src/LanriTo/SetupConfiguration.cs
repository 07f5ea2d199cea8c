using System.Runtime.InteropServices;

namespace LanriTo
{
    // The Visual Studio setup COM interfaces, declared as far as the VS2017Editor classes call them;
    // the methods ahead of the called ones keep their vtable places.
    [ComImport, Guid("42843719-DB4C-46C2-8E7C-64F1816EFD5B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISetupConfiguration
    {
        IEnumSetupInstances EnumInstances();
        ISetupInstance GetInstanceForCurrentProcess();
        ISetupInstance GetInstanceForPath([MarshalAs(UnmanagedType.LPWStr)] string path);
    }

    [ComImport, Guid("26AAB78C-4A60-49D6-AF3B-3C35BC93365D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISetupConfiguration2 : ISetupConfiguration
    {
        /// <summary>
        /// An interop interface does not inherit its base's slots, so the inherited methods are
        /// declared again first and EnumAllInstances follows them.
        /// </summary>
        new IEnumSetupInstances EnumInstances();
        new ISetupInstance GetInstanceForCurrentProcess();
        new ISetupInstance GetInstanceForPath([MarshalAs(UnmanagedType.LPWStr)] string path);
        IEnumSetupInstances EnumAllInstances();
    }

    [ComImport, Guid("6380BCFF-41D3-4B2E-8B2E-BF8A6810C848"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumSetupInstances
    {
        /// <summary>
        /// Asked for one instance at a time. When fetched is 0, the enumeration has ended.
        /// </summary>
        void Next(int celt, out ISetupInstance instance, out uint fetched);
    }

    [ComImport, Guid("B41463C3-8866-43B5-BC33-2B0676F7F42E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISetupInstance
    {
        [return: MarshalAs(UnmanagedType.BStr)] string GetInstanceId();
        /// <summary>
        /// Declared only to hold its slot, so the next two methods keep their places.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.FILETIME GetInstallDate();
        [return: MarshalAs(UnmanagedType.BStr)] string GetInstallationName();
        [return: MarshalAs(UnmanagedType.BStr)] string GetInstallationPath();
    }
}
