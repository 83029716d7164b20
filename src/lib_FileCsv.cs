/*
 * Writes rows as CSV lines, joining cells with the current culture's list separator and escaping
 * each cell.
 */
using System;
using System.IO;
using System.Globalization;

namespace FileSearch
{
	/// <summary>
	/// Classe qui gère des fichiers au format CSV
	/// </summary> 
   internal class lib_FileCsv
   {
      public static string gsExportSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

      /// <summary>
      /// Null becomes empty, and a negative nMaxLength means no limit. Whether to quote is decided
      /// before truncation, so a cell shortened below its special character is still quoted. Quotes
      /// are always doubled: a"b becomes a""b.
      /// </summary>
      public static string ProtectCell(string sValue, int nMaxLength)
      {
         if (null == sValue) return string.Empty;

         bool bDoubleQuote = sValue.IndexOf(gsExportSeparator) > -1 || sValue.IndexOf('\x22') > -1 || sValue.IndexOf('\n') > -1 || sValue.IndexOf('\r') > -1;
         if (nMaxLength > -1 && sValue.Length > nMaxLength) sValue = sValue.Substring(0, nMaxLength);
         sValue = sValue.Replace("\x22", "\x22\x22");
         if (!bDoubleQuote) return sValue;
         return "\x22" + sValue + "\x22";
      }

      /// <summary>
      /// The caller owns the writer. A row that yields an empty line, such as an empty array or a
      /// single empty cell, is skipped.
      /// </summary>
      public static void WriteFile(StreamWriter swFileOut, string[][] sData, int nMaxLength)
      {
         string sTmp;
         foreach (string[] sLine in sData)
         {
            sTmp = string.Empty;
            for (int nTmp=0; nTmp < sLine.Length; nTmp++)
            {
               if (nTmp == 0)
               {
                  sTmp = ProtectCell(sLine[0], nMaxLength);
               }
               else
               {
                  sTmp += gsExportSeparator + ProtectCell(sLine[nTmp], nMaxLength);
               }
            }
            if (sTmp.Length > 0) swFileOut.WriteLine(sTmp);
         }
      }
   }
}
