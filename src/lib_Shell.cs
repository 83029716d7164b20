/*
 * Windows shell helpers: they open a document, show it selected in Explorer, give friendly type
 * names read from the registry and shut the machine down through WMI. Each instance keeps its own
 * cache of type names.
 */
using System;
using System.Management;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;

namespace FileSearch
{
   public class lib_Shell
   {
      private Dictionary<string, string> gdRegAssoc = new Dictionary<string, string>();

      public static string gsAssocUnknown = "${1} File";
      public static string gsAssocNoExt   = "File";
      public static string gsAssocDotFile = "Dotfile (UNIX)";

      public static void DocumentOpen(string sDocRef)
      {
         Process.Start(sDocRef);
      }

      public static void DocumentSelect(string sDocRef)
      {
         ProcessStartInfo oProcessInfo;
         // "/n,/select," opens a new Explorer window with the item highlighted; the quotes keep
         // paths with spaces or commas as one argument.
         oProcessInfo = new ProcessStartInfo("explorer.exe", "/n,/select,\"" + sDocRef + "\"");
         oProcessInfo.UseShellExecute = false;
         Process.Start(oProcessInfo);
      }

      public string GetAssociationDirectory()
      {
         return GetAssociationDesc("directory", 1);
      }

      /// <summary>
      /// Expects a lower-case name. A leading dot gives the dotfile text and a name with no dot
      /// gives the plain "File" text; otherwise the extension with its dot, such as ".pdf" from
      /// "report.pdf", is resolved in two passes.
      /// </summary>
      public string GetAssociationFileDesc(string sLowFile)
      {
         if(sLowFile.StartsWith(".")) return gsAssocDotFile;
         int nIdx = sLowFile.LastIndexOf('.');
         if(-1 == nIdx) return gsAssocNoExt;
         return GetAssociationDesc(sLowFile.Substring(nIdx), 2);
      }

      /// <summary>
      /// Each pass reads the default value of the current key under HKEY_CLASSES_ROOT and uses it
      /// as the next key name, so two passes go from an extension to its type key and on to that
      /// key's description. When a step finds nothing, the last name reached is returned and cached
      /// under the input, even if that is the extension itself.
      /// </summary>
      private string GetAssociationDesc(string sLowExtension, int nNbPass)
      {
         if(sLowExtension.Length == 0) return gsAssocNoExt;
         // The cache is read under the lock too, since another thread may Add to it meanwhile.
         lock(gdRegAssoc) {
            if(gdRegAssoc.ContainsKey(sLowExtension)) return gdRegAssoc[sLowExtension];

            object oDescription = null;
            string sType = sLowExtension;
            for(; nNbPass > 0; nNbPass--) {
               RegistryKey oRegistryKey = Registry.ClassesRoot.OpenSubKey(sType);
               if(null == oRegistryKey) break;
               try {
                  oDescription = oRegistryKey.GetValue(string.Empty);
                  if(null == oDescription) break;
               } finally {
                  oRegistryKey.Close();
               }
               sType = oDescription.ToString().Trim();
               if(sType.Length == 0) break;
            }
            
            gdRegAssoc.Add(sLowExtension, sType);
            return sType;
         }
      }

      public static void ComputerShutdown()
      {
         ManagementClass mClass = new ManagementClass("Win32_OperatingSystem");
         mClass.Get();

         //You can't shutdown without security privileges
         mClass.Scope.Options.EnablePrivileges = true;
         ManagementBaseObject mParams = mClass.GetMethodParameters("Win32Shutdown");

         //Flag 1 means we want to shut down the system. Use "2" to reboot.
         mParams["Flags"] = "1";
         mParams["Reserved"] = "0";

         // The method is invoked on every operating system instance that WMI returns.
         ManagementObjectCollection instances = mClass.GetInstances();

         foreach(ManagementObject mo in instances) {
            mo.InvokeMethod("Win32Shutdown", mParams, null);
         }
      }
   }
}
