namespace IWshRuntimeLibrary
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM interop view of the Windows Script Host shell object (WScript.Shell). CoClass lets
    /// <c>new WshShell()</c> create it; calls go through IDispatch by DispId, so only the members
    /// used are declared. Windows only.
    /// </summary>
    [Guid("41904400-BE18-11D3-A28B-00104BD35090"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(WshShellClass)), ComImport]
    public interface WshShell
    {
        [DispId(0x3ea)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    [Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"), ClassInterface(ClassInterfaceType.None), ComImport]
    public class WshShellClass
    {
    }
}
