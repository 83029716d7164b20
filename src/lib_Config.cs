/*
 * Loads, merges and looks up key/value settings and localized strings kept in UTF-8 text files
 * with one record per line, split on a separator character. The constructor fixes the executable
 * folder, a per-user application data folder and the two-letter UI language. The instance methods
 * resolve relative file names either against the executable's "default\" profile folder (portable
 * mode) or against the user folder, and copy default files across on first use. LoadSettings fills
 * the static settings table read by the GetSettings overloads and IsPortableMode, and
 * LoadLangConfig fills the static language table read by GetLocaleString and AddLocaleStrings.
 * Before those loads run, lookups fall back to the supplied defaults or to a missing-item marker.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace FileSearch
{
   internal class lib_Config
   {
      /// <summary>
      /// Settings file name; LoadSettings reads it first from the executable folder and then from
      /// the resolved user location.
      /// </summary>
      public static string gsDefaultConfSettings = "settings.conf";

      /// <summary>
      /// Portable mode is on only when this key's loaded value is exactly "1"; any other value or a
      /// missing key means off.
      /// </summary>
      public static string gsSettingKeyPortableMode = "portableMode";
      
      /// <summary>
      /// Profile folder of distributed defaults, relative to the executable folder; the trailing
      /// backslash lets file names be appended directly.
      /// </summary>
      public static string gsDefaultProfileDir = "default\\";
      /// <summary>
      /// Written as the first line by WriteConfig(string, List); ReadConfig(string) skips lines
      /// starting with ';', so this line is dropped again on read.
      /// </summary>
      public static string gsDefaultComment = "; This file is generated automatically.";
      public static char gcDefaultSeparator = ';';

      /// <summary>
      /// Shared by every instance; null until a LoadSettings call, and the GetSettings overloads
      /// treat null as an empty table.
      /// </summary>
      private static Dictionary<string, string> gdSettings;

      /// <summary>
      /// Null until LoadLangConfig reads at least one row, so GetLocaleString returns its marker
      /// until then.
      /// </summary>
      private static Dictionary<string, string> gdLang;

      #region instance method
      private string gsExecPath;
      private string gsAppPath;
      private string gsLocaleId;

      public lib_Config()
      {
         // The trailing backslash is guaranteed because every later path is built by plain string
         // concatenation.
         gsExecPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
         if(!gsExecPath.EndsWith(@"\")) gsExecPath += @"\";

         gsAppPath = System.Windows.Forms.Application.UserAppDataPath;
         int nIdxStart = gsAppPath.LastIndexOf('\\');
         if(nIdxStart > -1) {
            int nIdxEnd = gsAppPath.IndexOf('.', nIdxStart);
            if(nIdxEnd > -1) {
               nIdxEnd = gsAppPath.IndexOf('.', nIdxEnd + 1);
               if(nIdxEnd > -1) {
                  gsAppPath = gsAppPath.Substring(0, nIdxEnd);
               }
            }
         }
         if(!gsAppPath.EndsWith(@"\")) gsAppPath += @"\";

         // Replaces the locale placeholder in the language file names passed to LoadLangConfig.
         gsLocaleId = System.Windows.Forms.Application.CurrentCulture.TwoLetterISOLanguageName;
      }
      #endregion

      public static bool IsPortableMode() { return GetSettings(gsSettingKeyPortableMode, false); }

      /// <summary>
      /// Overwrites the file. The header line is written first only when it is non-empty, and each
      /// row's fields are joined by the separator.
      /// </summary>
      public static void WriteConfig(List<string[]> lsData, string sConfigFile, char cSeparator, string sHeader)
      {
         StreamWriter swFileOut = new StreamWriter(sConfigFile, false, System.Text.Encoding.UTF8);
         if(swFileOut != null) {
            if(sHeader.Length > 0) swFileOut.WriteLine(sHeader);
            string s = cSeparator.ToString();
            foreach(string[] sLine in lsData) {
               swFileOut.WriteLine(string.Join(s, sLine));
            }
            swFileOut.Close();
         }
      }

      /// <summary>
      /// Each line is the key, the separator and the value. The dictionary reader splits only at
      /// the first separator, so a value that contains the separator reads back intact.
      /// </summary>
      public static void WriteConfig(Dictionary<string, string> dData, string sConfigFile, char cSeparator, string sHeader)
      {
         StreamWriter swFileOut = new StreamWriter(sConfigFile, false, System.Text.Encoding.UTF8);
         if(swFileOut != null) {
            if(sHeader.Length > 0) swFileOut.WriteLine(sHeader);
            string s = cSeparator.ToString();
            foreach(string sKey in dData.Keys) {
               swFileOut.WriteLine(sKey + s + dData[sKey]);
            }
            swFileOut.Close();
         }
      }

      /// <summary>
      /// Overwrites the file with the default comment line followed by one line per string; the
      /// try/finally closes the writer even when a write fails.
      /// </summary>
      public static void WriteConfig(string sConfigFile, List<string> lsDatas)
      {
         StreamWriter swFileOut = new StreamWriter(sConfigFile, false, System.Text.Encoding.UTF8);
         if(swFileOut == null) return;
         try {
            swFileOut.WriteLine(gsDefaultComment);
            foreach(string sLine in lsDatas) {
               swFileOut.WriteLine(sLine);
            }
         } finally {
            swFileOut.Close();
         }
      }

      public static List<string[]> ReadConfig(string sConfigFile, int nMinNumCol)
      {
         return ReadConfig(sConfigFile, nMinNumCol, gcDefaultSeparator);
      }

      /// <summary>
      /// Each line is split at every separator. A line is dropped when it has fewer than nMinNumCol
      /// fields or an empty first field, so empty lines and lines starting with the separator (such
      /// as ';' comments) never appear. For example, with a minimum of 2, "a;b;c" is kept as three
      /// fields and "x" is dropped.
      /// </summary>
      public static List<string[]> ReadConfig(string sConfigFile, int nMinNumCol, char cSeparator)
      {
         List<string[]> lsDatas = new List<string[]>();
         StreamReader oFileIn = new StreamReader(sConfigFile, System.Text.Encoding.UTF8);
         if(oFileIn != null) {
            try {
               while(!oFileIn.EndOfStream) {
                  string sLine = oFileIn.ReadLine();
                  string[] sRead = sLine.Split(cSeparator);
                  if(sRead.Length < nMinNumCol) continue;
                  if(sRead[0].Length == 0) continue;
                  lsDatas.Add(sRead);
               }
            } finally {
               oFileIn.Close();
            }
         }

         return lsDatas;
      }

      public static void ReadConfig(List<string[]> lsAppendToData, string sConfigFile, int nMinNumCol)
      {
         ReadConfig(lsAppendToData, sConfigFile, nMinNumCol, gcDefaultSeparator);
      }

      /// <summary>
      /// Applies the same filtering as the list-returning overload but appends to the caller's
      /// list, which lets several files accumulate into one list, as LoadLangConfig does.
      /// </summary>
      public static void ReadConfig(List<string[]> lsAppendToData, string sConfigFile, int nMinNumCol, char cSeparator)
      {
         StreamReader oFileIn = new StreamReader(sConfigFile, System.Text.Encoding.UTF8);
         if(oFileIn != null) {
            try {
               while(!oFileIn.EndOfStream) {
                  string sLine = oFileIn.ReadLine();
                  string[] sRead = sLine.Split(cSeparator);
                  if(sRead.Length < nMinNumCol) continue;
                  if(sRead[0].Length == 0) continue;
                  lsAppendToData.Add(sRead);
               }
            } finally {
               oFileIn.Close();
            }
         }
      }

      /// <summary>
      /// Splits only at the first separator, so "key;a;b" gives key "key" and value "a;b". When a
      /// key repeats, the earliest line wins.
      /// </summary>
      public static Dictionary<string, string> ReadConfig(string sConfigFile, char cSeparator)
      {
         Dictionary<string, string> dReturn = new Dictionary<string, string>();
         StreamReader oFileIn = new StreamReader(sConfigFile, System.Text.Encoding.UTF8);
         if(oFileIn != null) {
            try {
               while(!oFileIn.EndOfStream) {
                  string sLine = oFileIn.ReadLine();
                  int nSepPos = sLine.IndexOf(cSeparator);
                  if(nSepPos <= 0) continue; // il faut qu'il y ait un séparateur en 2eme caractère minimum
                  string sKey = sLine.Substring(0, nSepPos);
                  string sValue = sLine.Substring(nSepPos + 1);
                  if(dReturn.ContainsKey(sKey)) continue;
                  dReturn.Add(sKey, sValue);
               }
            } finally {
               oFileIn.Close();
            }
         }

         return dReturn;
      }

      /// <summary>
      /// Returns the raw lines, skipping empty ones and those starting with ';'.
      /// </summary>
      public static List<string> ReadConfig(string sConfigFile)
      {
         List<string> lsDatas = new List<string>();
         StreamReader oFileIn = new StreamReader(sConfigFile, System.Text.Encoding.UTF8);
         if(oFileIn == null) return lsDatas;
         try {
            while(!oFileIn.EndOfStream) {
               string sLine = oFileIn.ReadLine();
               if(sLine.Length == 0 || sLine.StartsWith(";")) continue;
               lsDatas.Add(sLine);
            }
         } finally {
            oFileIn.Close();
         }

         return lsDatas;
      }

      /// <summary>
      /// The user file is applied over the executable folder's file, key by key, so user values
      /// override and new user keys are added.
      /// </summary>
      public void LoadSettings()
      {
         // Read first so that a portableMode flag in this file already decides where
         // UserAppDataFile looks below. This read has no catch, so a missing or unreadable file
         // propagates out of LoadSettings.
         gdSettings = lib_Config.ReadConfig(gsExecPath + gsDefaultConfSettings, gcDefaultSeparator);

         Dictionary<string, string> dUserData = new Dictionary<string, string>();
         try {
            // UserAppDataFile may first copy the default profile file into the user folder. Any
            // failure is swallowed, and the settings read above then stand alone.
            dUserData = lib_Config.ReadConfig(UserAppDataFile(gsDefaultConfSettings), gcDefaultSeparator);
         } catch {
         }
         foreach(string sKey in dUserData.Keys) {
            if(gdSettings.ContainsKey(sKey)) {
               gdSettings[sKey] = dUserData[sKey];
            } else {
               gdSettings.Add(sKey, dUserData[sKey]);
            }
         }
      }

      /// <summary>
      /// Replaces the whole table with this one file, with no merging.
      /// </summary>
      public static void LoadSettings(string sConfigFile)
      {
         gdSettings = lib_Config.ReadConfig(sConfigFile, gcDefaultSeparator);
      }

      /// <summary>
      /// Uses the first two fields of each row, so every row must have at least two; rows from
      /// ReadConfig with a minimum of 2 meet this. The first occurrence of a key wins.
      /// </summary>
      public static Dictionary<string, string> Convert(List<string[]> lsDataToConvert)
      {
         Dictionary<string, string> dReturn = new Dictionary<string, string>();
         foreach(string[] sLine in lsDataToConvert) {
            if(dReturn.ContainsKey(sLine[0])) continue;
            dReturn.Add(sLine[0], sLine[1]);
         }

         return dReturn;
      }

      public static List<string[]> Convert(Dictionary<string, string> dDataToConvert)
      {
         List<string[]> lsReturn = new List<string[]>();
         foreach(string sKey in dDataToConvert.Keys) {
            string[] sTmp = new string[] { sKey, dDataToConvert[sKey] };
            lsReturn.Add(sTmp);
         }

         return lsReturn;
      }

      public static string GetSettings(string sValue, string sDefault)
      {
         if(null == gdSettings || !gdSettings.ContainsKey(sValue)) return sDefault;
         return gdSettings[sValue];
      }

      /// <summary>
      /// Only the exact text "1" is true; any other stored value, such as "true", gives false
      /// rather than the default.
      /// </summary>
      public static bool GetSettings(string sValue, bool bDefault)
      {
         if(null == gdSettings || !gdSettings.ContainsKey(sValue)) return bDefault;
         if(gdSettings[sValue] == "1") return true;
         return false;
      }

      /// <summary>
      /// A stored value that does not parse as a long gives the default.
      /// </summary>
      public static long GetSettings(string sValue, long nDefault)
      {
         if(null == gdSettings || !gdSettings.ContainsKey(sValue)) return nDefault;
         long nReturn;
         if(!long.TryParse(gdSettings[sValue], out nReturn)) return nDefault;
         return nReturn;
      }

      public static int GetSettings(string sValue, int nDefault)
      {
         if(null == gdSettings || !gdSettings.ContainsKey(sValue)) return nDefault;
         int nTmp;
         if(!Int32.TryParse(gdSettings[sValue], out nTmp)) return nDefault;
         return nTmp;
      }

      /// <summary>
      /// The two-character sequence backslash-n in language files becomes a real newline.
      /// </summary>
      public static string GetLocaleString(string sItem)
      {
         if(null == gdLang || !gdLang.ContainsKey(sItem)) return "<missingLanguageItem>";
         return gdLang[sItem].Replace("\\n", "\n");
      }

      /// <summary>
      /// Replaces ${1}, ${2} and so on with the parameters in order; for example, "Found ${1}
      /// files" with {"3"} gives "Found 3 files".
      /// </summary>
      public static string GetLocaleString(string sItem, string[] sParameters)
      {
         string sReturn = GetLocaleString(sItem);
         if(null != sParameters) {
            for(int n = 0; n < sParameters.Length; n++) {
               // Backslashes in parameters are escaped to "\/" so a "\n" inside a parameter is not
               // turned into a newline. They are restored after the newlines are replaced below.
               sReturn = sReturn.Replace("${" + (n + 1) + "}", sParameters[n].Replace(@"\", @"\/"));
            }
         }
         sReturn = sReturn.Replace("\\n", "\n");
         // Runs after the newline pass, so item text can write backslash-zero-n to get a literal
         // backslash-n in the output.
         sReturn = sReturn.Replace("\\0n", "\\n");
         if(null != sParameters) sReturn = sReturn.Replace(@"\/", @"\");
         return sReturn;
      }

      public bool LoadLangConfig(string[] sConfFileLang)
      {
         return LoadLangConfig(sConfFileLang, "${LOCALE}", gcDefaultSeparator);
      }

      /// <summary>
      /// Each path has the placeholder replaced by the locale id, for example "lang\${LOCALE}.lang"
      /// becomes "lang\fr.lang". Missing files are skipped and rows need two fields. All files
      /// merge into one table, and for a repeated key the entry from the earlier file wins. When
      /// nothing is read, the method returns false and leaves the previous table in place.
      /// </summary>
      public bool LoadLangConfig(string[] sConfFileLang, string sVarLocale, char cSeparator)
      {
         List<string[]> lsDatas = new List<string[]>();
         for(int nTmp = 0; nTmp < sConfFileLang.Length; nTmp++) {
            string sFile = sConfFileLang[nTmp].Replace(sVarLocale, gsLocaleId);
            if(!File.Exists(sFile)) continue;
            lib_Config.ReadConfig(lsDatas, sFile, 2, cSeparator);
         }

         if(lsDatas.Count == 0) return false;
         gdLang = lib_Config.Convert(lsDatas);
         return true;
      }

      /// <summary>
      /// Adds one "%NAME%" to value pair per environment variable. If the variables cannot be read
      /// for security reasons, the list is left without them.
      /// </summary>
      public static void AddEnvironment(ref List<string[]> lsReturn)
      {
         try {
            foreach (System.Collections.DictionaryEntry env in Environment.GetEnvironmentVariables())
            {
               string[] sTmp = new string[] { @"%" + env.Key + "%", (string)env.Value };
               lsReturn.Add(sTmp);
            }
         } catch (System.Security.SecurityException) { }
      }

      /// <summary>
      /// Adds a "${Name}" to path pair for every SpecialFolder name. Aliased names that share a
      /// value each get their own entry, and a folder refused for security reasons is skipped.
      /// </summary>
      public static void AddSpecialFolders(ref List<string[]> lsReturn)
      {
         string sPath;
         string[] sTmp;
         foreach(string sKey in Enum.GetNames(typeof(Environment.SpecialFolder))) {
            try {
               sPath = Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), sKey));
               sTmp = new string[] { "${" + sKey + "}", sPath };
               lsReturn.Add(sTmp);
            } catch(System.Security.SecurityException) { }
         }
      }

      /// <summary>
      /// Needs the language table loaded first. The values are stored raw, without the newline
      /// replacement.
      /// </summary>
      public static void AddLocaleStrings(ref List<string[]> lsReturn)
      {
         string[] sTmp;
         foreach(string sKey in gdLang.Keys) {
            sTmp = new string[] { "${lang:" + sKey + "}", gdLang[sKey] };
            lsReturn.Add(sTmp);
         }
      }

      /// <summary>
      /// Resolves a relative settings file name and, outside portable mode, copies the default
      /// profile file to the user folder when the file is not there yet.
      /// </summary>
      public string UserAppDataFile(string sFile)
      {
         return UserAppDataPrepare(sFile, false, false);
      }

      public bool ReplaceWithDefaultFile(string sFile)
      {
         return ReplaceWithDefault(sFile, false);
      }

      public string UserAppDataDirectory(string sFile)
      {
         return UserAppDataPrepare(sFile, true, false);
      }

      public bool ReplaceWithDefaultDirectory(string sFile)
      {
         return ReplaceWithDefault(sFile, true);
      }

      /// <summary>
      /// Forces the copy of the default over the user's one. The result is true only when the
      /// resolved user location differs from the default profile location, ignoring case, so it is
      /// false in portable mode, where both are the same path.
      /// </summary>
      public bool ReplaceWithDefault(string sFile, bool bIsDirectory)
      {
         string sDistFile = gsExecPath + gsDefaultProfileDir + sFile;
         string sUserFile = UserAppDataPrepare(sFile, bIsDirectory, true);
         return sUserFile.ToLower() != sDistFile.ToLower();
      }

      public string LocateSettingsFile(string sFile)
      {
         return LocateSettings(sFile, false);
      }

      public string LocateSettingsDirectory(string sDirectory)
      {
         return LocateSettings(sDirectory, true);
      }

      /// <summary>
      /// Makes the same location choice as UserAppDataPrepare but never touches the disk.
      /// </summary>
      public string LocateSettings(string sFile, bool bIsDirectory)
      {
         if(Path.IsPathRooted(sFile)) return sFile;
         if(IsPortableMode()) return gsExecPath + gsDefaultProfileDir + sFile;
         return gsAppPath + sFile;
      }

      /// <summary>
      /// A rooted path is returned unchanged, and portable mode points straight into the profile
      /// folder. Otherwise the target lies under the user folder and is filled from the profile
      /// copy when missing or when forced; for example, "filters\list.conf" is copied from the
      /// executable's "default\filters\list.conf".
      /// </summary>
      public string UserAppDataPrepare(string sFile, bool bIsDirectory, bool bForceReplace)
      {
         if(Path.IsPathRooted(sFile)) return sFile;
         if(IsPortableMode()) return gsExecPath + gsDefaultProfileDir + sFile;

         string sTarget = gsAppPath + sFile;
         if(bIsDirectory) {
            if(!Directory.Exists(sTarget) || bForceReplace) {
               // The parent folder is created first so the copy below has a destination.
               Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
               string sSource = gsExecPath + gsDefaultProfileDir + sFile;
               if(Directory.Exists(sSource)) {
                  Directory.CreateDirectory(sTarget);
                  // Only the top-level files are copied; subfolders of the source are not.
                  foreach(string sFilename in Directory.GetFiles(sSource)) {
                     File.Copy(sFilename, sTarget + @"\" + Path.GetFileName(sFilename), true);
                  }
               }
            }
         } else {
            if(!File.Exists(sTarget) || bForceReplace) {
               Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
               string sSource = gsExecPath + gsDefaultProfileDir + sFile;
               if(File.Exists(sSource) || bForceReplace) {
                  File.Copy(sSource, sTarget, true);
               }
            }
         }

         return sTarget;
      }

      /// <summary>
      /// Relative names always resolve against the executable folder, whatever the portable mode
      /// setting.
      /// </summary>
      public string GetAppFilePath(string sFilename)
      {
         if(Path.IsPathRooted(sFilename)) return sFilename;
         return gsExecPath + sFilename;
      }

      public string GetExecPath()
      {
         return gsExecPath;
      }

      public string GetLocaleId()
      {
         return gsLocaleId;
      }
   }
}
