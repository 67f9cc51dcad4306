// Stand-in for Autodesk's RevitAddInUtility.dll, with only what DLInstallerHelper reaches by
// reflection: the installed Revit products, an add-in application and the manifest that
// writes the .addin file. Copied beside Revit.exe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Autodesk.RevitAddIns
{
    /// <summary>
    /// Only ProductCode and AllUsersAddInFolder exist in this stub. Autodesk's RevitProduct also
    /// exposes values such as Version and InstallLocation, which are absent here.
    /// </summary>
    public class RevitProduct
    {
        public Guid ProductCode { get; internal set; }
        public string AllUsersAddInFolder { get; internal set; }
    }

    public static class RevitProductUtility
    {
        /// <summary>
        /// Revit products under the Uninstall keys, add-in folders under %ProgramData%.
        /// </summary>
        public static List<RevitProduct> GetAllInstalledRevitProducts()
        {
            List<RevitProduct> products = new List<RevitProduct>();
            foreach (string root in new[] { @"Software\Microsoft\Windows\CurrentVersion\Uninstall", @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall" })
            {
                RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(root);
                if (uninstall == null)
                    continue;

                foreach (string name in uninstall.GetSubKeyNames())
                {
                    string code = name.ToUpper();
                    if (!code.StartsWith("{7346B4A") || !code.EndsWith("-705C0D862004}"))
                        continue;

                    products.Add(new RevitProduct
                    {
                        ProductCode = new Guid(code),
                        AllUsersAddInFolder = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), @"Autodesk\Revit\Addins\20" + code.Substring(10, 2))
                    });
                }
                uninstall.Close();
            }
            return products;
        }
    }

    public class RevitAddInApplication
    {
        public string Name { get; set; }
        public string Assembly { get; set; }
        public Guid AddInId { get; set; }
        public string FullClassName { get; set; }
        public string VendorId { get; set; }
        public string VendorDescription { get; set; }

        public RevitAddInApplication(string name, string assembly, Guid addInId, string fullClassName)
            : this(name, assembly, addInId, fullClassName, null)
        {
        }

        public RevitAddInApplication(string name, string assembly, Guid addInId, string fullClassName, string vendorId)
        {
            Name = name;
            Assembly = assembly;
            AddInId = addInId;
            FullClassName = fullClassName;
            VendorId = vendorId;
        }
    }

    public class RevitAddInManifest
    {
        public List<RevitAddInApplication> AddInApplications { get; } = new List<RevitAddInApplication>();

        public void SaveAs(string path)
        {
            XElement root = new XElement("RevitAddIns");
            foreach (RevitAddInApplication application in AddInApplications)
            {
                XElement addIn = new XElement("AddIn", new XAttribute("Type", "Application"),
                    new XElement("Name", application.Name),
                    new XElement("Assembly", application.Assembly),
                    new XElement("AddInId", application.AddInId.ToString().ToUpper()),
                    new XElement("FullClassName", application.FullClassName));
                if (application.VendorId != null)
                    addIn.Add(new XElement("VendorId", application.VendorId));
                if (application.VendorDescription != null)
                    addIn.Add(new XElement("VendorDescription", application.VendorDescription));
                root.Add(addIn);
            }
            new XDocument(root).Save(path);
        }
    }
}
