using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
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
               if(fmCur is FormMain || !fmCur.Visible) continue;
               FieldInfo fiText = fmCur.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
               string sAnswer = qsAnswers.Count > 0 ? qsAnswers.Dequeue() : "OK";
               glsBoxTexts.Add(fiText == null ? fmCur.Text : (string)fiText.GetValue(fmCur));
               Button btnAnswer = FindButton(fmCur, sAnswer);
               if(btnAnswer != null) {
                  btnAnswer.PerformClick();
               } else {
                  fmCur.Close();
               }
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

      private static Button FindButton(Control ctrParent, string sText)
      {
         foreach(Control ctrCur in ctrParent.Controls) {
            if(ctrCur is Button && ctrCur.Text.Replace("&", "") == sText) return (Button)ctrCur;
            Button btnFound = FindButton(ctrCur, sText);
            if(btnFound != null) return btnFound;
         }
         return null;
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

   /// <summary>
   /// A window started as the program does, and a tree of files made for the test to search in.
   /// </summary>
   public abstract class WindowTest : IDisposable
   {
      protected FormMain gfmMain = ProgramHarness.Start();
      protected string gsRoot = ProgramHarness.NewFolder();

      protected WindowTest()
      {
         MakeFile("alpha.txt", 10);
         MakeFile("alpha beta.log", 2000);
         MakeFile("gamma", 0);
         MakeFile(".dot", 1);
         MakeFile("sub/alpha.doc", 5000);
         MakeFile(".hid/alpha.txt", 1);
         File.SetLastWriteTime(Path.Combine(gsRoot, "alpha.txt"), new DateTime(2000, 1, 1, 12, 0, 0));
      }

      public void Dispose()
      {
         gfmMain.Dispose();
      }

      protected void MakeFile(string sName, int nSize)
      {
         string sPath = Path.Combine(gsRoot, sName);
         Directory.CreateDirectory(Path.GetDirectoryName(sPath));
         File.WriteAllBytes(sPath, new byte[nSize]);
      }

      protected Control Ctrl(string sName)
      {
         return gfmMain.Controls[sName];
      }

      protected DataGridView Grid()
      {
         return ProgramHarness.Get<DataGridView>(gfmMain, "dgvResults");
      }

      /// <summary>
      /// A new search with the name and extension given, in the test's tree; aSetup sets the rest.
      /// Returns the results as paths under the tree, sorted.
      /// </summary>
      protected string Search(string sName, string sExt, Action aSetup = null, params string[] lsAnswers)
      {
         gfmMain.SetNewSearch();
         ((RadioButton)Ctrl("grbSearchMode").Controls["rdbSmAllWords"]).Checked = true;
         Ctrl("cbxFileName").Text = sName;
         Ctrl("cbxFileExt").Text = sExt;
         Ctrl("cbxPath").Text = gsRoot;
         if(aSetup != null) aSetup();
         ProgramHarness.Answering(() => ((Button)Ctrl("btnSearch")).PerformClick(), lsAnswers);
         List<string> lsFound = new List<string>();
         foreach(DataGridViewRow dgvrCur in Grid().Rows) {
            string sFull = Path.Combine((string)dgvrCur.Cells[1].Value, (string)dgvrCur.Cells[0].Value);
            lsFound.Add(sFull.Substring(gsRoot.Length + 1));
         }
         lsFound.Sort(StringComparer.Ordinal);
         return string.Join("|", lsFound);
      }

   }
}
