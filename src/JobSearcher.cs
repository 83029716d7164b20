/*
 * Runs one search over a list of root paths and collects a row for every entry that passes the
 * form's name, extension, size and date filters. The constructor must run on the UI thread,
 * because it copies the check boxes into fields and turns them into walker options. run then
 * drives lib_FileSearcher, which calls NameCheck for each entry and CatchSearch for each folder it
 * cannot enter. NameCheck applies the filters in order, cheapest first, and builds a row with
 * GetRow for each entry that passes. Rows go back to the form through ResultsAddIntoBuffer in
 * batches, then once more when the walk ends.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace FileSearch
{
   /// <summary>
   /// One search job: walks its paths on a worker thread with the criteria that BeginSearch put
   /// in the form, and hands the matching rows back to the form in batches.
   /// </summary>
   internal class JobSearcher
   {
      /// <summary>
      /// Number of rows gathered before they are handed to the form; with 250 matches the form gets
      /// 100, 100, and the last 50 when run finishes.
      /// </summary>
      private const int gnBatchSize = 100;

      private FormMain gfmMain;
      private List<string> glsPath;
      private int gnOptions;
      private bool gbHiddenSystem;
      private bool gbFileDateSup;
      private bool gbFileDateInf;
      private bool gbInvertName;
      private bool gbInvertExt;
      private bool gbInvertSize;
      private bool gbInvertDate;
      /// <summary>
      /// One list, filled by NameCheck, handed over and cleared at each full batch, and handed over
      /// once more by run.
      /// </summary>
      private List<object[]> gloRows = new List<object[]>();

      /// <summary>
      /// Runs on the UI thread, so the form's controls are read here and not in run.
      /// </summary>
      public JobSearcher(FormMain fmMain, List<string> lsPath)
      {
         gfmMain = fmMain;
         glsPath = lsPath;
         gbHiddenSystem = fmMain.chbSearchHiddenSystem.Checked;
         // The walk always goes into subfolders; the three boxes only add files, folders and
         // hidden or system entries to what is reported.
         gnOptions = (int)lib_FileSearcher.Options.IntoSubdirectories;
         if(fmMain.chbSearchFiles.Checked) gnOptions |= (int)lib_FileSearcher.Options.IncludeFiles;
         if(fmMain.chbSearchDirs.Checked) gnOptions |= (int)lib_FileSearcher.Options.IncludeDirectories;
         if(gbHiddenSystem) gnOptions |= (int)lib_FileSearcher.Options.IncludeHiddenAndSystem;
         gbFileDateSup = fmMain.chbFileDateSup.Checked;
         gbFileDateInf = fmMain.chbFileDateInf.Checked;
         gbInvertName = fmMain.chbFileNameInvert.Checked;
         gbInvertExt = fmMain.chbFileExtInvert.Checked;
         gbInvertSize = fmMain.chbFileSizeInvert.Checked;
         gbInvertDate = fmMain.chbFileDateInvert.Checked;
      }

      public void run()
      {
         lib_FileSearcher fsSearch = new lib_FileSearcher(glsPath, gnOptions, NameCheck);
         // Both kinds of walker failure, searching into a folder and going deeper, take the same
         // handler.
         fsSearch.gdCatchSearchInto = CatchSearch;
         fsSearch.gdCatchGoDeep = CatchSearch;
         fsSearch.Start();
         // Hands over the rows that did not fill a last batch; the list is passed even when it
         // holds none.
         gfmMain.ResultsAddIntoBuffer(gloRows);
      }

      /// <summary>
      /// A folder that cannot be read is logged without a dialog, and the walk goes on.
      /// </summary>
      private void CatchSearch(Exception ex, string sPath)
      {
         Program.gLibLog.CatchError(sPath, ex, false);
      }

      /// <summary>
      /// Returns true only to stop the whole walk, once the form's gbStop is set.
      /// </summary>
      private bool NameCheck(string sFile, bool bIsDirectory)
      {
         // gbStop is read once per entry, so a stop takes effect at the next entry the walker
         // offers.
         if(gfmMain.gbStop) return true;

         FileSystemInfo fsiCur;
         if(bIsDirectory) {
            fsiCur = new DirectoryInfo(sFile);
         } else {
            fsiCur = new FileInfo(sFile);
         }
         FileAttributes oFA = fsiCur.Attributes;
         // An entry flagged hidden or system is left out unless its box was checked, whatever the
         // other filters say.
         if(!gbHiddenSystem && (oFA & (FileAttributes.Hidden | FileAttributes.System)) != 0) return false;

         string sLowName = fsiCur.Name.ToLower();
         // Comparing with the invert flag keeps matches when it is off and non-matches when it is
         // on: a matching name gives true, which equals gbInvertName only when inversion is set.
         if(IsNameMatch(sLowName) == gbInvertName) return false;
         // An empty extension list means no extension filter, so this test is skipped rather than
         // rejecting everything.
         if(gfmMain.gloSearchExt.Count > 0 && IsExtMatch(sLowName) == gbInvertExt) return false;

         long nSize = 0;
         // Folders carry no size, so they pass the size bounds untested and keep a size of 0 for
         // GetRow.
         if(!bIsDirectory) {
            nSize = ((FileInfo)fsiCur).Length;
            if((gfmMain.gbFileSizeSup || gfmMain.gbFileSizeInf) && IsSizeMatch(nSize) == gbInvertSize) return false;
         }

         DateTime dtDate = fsiCur.LastWriteTime;
         // The date filter uses the write time unless gnFileDateType is 1, which selects the
         // creation time; the row still shows both.
         if(gfmMain.gnFileDateType == 1) dtDate = fsiCur.CreationTime;
         // Only the day part is compared, so any time on a bound's day falls inside that bound.
         if((gbFileDateSup || gbFileDateInf) && IsDateMatch(dtDate.Date) == gbInvertDate) return false;

         gloRows.Add(GetRow(fsiCur, oFA, bIsDirectory, sLowName, nSize));
         if(gloRows.Count >= gnBatchSize) {
            gfmMain.ResultsAddIntoBuffer(gloRows);
            gloRows.Clear();
         }
         return false;
      }

      /// <summary>
      /// In regex mode any one pattern matching the lowered name is enough. Otherwise each inner
      /// list is one alternative whose words must all appear somewhere in the name; with lists
      /// {alpha, beta} and {gamma}, "alpha beta.log" and "gamma" pass and "alpha.txt" fails.
      /// </summary>
      private bool IsNameMatch(string sLowName)
      {
         if(gfmMain.gnSearchType == 1) {
            foreach(Regex reCur in gfmMain.glreSearch) {
               if(reCur.IsMatch(sLowName)) return true;
            }
            return false;
         }

         foreach(List<string> lsWords in gfmMain.glsSearchName) {
            bool bAllWords = true;
            foreach(string sWord in lsWords) {
               if(sLowName.IndexOf(sWord) == -1) {
                  bAllWords = false;
                  break;
               }
            }
            if(bAllWords) return true;
         }
         return false;
      }

      /// <summary>
      /// Each entry is {Regex, bool bNoExtension}. An entry with bNoExtension passes names in
      /// which its "\." finds no dot.
      /// </summary>
      private bool IsExtMatch(string sLowName)
      {
         foreach(object[] oExt in gfmMain.gloSearchExt) {
            bool bMatch = ((Regex)oExt[0]).IsMatch(sLowName);
            // An entry passes when its regex result differs from its flag: a normal entry needs a
            // match, a no-extension entry needs none. The first passing entry ends the loop.
            if(bMatch != (bool)oExt[1]) return true;
         }
         return false;
      }

      /// <summary>
      /// gnFileSizeSup is the upper bound and gnFileSizeInf the lower, both inclusive: with 1024
      /// and 2000, files of 1024 and 2000 bytes pass, 1023 and 2001 fail.
      /// </summary>
      private bool IsSizeMatch(long nSize)
      {
         if(gfmMain.gbFileSizeSup && nSize > gfmMain.gnFileSizeSup) return false;
         if(gfmMain.gbFileSizeInf && nSize < gfmMain.gnFileSizeInf) return false;
         return true;
      }

      /// <summary>
      /// gdFileDateSup is the earliest day allowed and gdFileDateInf the latest, both inclusive.
      /// </summary>
      private bool IsDateMatch(DateTime dtDay)
      {
         if(gbFileDateSup && dtDay < gfmMain.gdFileDateSup) return false;
         if(gbFileDateInf && dtDay > gfmMain.gdFileDateInf) return false;
         return true;
      }

      /// <summary>
      /// One row in FormMain's eColResults order.
      /// </summary>
      private object[] GetRow(FileSystemInfo fsiCur, FileAttributes oFA, bool bIsDirectory, string sLowName, long nSize)
      {
         string sType;
         object oSizeHuman = null;
         object oSizeOctets = null;
         if(bIsDirectory) {
            sType = gfmMain.gsCache.GetAssociationDirectory();
         } else {
            sType = gfmMain.gsCache.GetAssociationFileDesc(sLowName);
            // A description that comes back starting with a dot is put, without the dot, into
            // gsAssocUnknown in place of "${1}".
            if(sType.StartsWith(".")) sType = lib_Shell.gsAssocUnknown.Replace("${1}", sType.Substring(1));
            oSizeHuman = lib_Conversion.HumanSize(nSize);
            oSizeOctets = nSize;
         }

         // Owner and details keep these fallbacks when reading the owner fails; the four-slot
         // array then lets [0] and [3] below be read as nulls.
         string[] sOwnerDetails = null;
         string sOwner = lib_ActiveDirectory.gsUnknownOwner;
         try {
            gfmMain.gadCache.GetOwnerDetails(new FileSecurity(fsiCur.FullName, AccessControlSections.Owner), out sOwnerDetails);
            sOwner = lib_ActiveDirectory.GetOwner(sOwnerDetails);
         } catch(Exception) {
            sOwnerDetails = new string[4];
         }

         string sAttributs = string.Empty;
         // One character per gsFileAttrFa entry, in its order: the matching letter when every bit
         // of that flag is set, else "-", so the string always has the same length.
         for(int nA = 0; nA < gfmMain.gsFileAttrFa.Length; nA++) {
            if((oFA & gfmMain.gsFileAttrFa[nA]) == gfmMain.gsFileAttrFa[nA]) {
               sAttributs += gfmMain.gsFileAttrLetter[nA];
            } else {
               sAttributs += "-";
            }
         }

         return new object[] { fsiCur.Name, Path.GetDirectoryName(fsiCur.FullName), sType, oSizeHuman, oSizeOctets, fsiCur.LastWriteTime, fsiCur.CreationTime,
                               sOwner, sOwnerDetails[0], sOwnerDetails[3], sAttributs };
      }
   }
}
