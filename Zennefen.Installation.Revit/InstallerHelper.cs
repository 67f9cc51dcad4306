/*
 * Writes or removes the Revit add-in manifest for one installed Revit product, driving that
 * product's own RevitAddInUtility.dll entirely through reflection. RegisterAddin first checks the
 * Revit folder and the link assembly, then looks up the installed product whose product code
 * matches the given RevitInfo. On a match it either deletes the existing .addin file or builds a
 * manifest holding one application entry and saves it to the all-users add-in folder. The saved or
 * deleted file path is written back into the caller's RevitInfo through the ref parameter.
 * Deriving from MarshalByRefObject lets an instance be called through a proxy from another
 * application domain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;

namespace Zennefen.Installation.Revit
{
    /// <summary>
    /// Helper class
    /// </summary>
    public class InstallerHelper : MarshalByRefObject
    {
        /// <summary>
        /// Values for each manifest entry: display name, entry class, and a vendor id that only the
        /// newer constructor form takes.
        /// </summary>
        const string RevitLinkName = "Zennefen Link";
        const string RevitLinkFullClassName = "Zennefen.Revit.Application";
        const string RevitVendorId = "DLUB";
        const string RevitVendorDesc = "Zennefen Software GmbH";

        /// <summary>
        /// When no installed product matches info.ProductCode, nothing is written and
        /// RevitAddInPath keeps its previous value.
        /// </summary>
        public void RegisterAddin(ref RevitInfo info, bool old, bool unregister = false)
        {
            // Revit is not installed
            if (!Directory.Exists(info.RevitPath) || !File.Exists(info.RevitLinkPath))
            {
                throw new DirectoryNotFoundException();
            }

            // RevitAddInUtility.dll does not exist
            string utilityDll = Path.Combine(info.RevitPath, "RevitAddInUtility.dll");
            if (!File.Exists(utilityDll))
            {
                throw new FileNotFoundException(info.RevitName + " RevitAddInUtility.dll not found : " + utilityDll);
            }

            // Loading from the product's own folder gives the utility types of that Revit release,
            // so every later type, property and method is reached by its name.
            Assembly RevitAddInUtility = Assembly.LoadFrom(utilityDll);

            // The product list comes from a static method, which is why both the binder and the
            // target are null.
            foreach (var p in RevitAddInUtility.GetType("Autodesk.RevitAddIns.RevitProductUtility").InvokeMember("GetAllInstalledRevitProducts", BindingFlags.InvokeMethod, null, null, null) as IList)
            {
                // Boxed Guid is unboxed so it can be compared with the requested product code.
                if ((Guid)p.GetType().InvokeMember("ProductCode", BindingFlags.GetProperty, null, p, null) == info.ProductCode)
                {
                    string AddInFolder = (string)p.GetType().InvokeMember("AllUsersAddInFolder", BindingFlags.GetProperty, null, p, null);

                    // create folder
                    if (!Directory.Exists(AddInFolder))
                    {
                        Directory.CreateDirectory(AddInFolder);
                    }

                    // addin file path
                    AddInFolder = AddInFolder + @"\" + Path.GetFileNameWithoutExtension(info.RevitLinkPath) + ".addin";

                    // unregister
                    if (unregister)
                    {
                        if (File.Exists(AddInFolder))
                        {
                            File.Delete(AddInFolder);
                            // The path is recorded only when a file was actually deleted, and the
                            // return skips registration.
                            info.RevitAddInPath = AddInFolder;
                        }

                        return;
                    }

                    // register
                    object RevitAddInApplication = null;

                    // Old releases take a four-argument constructor without a vendor id, so that
                    // form also gets no vendor description.
                    if (old)
                    {
                        // A fresh Guid per call means each re-registration writes a different
                        // add-in id.
                        RevitAddInApplication = Activator.CreateInstance(RevitAddInUtility.GetType("Autodesk.RevitAddIns.RevitAddInApplication"), RevitLinkName, info.RevitLinkPath, System.Guid.NewGuid(), RevitLinkFullClassName);
                    }
                    else
                    {
                        RevitAddInApplication = Activator.CreateInstance(RevitAddInUtility.GetType("Autodesk.RevitAddIns.RevitAddInApplication"), RevitLinkName, info.RevitLinkPath, System.Guid.NewGuid(), RevitLinkFullClassName, RevitVendorId);
                        RevitAddInApplication.GetType().InvokeMember("VendorDescription", BindingFlags.SetProperty, null, RevitAddInApplication, new object[] { RevitVendorDesc });
                    }

                    object RevitAddInManifest = Activator.CreateInstance(RevitAddInUtility.GetType("Autodesk.RevitAddIns.RevitAddInManifest"));
                    object RevitAddInManifest_AddInApplications = RevitAddInManifest.GetType().InvokeMember("AddInApplications", BindingFlags.GetProperty, null, RevitAddInManifest, null);

                    RevitAddInManifest_AddInApplications.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, RevitAddInManifest_AddInApplications, new object[] { RevitAddInApplication });
                    RevitAddInManifest.GetType().InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, RevitAddInManifest, new object[] { AddInFolder });

                    // Reports the path only once the saved file is confirmed to exist.
                    if (File.Exists(AddInFolder))
                    {
                        info.RevitAddInPath = AddInFolder;
                    }

                    // Stops after the first matching product.
                    break;
                }
            }
        }
    }
}
