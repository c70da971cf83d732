namespace IWshRuntimeLibrary
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM interop view of the shell shortcut object; the Guid must match the registered interface
    /// and TypeIdentifier lets it stand in for an embedded interop type. Only some members are
    /// declared, so calls go through IDispatch by DispId rather than by vtable slot.
    /// </summary>
    [TypeIdentifier, DefaultMember("FullName"), Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface IWshShortcut
    {
        /// <summary>
        /// DispId 0 is the default member, so FullName is what late-bound callers get from the
        /// object itself.
        /// </summary>
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x3e9)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e9)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e9)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3ed)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ed)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ed)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Passed as a plain int with no marshalling attribute.
        /// </summary>
        [DispId(0x3ee)]
        int WindowStyle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ee)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ee)] [param: In] set; }

        [DispId(0x3ef)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ef)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ef)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Nothing is written until Save runs, so set the properties first.
        /// </summary>
        [DispId(0x7d1), MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
}
