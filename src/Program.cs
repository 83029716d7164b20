/*
 * Starts the search program. Main turns on visual styles, lets Start fill the static fields, and
 * only then opens FormMain, which reads them. Start is public, so it can run without Main. Each
 * call replaces the log, the config, the placeholder list and the four list-file paths.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace FileSearch
{
   /// <summary>
   /// Start of the program. Start prepares the log, the settings, the language and the user's
   /// list files that FormMain reads, in that order; Main then runs the window.
   /// </summary>
   static class Program
   {
      public static string gsCmdParam = null;
      public static lib_Config gLibConfig;
      public static lib_Log gLibLog;
      /// <summary>
      /// {placeholder, text} pairs replaced in the list files: %VAR%, ${SpecialFolder} and
      /// ${lang:key}.
      /// </summary>
      public static List<string[]> glsSpec;

      public static string gsBasicNamesList = "names.conf";
      public static string gsBasicExtensionsList = "extensions.conf";
      public static string gsBasicDirectoriesList = "directories.conf";
      public static string gsBasicResultSearchesList = "resultSearches.conf";
      public static string gsNamesList;
      public static string gsExtensionsList;
      public static string gsDirectoriesList;
      public static string gsResultSearchesList;

      /// <summary>
      /// Windows Forms needs a single-threaded apartment on the UI thread.
      /// </summary>
      [STAThread]
      static void Main(string[] lsArgs)
      {
         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(false);
         Start(lsArgs);
         Application.Run(new FormMain());
      }

      public static void Start(string[] lsArgs)
      {
         gLibLog = new lib_Log();
         // Every argument other than -lgf overwrites gsCmdParam, so with two such arguments the
         // last one is kept. The -lgf flag may appear in any position.
         foreach(string sArg in lsArgs) {
            if(sArg == "-lgf") {
               gLibLog.ActivateLogging();
            } else {
               gsCmdParam = sArg;
            }
         }

         gLibConfig = new lib_Config();
         gLibConfig.LoadSettings();
         string sLangPath = gLibConfig.GetExecPath() + "lang\\";
         // Two candidate paths are passed in this order: the locale file first, then en.conf.
         gLibConfig.LoadLangConfig(new string[] { sLangPath + "${LOCALE}.conf", sLangPath + "en.conf" });
         FormMain.SetLangVars();

         // glsSpec is built fresh on each Start, so repeated starts do not add pairs twice.
         glsSpec = new List<string[]>();
         lib_Config.AddEnvironment(ref glsSpec);
         lib_Config.AddSpecialFolders(ref glsSpec);
         lib_Config.AddLocaleStrings(ref glsSpec);

         gsNamesList = gLibConfig.UserAppDataFile(gsBasicNamesList);
         gsExtensionsList = gLibConfig.UserAppDataFile(gsBasicExtensionsList);
         gsDirectoriesList = gLibConfig.UserAppDataFile(gsBasicDirectoriesList);
         gsResultSearchesList = gLibConfig.UserAppDataFile(gsBasicResultSearchesList);
      }
   }
}
