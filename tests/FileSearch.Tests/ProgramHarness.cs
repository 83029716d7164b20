using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileSearch.Tests
{
   /// <summary>
   /// Starts the program as Main does, without Application.Run, with a user folder of its own, and
   /// answers the message boxes that the window shows.
   /// </summary>
   internal static class ProgramHarness
   {
      public static List<string> glsBoxTexts = new List<string>();

      public static FormMain Start(params string[] lsArgs)
      {
         Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
         Program.gsCmdParam = null;
         Program.Start(lsArgs);
         FormMain fmMain = new FormMain();
         fmMain.Show();
         Application.DoEvents();
         return fmMain;
      }

      public static string NewFolder()
      {
         string sPath = Path.Combine(Path.GetTempPath(), "fs-test-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(sPath);
         return sPath;
      }

      public static T Get<T>(FormMain fmMain, string sName)
      {
         return (T)typeof(FormMain).GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(fmMain);
      }

      public static object Call(FormMain fmMain, string sMethod, params object[] loArgs)
      {
         return typeof(FormMain).GetMethod(sMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fmMain, loArgs);
      }

      /// <summary>
      /// Runs aAction while a timer answers each message box with the button whose text is the
      /// next answer ("OK", "Cancel", "Yes", "No"); the boxes' texts are kept in glsBoxTexts.
      /// </summary>
      public static List<string> Answering(Action aAction, params string[] lsAnswers)
      {
         glsBoxTexts = new List<string>();
         Queue<string> qsAnswers = new Queue<string>(lsAnswers);
         Timer tmAnswer = new Timer();
         tmAnswer.Interval = 50;
         tmAnswer.Tick += delegate {
            foreach(Form fmCur in Application.OpenForms) {
               FieldInfo fiText = fmCur.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
               if(fiText == null || !fmCur.Visible) continue;
               string sAnswer = qsAnswers.Count > 0 ? qsAnswers.Dequeue() : "OK";
               glsBoxTexts.Add((string)fiText.GetValue(fmCur));
               foreach(Control ctrCur in fmCur.Controls) {
                  if(ctrCur is Button && ctrCur.Text.Replace("&", "") == sAnswer) {
                     ((Button)ctrCur).PerformClick();
                     return;
                  }
               }
               fmCur.Close();
               return;
            }
         };
         tmAnswer.Start();
         try {
            aAction();
            Pump();
         } finally {
            tmAnswer.Stop();
            tmAnswer.Dispose();
         }
         return glsBoxTexts;
      }

      /// <summary>
      /// Lets queued BeginInvoke calls (menu clicks) run.
      /// </summary>
      public static void Pump()
      {
         DateTime dtEnd = DateTime.Now.AddMilliseconds(300);
         while(DateTime.Now < dtEnd) {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
         }
      }
   }
}
