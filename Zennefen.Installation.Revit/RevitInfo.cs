/*
 * Carries one Revit installation's identity, folders and resulting add-in manifest path between
 * the installer and InstallerHelper. The Serializable attribute lets instances be copied by value
 * across an application domain boundary. ToString returns RevitName, so lists display the product
 * name.
 */
using System;
using Microsoft.Win32;

namespace Zennefen.Installation.Revit
{
    [Serializable]
    public class RevitInfo
    {
        public System.Guid ProductCode;
        public string RevitName;
        public string RevitPath;
        public string RevitLinkPath;
        /// <summary>
        /// Filled in by RegisterAddin with the .addin file path it saved or deleted.
        /// </summary>
        public string RevitAddInPath;
        public int MajorVersion;
        public bool Obsolete;

        /// <summary>
        /// Starts with the empty Guid and empty strings, so RegisterAddin's path checks fail until
        /// real paths are set.
        /// </summary>
        public RevitInfo()
        {
            ProductCode = new System.Guid();
            RevitName = string.Empty;
            RevitPath = string.Empty;
            RevitLinkPath = string.Empty;
            RevitAddInPath = string.Empty;
            MajorVersion = 0;
            Obsolete = false;
        }

        public RevitInfo(System.Guid code, string name, string path, string revitLinkPath)
        {
            ProductCode = code;
            RevitName = name;
            RevitPath = path;
            RevitLinkPath = revitLinkPath;
            RevitAddInPath = string.Empty;
            MajorVersion = 0;
            Obsolete = false;
        }

        public override string ToString()
        {
            return RevitName;
        }
    }
}
