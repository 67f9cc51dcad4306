using System;
using System.IO;
using System.Text;
using Zennefen.Base;

namespace Zennefen.Installation
{
    /// <summary>
    /// Installs, removes and lists assemblies of the global assembly cache through Fusion.
    /// </summary>
    class GACInstaller
    {
        /// <summary>
        /// Install an assembly file into the GAC
        /// </summary>
        public bool Install(string path)
        {
            DLLogFile.AddStartLog("Installing '{0}' into the GAC", path);

            IAssemblyCache cache;
            int result = FusionAPI.CreateAssemblyCache(out cache, 0);
            if (result == 0)
            {
                result = cache.InstallAssembly((int)AssemblyCommitFlags.Default, path, null);
            }

            if (result != 0)
            {
                DLLogFile.AddError("GAC installation of '{0}' failed: 0x{1:X8}", path, result);
            }

            DLLogFile.AddEndLog(result == 0);
            return result == 0;
        }

        /// <summary>
        /// Remove an assembly from the GAC
        /// </summary>
        /// <param name="assembly">Assembly file, or a bare assembly name</param>
        /// <param name="version">Version to remove; empty for every version</param>
        /// <returns>Returns TRUE when the assembly was removed or was not in the GAC.</returns>
        public bool Uninstall(string assembly, string version)
        {
            // A path names its assembly by the file name, so a file that is gone can still be
            // removed.
            string name = assembly;
            if (Path.GetDirectoryName(assembly).Length > 0 || File.Exists(assembly))
            {
                name = Path.GetFileNameWithoutExtension(assembly);
            }

            if (!string.IsNullOrEmpty(version))
            {
                name += ", Version=" + version;
            }

            DLLogFile.AddStartLog("Removing '{0}' from the GAC", name);

            IAssemblyCache cache;
            AssemblyCacheUninstallDisposition disposition = AssemblyCacheUninstallDisposition.Unknown;
            int result = FusionAPI.CreateAssemblyCache(out cache, 0);
            if (result == 0)
            {
                result = cache.UninstallAssembly(0, name, null, out disposition);
            }

            DLLogFile.AddLog("Result: 0x{0:X8}, {1}", result, disposition);

            bool succeeded = result >= 0
                && (disposition == AssemblyCacheUninstallDisposition.Uninstalled
                    || disposition == AssemblyCacheUninstallDisposition.AlreadyUninstalled);
            DLLogFile.AddEndLog(succeeded);
            return succeeded;
        }

        /// <summary>
        /// Write the GAC assemblies whose names start with filter into the log
        /// </summary>
        public void ListToLog(string filter)
        {
            DLLogFile.AddStartLog("GAC assemblies '{0}*'", filter);

            IAssemblyEnum assemblyEnum;
            int result = FusionAPI.CreateAssemblyEnum(out assemblyEnum, IntPtr.Zero, null, AssemblyCacheFlags.GAC, IntPtr.Zero);
            if (result != 0)
            {
                throw new Exception(string.Format("CreateAssemblyEnum failed: 0x{0:X8}", result));
            }

            int count = 0;
            IAssemblyName assemblyName;
            while (assemblyEnum.GetNextAssembly(IntPtr.Zero, out assemblyName, 0) == 0)
            {
                int length = 1024;
                StringBuilder displayName = new StringBuilder(length);
                assemblyName.GetDisplayName(displayName, ref length, (int)AssemblyNameDisplayFlags.ALL);

                if (displayName.ToString().StartsWith(filter, StringComparison.CurrentCultureIgnoreCase))
                {
                    DLLogFile.AddLog(displayName.ToString());
                    count++;
                }
            }

            DLLogFile.AddLog("{0} assemblies found", count);
            DLLogFile.AddEndLog(true);
        }
    }
}
