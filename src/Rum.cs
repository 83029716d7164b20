/*
 * Sets up a WinForms grid's columns from label and flag arrays, measures the seconds between two
 * times, and maps each physical disk index to the drive letters on that disk by querying WMI.
 * DrivesPerDisk walks every logical-disk-to-partition association. It uses GetLogToPartAttr to
 * split both object paths into server, class, key property and key value, then issues two
 * follow-up WQL queries built from those parts: one for the drive name and one for the disk index.
 * The methods share no state and can be called in any order.
 */
using System;
using System.Management;  // Details to find out extended HD info
using System.Windows.Forms;  // DataGridViewRowCollection, ...
using System.Collections.Generic;

namespace FileSearch
{
    class Rum
    {

        /// <summary>
        /// Resets the grid to one column per label, naming and titling each from sColLabel, then
        /// applies optional flags from nColAttribute as a bit mask. Bit 1 hides the column, bit 2
        /// right-aligns its cells, and bit 4 formats them as whole numbers with group separators.
        /// Flags combine, so 6 gives a right-aligned N0 column. A null nColAttribute skips the
        /// flags, and an array whose length differs from sColLabel leaves the grid untouched.
        /// </summary>
        public static void PrepareDataGridView( DataGridView dgvObject,
                                                string[] sColLabel,
                                                int[] nColAttribute
                                                )
                          {
                              //Verif
                              if ((nColAttribute != null) && sColLabel.Length != nColAttribute.Length)
                                  return;
                              
                              dgvObject.Rows.Clear();  // Remove previous rcds when refilling grid
                              
                              // Setting ColumnCount adds or removes columns at the end until there
                              // is one per label; the loop below then renames every column.
                              dgvObject.ColumnCount = sColLabel.Length;
                                                          

                              for (int i = 0; i < sColLabel.Length; i++)
                              {
                                  dgvObject.Columns[i].Name = sColLabel[i];
                                  dgvObject.Columns[i].HeaderText = sColLabel[i];
                              }

                              if (nColAttribute != null)
                              {
                                  for (int i = 0; i < nColAttribute.Length; i++)
                                  {
                                  int nCurFlag = nColAttribute[i];
                                  DataGridViewColumn col = dgvObject.Columns[i];
                                  
                                      if ((nCurFlag & 1) == 1)        // Invisible
                                          col.Visible = false;

                                      if ((nCurFlag & 2) == 2)        // Align right
                                          col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

                                      if ((nCurFlag & 4) == 4)        // Number with thousand separators
                                      {
                                          // N0 shows the value with the current culture's group
                                          // separator and no decimals, e.g. 1234567 as 1,234,567
                                          // under an English culture.
                                          col.DefaultCellStyle.Format = "N0";
                                          // NullValue is the text the cell displays when its value
                                          // is null or DBNull, instead of a formatted number.
                                          col.DefaultCellStyle.NullValue = "### ### ### ### ### ###";
                                      }

                                  }

                              }

                          }


        /// <summary>
        /// Returns the whole seconds from dEarlier to dLater, rounded to nearest. Math.Round's
        /// default rounds halves to even, so 2.5 s gives 2 and 3.5 s gives 4. The result is
        /// negative when dLater precedes dEarlier.
        /// </summary>
        public static long DurationSec( DateTime dLater, DateTime dEarlier )
        {
            return (long) Math.Round( dLater.Subtract(dEarlier).TotalSeconds );
        }


        /// <summary>
        /// Returns a dictionary keyed by disk index text, each value a semicolon-joined list of
        /// drive roots, e.g. {"0": "C:\;D:\", "1": "E:\"}. Only associations whose two object paths
        /// both carry sServer as their server part are kept, so sServer must be written as the
        /// paths give it. The searchers use the default WMI scope of the local machine. Any
        /// exception, including one raised when a path does not split, makes the method return null
        /// rather than a partial dictionary.
        /// </summary>
        public static Dictionary<string, string> DrivesPerDisk( string sServer )
                                                {
                                                    try
                                                    {
                                                    Dictionary<string, string> dResult = new Dictionary<string,string>();

                                                    // The WHERE clause drops association records with a
                                                    // missing end, so both properties below can be read
                                                    // and turned to text without a null check.
                                                    string sLogToPartMOStr = "SELECT Antecedent, Dependent FROM Win32_LogicalDiskToPartition WHERE Antecedent IS NOT Null AND Dependent IS NOT Null";

                                                    ManagementObjectSearcher
                                                           mosLogToPartMOS = new ManagementObjectSearcher(sLogToPartMOStr);
                                                     ManagementObjectCollection
                                                           mocLogToPartMOC = mosLogToPartMOS.Get();

                                                    // In each association, Antecedent is the object path
                                                    // of the partition and Dependent the object path of
                                                    // the logical disk.
                                                    foreach (ManagementObject moLogToPartMO in mocLogToPartMOC)
                                                    {
                                                      string
                                                             sAntecedent = moLogToPartMO.GetPropertyValue("Antecedent").ToString();
                                                      // A path such as
                                                      // \\PC\root\cimv2:Win32_DiskPartition.DeviceID="Disk
                                                      // #0, Partition #0" splits into \\PC,
                                                      // Win32_DiskPartition, DeviceID and "Disk #0,
                                                      // Partition #0", with the quotes kept.
                                                      string[]
                                                             saAntecedent= GetLogToPartAttr(sAntecedent);

                                                        if (saAntecedent[0] != sServer)
                                                            continue;

                                                      string sDependent = moLogToPartMO.GetPropertyValue("Dependent").ToString();
                                                      string[] saDependent = GetLogToPartAttr(sDependent);

                                                        if (saDependent[0] != sServer)
                                                            continue;


                                                            // Because the key value keeps its quotes, it lands
                                                            // in the WQL as a quoted literal, e.g. SELECT Name
                                                            // FROM Win32_LogicalDisk WHERE DeviceID="C:" AND
                                                            // Name IS NOT Null.
                                                            sLogToPartMOStr = "SELECT Name FROM " + saDependent[1] + 
                                                                             " WHERE " + saDependent[2] + "=" + saDependent[3] +
                                                                             " AND Name IS NOT Null";

                                                      ManagementObjectSearcher
                                                             mosPartDriveLetterMOS = new ManagementObjectSearcher(sLogToPartMOStr);
                                                      ManagementObjectCollection
                                                             mocPartDriveLetterMOC = mosPartDriveLetterMOS.Get();

                                                        if (mocPartDriveLetterMOC.Count != 1)   // No or more than 1 assoc rcd = ignore..
                                                            continue;

                                                      ManagementObject
                                                             moPartDriveLetter = null;

                                                        // ManagementObjectCollection has no indexer, so the
                                                        // loop simply takes its one element, whose existence
                                                        // the Count check has just confirmed.
                                                        foreach (ManagementObject lmoPartDriveLetter in mocPartDriveLetterMOC)
                                                            moPartDriveLetter = lmoPartDriveLetter;


                                                      // Name is the drive name such as C:, to which a
                                                      // backslash is appended when it is stored.
                                                      string sDriveLetter = moPartDriveLetter.GetPropertyValue("Name").ToString();

                                                            // Same pattern on the partition side: the
                                                            // partition's DiskIndex is the index of the physical
                                                            // disk holding it, shared by every partition on that
                                                            // disk.
                                                            sLogToPartMOStr = "SELECT DiskIndex FROM " + saAntecedent[1] +
                                                                              " WHERE " + saAntecedent[2] + "=" + saAntecedent[3] +
                                                                              " AND DiskIndex IS NOT Null";

                                                      ManagementObjectSearcher mosPartToDiskMOS = new ManagementObjectSearcher(sLogToPartMOStr);
                                                      ManagementObjectCollection mocPartToDiskMOC = mosPartToDiskMOS.Get();

                                                      if (mocPartToDiskMOC.Count != 1)   // No or more than 1 assoc rcd = ignore..
                                                         continue;

                                                      ManagementObject moPartToDiskMO = null;

                                                        foreach (ManagementObject lmoPartToDiskMO in mocPartToDiskMOC)
                                                            moPartToDiskMO = lmoPartToDiskMO;


                                                      string sDiskIndex = moPartToDiskMO.GetPropertyValue("DiskIndex").ToString();


                                                        // Drives on partitions of the same disk share a key,
                                                        // so later ones are appended after a semicolon. C:
                                                        // then D: on disk 0 gives "C:\;D:\", in the order
                                                        // WMI returned the associations.
                                                        if (dResult.ContainsKey(sDiskIndex))
                                                            dResult[sDiskIndex] += (";" + sDriveLetter + "\\");
                                                        else
                                                            dResult.Add( sDiskIndex, sDriveLetter + "\\");
                                                   }

                                                    return dResult;

                                                    }
                                                    catch
                                                    {
                                                        return null;
                                                    }

        }


        /// <summary>
        /// Splits a WMI object path into four parts: the text before \root\cimv2: as the server
        /// part, the class name up to the first dot, the key property up to the first equals sign,
        /// and everything after it as the key value. Returns null when any of the three markers is
        /// missing, so only paths containing \root\cimv2: in exactly that case split. Cutting at
        /// the first '=' keeps a value that itself contains '=' whole.
        /// </summary>
        private static string[] GetLogToPartAttr(string sValue)
                                {
                                int nIndex;
                                
                                    if ((nIndex = sValue.IndexOf(@"\root\cimv2:")) == -1)
                                        return null;

                                    string sServerName = sValue.Substring(0, nIndex);

                                    // Moves past the namespace marker so the remaining text starts
                                    // at the class name.
                                    nIndex += @"\root\cimv2:".Length;

                                    string sTmp = sValue.Substring(nIndex);   // Rcd part

                                    if ((nIndex = sTmp.IndexOf('.')) == -1)
                                        return null;

                                    string sRcdListingCommaDelimitedValues = sTmp.Substring(nIndex + 1);
                                    sTmp          = sTmp.Substring(0, nIndex);

                                    if ((nIndex = sRcdListingCommaDelimitedValues.IndexOf('=')) == -1)
                                        return null;

                                    string sAssocRcdArg = sRcdListingCommaDelimitedValues.Substring(nIndex + 1);
                                    sRcdListingCommaDelimitedValues = sRcdListingCommaDelimitedValues.Substring(0, nIndex);


                                    return new string[] { sServerName, sTmp, sRcdListingCommaDelimitedValues, sAssocRcdArg };
                                }


}

}
