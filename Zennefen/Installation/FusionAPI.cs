/*
 * Declares the unmanaged Fusion API for the global assembly cache: the fusion.dll entry points,
 * the COM interfaces they return, and the structures and enums passed through them.
 * CreateAssemblyCache gives an IAssemblyCache that installs, uninstalls and queries assemblies by
 * name. CreateAssemblyEnum gives an IAssemblyEnum whose GetNextAssembly hands out IAssemblyName
 * objects. Every interface method is PreserveSig, so failures come back as HRESULT return values
 * rather than exceptions, and callers must check them. COM calls through vtable slots, so each
 * interface must keep its methods in exactly this order.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zennefen.Installation
{
    #region APIs

    /// <summary>
    /// Set through UninstallAssembly's out parameter. After Uninstalled = 1 the rest follow
    /// implicitly, from StillInUse = 2 to ReferenceNotFound = 6.
    /// </summary>
    public enum AssemblyCacheUninstallDisposition
    {
        Unknown = 0,
        Uninstalled = 1,
        StillInUse,
        AlreadyUninstalled,
        DeletePending,
        HasInstallReference,
        ReferenceNotFound,
    }

    // Commit flags
    public enum AssemblyCommitFlags
    {
        Default = 0x1,
        Force = 0x2,
    }

    [Flags]             // Which property is being displayed.
        internal enum AssemblyNameDisplayFlags
    {   // ASM_DISPLAYF_VERSION | ASM_DISPLAYF_CULTURE |
        // ASM_DISPLAYF_PUBLIC_KEY_TOKEN | ASM_DISPLAYF_PROCESSORARCHITECTURE
        VERSION = 0x001,
        CULTURE = 0x002,
        PUBLIC_KEY_TOKEN = 0x004,
        PROCESSORARCHITECTURE = 0x020,
        RETARGETABLE = 0x080,
        /// <summary>
        /// 0x001 | 0x002 | 0x004 | 0x020 | 0x080 gives 0xA7.
        /// </summary>
        ALL = VERSION | CULTURE | PUBLIC_KEY_TOKEN | PROCESSORARCHITECTURE | RETARGETABLE
    }

    /// <summary>
    /// FUSION_INSTALL_REFERENCE: who holds an assembly in the cache. A class, so that null passes
    /// no reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class InstallReference
    {
        /// <summary>
        /// cbSize holds the byte size of this layout. Fields are marshalled in declaration order,
        /// and the two strings go out as wide-character pointers.
        /// </summary>
        public Int32 cbSize;
        public Int32 flags;
        public Guid guidScheme;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String identifier;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String nonCannonicalData;
    }

    /// <summary>
    /// ASSEMBLY_INFO filled by IAssemblyCache.QueryAssemblyInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AssemblyInfo
    {
        /// <summary>
        /// cbAssemblyInfo holds the size of the structure. cchBuf gives the length, in characters,
        /// of the buffer behind currentAssemblyPath.
        /// </summary>
        public Int32 cbAssemblyInfo;
        public Int32 assemblyFlags;
        public Int64 assemblySizeInKB;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String currentAssemblyPath;
        public Int32 cchBuf;
    }

    /// <summary>
    /// Entry points of fusion.dll.
    /// </summary>
    internal static class FusionAPI
    {
        /// <summary>
        /// Returns an HRESULT, where 0 means success, and passes reserved as 0.
        /// </summary>
        [DllImport("fusion.dll")]
        internal static extern Int32 CreateAssemblyCache(out IAssemblyCache ppAsmCache, Int32 reserved);

        /// <summary>
        /// A null pName lists every assembly matching flags. The enumerator returned is walked with
        /// GetNextAssembly.
        /// </summary>
        [DllImport("fusion.dll")]
        internal static extern Int32 CreateAssemblyEnum(
            out IAssemblyEnum ppEnum,
            IntPtr pUnkReserved,
            IAssemblyName pName,
            AssemblyCacheFlags flags,
            IntPtr pvReserved);
    }

    // CreateAssemblyNameObject Flags
    internal enum CreateAssemblyNameObjectFlags
    {
        CANOF_DEFAULT = 0x0,
        CANOF_PARSE_DISPLAY_NAME = 0x1,
    }
    #endregion

    #region IAssemblyCache Interface
    [ComImportAttribute(), 
     InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), 
     Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
    internal interface IAssemblyCache
    {
        /// <summary>
        /// refData may be null because InstallReference is a class. The out disposition tells why
        /// an assembly stayed or went.
        /// </summary>
        [PreserveSig()]
        Int32 UninstallAssembly(
            Int32 flags,
            [MarshalAs(UnmanagedType.LPWStr)] String assemblyName,
            InstallReference refData,
            out AssemblyCacheUninstallDisposition disposition
            );

        [PreserveSig()]
        Int32 QueryAssemblyInfo(
             Int32 flags,
            [MarshalAs(UnmanagedType.LPWStr)] String assemblyName,
            ref AssemblyInfo assemblyInfo);

        /// <summary>
        /// Both Reserved members only fill vtable slots, so that InstallAssembly lands in its own
        /// slot. Removing either would shift it.
        /// </summary>
        [PreserveSig()]
        Int32 Reserved(
             Int32 flags,
             IntPtr pvReserved,
             [Out()] out Object ppAsmItem,
            [MarshalAs(UnmanagedType.LPWStr)] String assemblyName
             );

        [PreserveSig()]
        Int32 Reserved(out Object ppAsmScavenger);

        /// <summary>
        /// Takes a file path, unlike UninstallAssembly, which takes an assembly name.
        /// </summary>
        [PreserveSig()]
        Int32 InstallAssembly(
             Int32 flags,
            [MarshalAs(UnmanagedType.LPWStr)] String assemblyFilePath,
             InstallReference refData
             );
    }
    #endregion

    #region IAssemblyName
    [ComImportAttribute(),
     InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown),
     Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    internal interface IAssemblyName
    {
        [PreserveSig()]
        Int32 SetProperty(
            Int32 PropertyId,
            IntPtr pvProperty,
            Int32 cbProperty
            );

        [PreserveSig()]
        Int32 GetProperty(
            Int32 PropertyId,
            IntPtr pvProperty,
            ref Int32 pcbProperty
            );

        [PreserveSig()]
        Int32 Finalize();

        /// <summary>
        /// pccDisplayName gives the buffer's capacity in characters on entry and receives the
        /// needed length back. displayFlags takes AssemblyNameDisplayFlags values cast to Int32.
        /// </summary>
        [PreserveSig()]
        Int32 GetDisplayName(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pDisplayName,
            ref Int32 pccDisplayName,
            Int32 displayFlags
            );

        /// <summary>
        /// Keeps the slot between GetDisplayName and GetName.
        /// </summary>
        [PreserveSig()]
        Int32 Reserved(
            ref Guid guid,
            [MarshalAs(UnmanagedType.IUnknown)] object obj1,
            [MarshalAs(UnmanagedType.IUnknown)] object obj2,
            String string1,
            Int64 llFlags,
            IntPtr pvReserved,
            int cbReserved,
            out IntPtr ppv
            );

        [PreserveSig()]
        Int32 GetName(
            ref Int32 pccBuffer,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzName
            );

        /// <summary>
        /// versionHi packs the major and minor numbers and versionLow the build and revision, 16
        /// bits each.
        /// </summary>
        [PreserveSig()]
        Int32 GetVersion(
            out Int32 versionHi,
            out Int32 versionLow
            );

        [PreserveSig()]
        Int32 IsEqual(
            IAssemblyName pAsmName,
            Int32 cmpFlags
            );

        [PreserveSig()]
        Int32 Clone(
            out IAssemblyName pAsmName
            );
    }
    #endregion

    #region IAssemblyEnum
    /// <summary>
    /// Walks the assemblies of the cache; the declaration order is the vtable layout.
    /// </summary>
    [ComImportAttribute(),
     InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown),
     Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    internal interface IAssemblyEnum
    {
        /// <summary>
        /// Returns S_FALSE (1) after the last assembly.
        /// </summary>
        [PreserveSig()]
        Int32 GetNextAssembly(
            IntPtr pvReserved,
            out IAssemblyName ppName,
            Int32 flags
            );

        /// <summary>
        /// Restarts the walk at the first assembly.
        /// </summary>
        [PreserveSig()]
        Int32 Reset();

        /// <summary>
        /// Gives a second enumerator, so a walk can be branched.
        /// </summary>
        [PreserveSig()]
        Int32 Clone(
            out IAssemblyEnum ppEnum
            );
    }
    #endregion
}
