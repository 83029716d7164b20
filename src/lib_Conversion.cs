/*
 * Turns byte counts and second counts into short readable strings and collapses whitespace. The
 * unit arrays are public so that other code can replace their text.
 */
using System;

namespace FileSearch
{
   internal class lib_Conversion
   {
      public static string[] gsHumanSizeUnit = new string[] { "byte${1}", "KiB", "MiB", "GiB", "TiB" };
      public static string gsHumanSizePlural = "s";

      public static string[] gsHumanTimeUnit = new string[] { "s", "min", "h", "d" };
      public static long[] gnHumanTimeChunk = new long[] { 60, 60, 24 };

      /// <summary>
      /// Works on the size times 100, so two decimals survive integer division. It divides by 1024
      /// while the value is at least 1024×100 and a larger unit remains. For example, 1536 becomes
      /// 153600, then 150, giving "1.5 KiB".
      /// </summary>
      public static string HumanSize(long lSize)
      {
         long nRoundFactor = 102400;
         int nSizeMethod = 0;
         long nSize = lSize * 100;
         
         for (int nMethod = 0; nMethod < gsHumanSizeUnit.Length - 1 && nSize >= nRoundFactor; nMethod++) {
            nSizeMethod++;
            nSize = nSize / 1024;
         }

         string sPlural;
         // The plural depends on the original byte count, and only the byte unit contains ${1}: 1
         // gives "1 byte" and 5 gives "5 bytes".
         if (lSize < 2) {
            sPlural = string.Empty;
         } else {
            sPlural = gsHumanSizePlural;
         }
         return (nSize / 100f) + " " + gsHumanSizeUnit[nSizeMethod].Replace("${1}", sPlural);
      }

      /// <summary>
      /// Divides by 60, 60 and 24 while the value reaches the next chunk, keeping only the last
      /// remainder. For example, 3725 gives 62 minutes with remainder 5, then 1 hour with remainder
      /// 2, which is "1h 2min"; the seconds are dropped.
      /// </summary>
      public static string HumanTime(long nSecDuration)
      {
         int nUnitMethod = 0;
         long nDurationInUnit = nSecDuration;
         long nDurationFrac = 0;
         for (int nMethod = 0; nMethod < gnHumanTimeChunk.Length && nSecDuration >= gnHumanTimeChunk[nMethod]; nMethod++) {
            nDurationInUnit = nSecDuration / gnHumanTimeChunk[nMethod];
            nDurationFrac = nSecDuration - (nDurationInUnit * gnHumanTimeChunk[nMethod]);
            nSecDuration = nDurationInUnit;
            nUnitMethod++;
         }

         string sTime = nDurationInUnit + gsHumanTimeUnit[nUnitMethod];
         if (nDurationFrac > 0) {
            sTime += " " + nDurationFrac + gsHumanTimeUnit[nUnitMethod - 1];
         }

         return sTime;
      }

      /// <summary>
      /// Turns tabs and line feeds into spaces, trims the ends, then repeats replacement until no
      /// double space remains.
      /// </summary>
      public static string TrimAll(string sInput)
      {
         char[] car = { '\t', '\n' };
         foreach (char c in car) {
            sInput = sInput.Replace(c, ' ');
         }

         sInput = sInput.Trim();

         while (sInput.IndexOf("  ", StringComparison.Ordinal) > -1) {
            sInput = sInput.Replace("  ", " ");
         }

         return sInput;
      }
   }
}
