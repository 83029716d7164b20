/*
 * Walks folder trees from a list of roots and hands each file or subfolder path to a
 * caller-supplied check. The first check that returns true stops the whole walk, and Start then
 * returns true. Option bit flags choose files, folders, recursion and hidden or system subfolders,
 * and gbDeepBefore decides whether subfolders are walked before or after a folder's own entries.
 * Exceptions are handed to optional handlers per root and per subfolder, or rethrown when no
 * handler is set.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace FileSearch
{
   internal class lib_FileSearcher
   {
      const string gsErrSiGetFiles = "File '${1}'";
      const string gsErrSiGetDirectories = "Directory '${1}'";
      const string gsErrSiGetAttributes = "File '${1}'";
      const string gsErrSiPath = "Directory '${1}'";

      private List<string> glsPath;
      private int gnOptions;

      /// <summary>
      /// Flag values are combined with OR into the int passed to the constructor.
      /// </summary>
      public enum Options { IncludeFiles = 1<<0, IncludeDirectories = 1<<1, IntoSubdirectories = 1<<2, IncludeHiddenAndSystem = 1<<3 }

      /// <summary>
      /// Returning true ends the search at once.
      /// </summary>
      public delegate bool DelegateNameCheck(string sFile, bool bIsDirectory);
      private DelegateNameCheck gmethNameCheck;

      public bool gbDeepBefore = false;

      public lib_FileSearcher(List<string> lsPath, int nOptions, DelegateNameCheck methNameCheck)
      {
         glsPath = lsPath;
         gnOptions = nOptions;
         gmethNameCheck = methNameCheck;
      }

      /// <summary>
      /// Roots are searched in order. An exception for one root goes to gdCatchSearchInto and the
      /// next root continues; without that handler, the exception ends Start.
      /// </summary>
      public bool Start()
      {
         foreach(string sPath in glsPath) {
            try {
               if(SearchInto(sPath)) return true;
            } catch(Exception ex) {
               if(gdCatchSearchInto == null) throw ex;
               gdCatchSearchInto(ex, sPath);
            }
         }

         return false;
      }

      #region delegation of exception management
      public delegate void delegateCatchException(Exception ex, string sPath);
      /// <summary>
      /// Reception d'exceptions issues d'une tentative de recherche de répertoires.
      /// </summary>
      public delegateCatchException gdCatchSearchInto = null;

      /// <summary>
      /// Reception d'exceptions issues d'une tentative de recherche de documents en sous-répertoire.
      /// </summary>
      public delegateCatchException gdCatchGoDeep = null;
      #endregion

      private bool SearchInto(string sPath)
      {
         // Listed once and reused both for the directory check and for recursion; it stays null
         // when neither option needs it.
         string[] lsDir = null;
         if((gnOptions & (int)Options.IncludeDirectories) == (int)Options.IncludeDirectories
            || (gnOptions & (int)Options.IntoSubdirectories) == (int)Options.IntoSubdirectories) {
            lsDir = Directory.GetDirectories(sPath);
         }

         // With gbDeepBefore, whole subtrees are searched before this folder's own files and
         // subfolders.
         if(gbDeepBefore && (gnOptions & (int)Options.IntoSubdirectories) == (int)Options.IntoSubdirectories && GoDeep(lsDir)) return true;

         if((gnOptions & (int)Options.IncludeFiles) == (int)Options.IncludeFiles) {
            foreach(string sFile in Directory.GetFiles(sPath)) {
               if(gmethNameCheck(sFile, false)) return true;
            }
         }

         if((gnOptions & (int)Options.IncludeDirectories) == (int)Options.IncludeDirectories) {
            foreach(string sFile in lsDir) {
               if(gmethNameCheck(sFile, true)) return true;
            }
         }

         if(!gbDeepBefore && (gnOptions & (int)Options.IntoSubdirectories) == (int)Options.IntoSubdirectories && GoDeep(lsDir)) return true;

         return false;
      }

      /// <summary>
      /// Hidden and system subfolders are skipped unless IncludeHiddenAndSystem is set. A failure
      /// anywhere inside one subfolder's walk is caught here, so gdCatchGoDeep sees it and the
      /// remaining siblings continue. The root handler then only sees failures of the root folder
      /// itself.
      /// </summary>
      private bool GoDeep(string[] lsDir)
      {
         FileAttributes oFA;
         foreach(string sDir in lsDir) {
            try {
               // Links and junctions (reparse points) are not entered: one that points back to an
               // ancestor would repeat the walk without end.
               oFA = File.GetAttributes(sDir);
               if((oFA & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint) continue;
               if((gnOptions & (int)Options.IncludeHiddenAndSystem) != (int)Options.IncludeHiddenAndSystem) {
                  if((oFA & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                  if((oFA & FileAttributes.System) == FileAttributes.System) continue;
               }

               if(SearchInto(sDir)) return true;
            } catch(Exception ex) {
               if(gdCatchGoDeep == null) throw ex;
               gdCatchGoDeep(ex, sDir);
            }
         }

         return false;
      }
   }
}
