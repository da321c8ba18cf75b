// Stand-in for Interop.IWshRuntimeLibrary, the interop assembly Visual Studio generates from the
// "Windows Script Host Object Model" (wshom.ocx); it is not served as a package. It declares only
// what the installer calls: WshShell (CLSID 72C24DD5-D70A-438B-8A42-98424B88AFB8) with
// CreateShortcut and Exec, and IWshShortcut with Description, TargetPath and Save. The interfaces
// are late-bound (IDispatch, members looked up by name), so on Windows the calls reach the real
// Windows Script Host; there is no Script Host elsewhere.
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShell3
    {
        /// <summary>Returns an IWshShortcut for a .lnk path (saved by its Save).</summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([MarshalAs(UnmanagedType.BStr)] string PathLink);

        /// <summary>Starts a command line without waiting for it; returns the WshExec object.</summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Exec([MarshalAs(UnmanagedType.BStr)] string Command);
    }

    [ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090"), CoClass(typeof(WshShellClass))]
    public interface WshShell : IWshShell3
    {
    }

    [ComImport, Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"), ClassInterface(ClassInterfaceType.None)]
    public class WshShellClass
    {
    }

    [ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        string Description { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

        string TargetPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

        void Save();
    }
}
