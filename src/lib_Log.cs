/*
 * Records program events and exceptions as CSV rows in a log file and can also show them in a
 * message box. Every public CatchError overload ends up in one of two places. The first is the
 * private dialog method, which logs first and then shows the box; the second is SaveToLogFile
 * alone, when bShowDialog is false. SaveToLogFile turns each exception into one AppendLine call,
 * and AppendLine builds a row of process and exception details and hands it to
 * lib_FileCsv.WriteFile. Nothing reaches the file until ActivateLogging has set gbWriteFile on the
 * instance, and the finalizer adds a closing row for such instances.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Security.Permissions;   // For SecurityPermission + SecurityAction
using System.Windows.Forms;          // For MessageBox
using System.Collections.Generic;    // For List

namespace FileSearch
{
   internal class lib_Log
   {
      private const bool     gbStackTrace = true;

      /// <summary>
      /// Stays false until ActivateLogging is called; while it is false SaveToLogFile writes
      /// nothing, though dialogs are still shown.
      /// </summary>
      private           bool gbWriteFile;          // Taking from -lgf command parameter value

      /// <summary>
      /// A relative name, so the file is created in the process's current working directory; being
      /// static, it is shared by every lib_Log instance.
      /// </summary>
      public static string   gsLogFile = "global-log.csv";

      /// <summary>
      /// Caps how many exception messages go into one dialog; messages beyond the cap are replaced
      /// by a single ... line.
      /// </summary>
      public  int            gnMaxNbExceptionsShown = 10;
      /// <summary>
      /// The current process, read for its start time, CPU time, module name, session ID and
      /// process ID in each log row.
      /// </summary>
      private Process        gpCurProcess = Process.GetCurrentProcess();

      /// <summary>
      /// Title of every dialog, the product name followed by " v" and the product version, e.g.
      /// Name v1.2.3.4.
      /// </summary>
      private string gsDialogTitle = ( Application.ProductName         // AssemblyTitle read on AssemblyInfo.cs
                                     + " v" + Application.ProductVersion // AssemblyProduct set in AssemblyInfo.cs
                                     );

      public  bool SelfTest()
      {
         return false;
      }



      public lib_Log()
      {
      }


      /// <summary>
      /// Runs when the garbage collector finalizes the instance. It goes through the message-only
      /// CatchError path, which logs but never shows a box. Program ended. is therefore written
      /// only when this instance had logging activated.
      /// </summary>
      ~lib_Log()
      {
       string  sMsg;

       
         sMsg = "Program ended.";
         
         CatchError( sMsg );

         return;
      }


      /// <summary>
      /// Must be called before anything is logged: it sets gbWriteFile, then writes a first row
      /// with the process start date and time, the user name and the OS version.
      /// </summary>
      public void ActivateLogging()
      {
         this.gbWriteFile = true;

       string  sMsg = "Program started on the " + this.gpCurProcess.StartTime.ToShortDateString()
                     + " at " + this.gpCurProcess.StartTime.ToLongTimeString()
                     + ", UserName=\"" + Environment.UserName
                     + "\", OSVersion=\"" + Environment.OSVersion
                     + "\".";

         CatchError( sMsg );  // No message box here. Only log!
         return;
      }


      /// <summary>
      /// The bool overloads return false on every path, whether the dialog is shown or only the log
      /// is written, so the result carries no outcome.
      /// </summary>
      public bool CatchError( System.Exception eException )
                  {
                     return CatchError( null, eException, true );
                  }
      public bool CatchError( System.Exception eException, bool bShowDialog )
                  {
                     return CatchError( null, eException, bShowDialog );
                  }
      /// <summary>
      /// A message paired with an empty exception array is logged as one row. It never produces a
      /// message box, because the dialog method returns before showing anything when there are no
      /// exceptions.
      /// </summary>
      public bool CatchError( string sMessage )
                  {
                    Exception[] leException = new System.Exception[0];   // No arg..

                     return CatchError( sMessage, leException );
                  }
      public bool CatchError( string sMessage, System.Exception eException )
                  {
                    Exception[] leException = new Exception[] {eException};

                     return CatchError( sMessage, leException );
                  }
      public bool CatchError( string sMessage, System.Exception eException, bool bShowDialog )
                  { // Default error msg box settings
                    Exception[] leException = new Exception[] {eException};

                     return CatchError( sMessage, leException, bShowDialog );
                  }
      /// <summary>
      /// Goes through the dialog method with an OK button and the Hand icon; the DialogResult is
      /// dropped and false is returned.
      /// </summary>
      public bool CatchError( string sMessage, System.Exception[] leException )
                  { // For default MB
                     CatchError( sMessage, leException, MessageBoxButtons.OK, MessageBoxIcon.Hand );
                     return false;
                  }


      public bool CatchError( System.Exception[] leException )
                  {
                    string sMessage = null;   // No "defined" msg..

                     return CatchError( sMessage, leException );
                  }
      /// <summary>
      /// With bShowDialog true this logs and shows the dialog; with false it only logs.
      /// </summary>
      public bool CatchError( string sMessage, System.Exception[] leException, bool bShowDialog )
                  {
                    bool bRes;                       // Return value

                     if (bShowDialog)                // Show dialog + log
                        bRes = CatchError( sMessage, leException );
                     else
                        bRes = SaveToLogFile( sMessage, leException );            // Log only

                     return bRes;
                  }


      /// <summary>
      /// The DialogResult overloads fill in defaults (no message, OK button, Hand icon) and all end
      /// in the private method, so the caller can read which button closed the dialog.
      /// </summary>
      public DialogResult CatchError( System.Exception eException, MessageBoxButtons mbButtons )
                          {
                          return CatchError(null, eException, mbButtons);
                          }
      public DialogResult CatchError( System.Exception eException, MessageBoxIcon mbIcon )
                          {
                             return CatchError( null, eException, mbIcon );
                          }
      public DialogResult CatchError( string sMessage, System.Exception eException, MessageBoxButtons mbButtons )
                          { // Default icon
                             return CatchError( sMessage, eException, mbButtons, MessageBoxIcon.Hand );
                          }
      public DialogResult CatchError( string sMessage, Exception eException, MessageBoxIcon mbIcon )
                          { // Use "OK"
                             return CatchError( sMessage, eException, MessageBoxButtons.OK, mbIcon );
                          }


      public DialogResult CatchError( string sMessage, Exception eException, MessageBoxButtons mbButtons, MessageBoxIcon mbIcon )
                          {
                             Exception[] leException = new Exception[] {eException};

                             return CatchError( sMessage, leException, mbButtons, mbIcon );
                          }



      /// <summary>
      /// Logs first, then builds the dialog text: up to gnMaxNbExceptionsShown exception messages,
      /// one per line, a ... line when more exist, and the message above them after a blank line.
      /// With 12 exceptions and a cap of 10, the box shows the message, a blank line, ten messages
      /// and .... An empty exception array returns OK without any dialog.
      /// </summary>
      private DialogResult CatchError( string sMessage, Exception[] leException, MessageBoxButtons mbButtons, MessageBoxIcon mbIcon )
                          {
                          DialogResult drResult;
                          int          nArrayLength = leException.Length;   // Nb exceptions to handle..


                             // 1: Save error(s) to file if necessary
                             SaveToLogFile( sMessage, leException );

                             // 2: Display error(s) message box
                             if (nArrayLength == 0)
                                 return DialogResult.OK;

                          string sDisplayedText = String.Empty;
                          int    nLongestDisplay = this.gnMaxNbExceptionsShown;

                             if (nArrayLength < nLongestDisplay)
                                 nLongestDisplay = nArrayLength;

                             for (int i=0; i < nLongestDisplay; i++)
                             { // Display only "x" exceptions..
                                string sExceptionMessage = leException[i].Message;

                                   if (sDisplayedText.Length == 0)
                                       sDisplayedText = sExceptionMessage;
                                   else
                                       sDisplayedText += "\n" + sExceptionMessage;
                             }

                             // Compares against the cap itself rather than nLongestDisplay, so the
                             // marker appears only when messages were actually left out.
                             if (this.gnMaxNbExceptionsShown < nArrayLength)
                                 sDisplayedText += "\n...";

                             // A null or empty sMessage adds nothing, leaving only the exception
                             // lines.
                             if ((sMessage != null) && (sMessage.Length > 0))
                                 if (sDisplayedText.Length == 0)
                                    sDisplayedText  = sMessage;
                                 else
                                    sDisplayedText  = sMessage + "\n\n" + sDisplayedText;


                             drResult = MessageBox.Show(sDisplayedText,
                                                                             gsDialogTitle,
                                                                             mbButtons,
                                                                             mbIcon        // Error type (Default ".Hand")
                                                                           );

                              return drResult;
                   }



      /// <summary>
      /// Writes one row for a message with no exceptions, otherwise one row per exception with
      /// sMessage repeated on each. An empty array with a null or empty message writes nothing.
      /// Returns false in every case.
      /// </summary>
      private bool SaveToLogFile( string sMessage, Exception[] leException ) 
                   {
                      if (!this.gbWriteFile)
                      {
                          return false;
                      }

                   int nArrayLength = leException.Length;   // Nb errors..

                      if ((nArrayLength == 0) && (sMessage != null) && (sMessage.Length > 0))
                      {
                          AppendLine( sMessage, null );
                      }
                      else
                      {

                      foreach (Exception pi_Exception in leException)

                          AppendLine( sMessage, pi_Exception );

                      }

                      return false;
                   }


      /// <summary>
      /// Appends one CSV row, preceded by a header row when the file did not exist yet. The file is
      /// opened and closed on every call, so each row is flushed to it by the time the call
      /// returns. Any failure while opening, gathering or writing is swallowed, so logging never
      /// throws to the caller.
      /// </summary>
      private void AppendLine( string sLine, Exception ex )
                   {
                   StreamWriter fs = null;
                      try
                      {
               bool        bSourceFileExists;

                           // Checked before the writer opens, because opening in append mode
                           // creates the file and the check would then always find it.
                           bSourceFileExists = File.Exists(gsLogFile);

                      fs = new StreamWriter (gsLogFile,
                                                          true, // append
                                                          System.Text.Encoding.Default
                                                          );

                      List<string[]> lFields = new List<string[]>();

                         if (!bSourceFileExists)
                         { // Adding header ONLY if file is new/empty...
                         string[]    aHeader = new string[] { "Date time", "Main module", "Machine name", "Session ID", "Process ID"
                                                                  ,"Total processor time (msec)", "Message"
                                                                  ,"Exception", "Exception message"
                                                                  ,"Stack trace"};

                         lFields.Add(aHeader);
                         }

                      // The time column is UTC, formatted with the current culture's short date
                      // and long time patterns, so its text depends on the machine's locale.
                      DateTime     dCurUTCDateTime = DateTime.UtcNow;
                      // CPU time the process has used so far, rounded to whole milliseconds.
                      string       sTotalProcessorTime = Math.Round(gpCurProcess.TotalProcessorTime.TotalMilliseconds).ToString();


                         if (ex == null)
                         { // No exception to display + stack trace
                         // Exception-free rows leave the last three columns empty so every row has
                         // the header's ten fields.
                         string[]    aFields = new string[] {dCurUTCDateTime.ToShortDateString() + " " + dCurUTCDateTime.ToLongTimeString(),
                                                             gpCurProcess.MainModule.ModuleName,
                                                             Environment.MachineName,
                                                             gpCurProcess.SessionId.ToString(),
                                                             gpCurProcess.Id.ToString(),
                                                             sTotalProcessorTime,
                                                             sLine,
                                                             String.Empty,
                                                             String.Empty,
                                                             String.Empty};   // Stack trace!

                             lFields.Add (aFields);

                         }
                         else
                         { // We have an exception to display. Get ALL DETAILS!
                          // Type full name, message and stack trace fill the last three columns;
                          // StackTrace is null for an exception that was created but never thrown.
                          string sExceptionStackTrace = ex.StackTrace;

                         string[]    aFields = new string[] {dCurUTCDateTime.ToShortDateString() + " " + dCurUTCDateTime.ToLongTimeString(),
                                                             gpCurProcess.MainModule.ModuleName,
                                                             Environment.MachineName,
                                                             gpCurProcess.SessionId.ToString(),
                                                             gpCurProcess.Id.ToString(),
                                                             sTotalProcessorTime,
                                                             sLine,
                                                             ex.GetType().FullName,
                                                             ex.Message,
                                                             sExceptionStackTrace
                                                              };   // Stack trace!

                             lFields.Add (aFields);

                         }


                      // WRITE RCD(s) TO FILE FS
                         lib_FileCsv.WriteFile (fs, lFields.ToArray(), -1);

                         // Closing flushes the buffered row to the file and releases it, since the
                         // next call reopens it.
                         fs.Close ();

                      }catch
                       {
                         // A writer left open by a failed write is closed here, so the file is not
                         // left locked.
                         try { if (fs != null) fs.Close (); } catch { }
                       }
                  }

   } // end of class
} // end of namespace
