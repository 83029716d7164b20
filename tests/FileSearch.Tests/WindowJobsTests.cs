/*
 * Drives the window's other jobs on the test tree: searching inside the results, the details box,
 * opening the folder, CSV export, the history lists and settings, new search, size sorting, size
 * validation, stopping and the files the menus open. Menu clicks go through
 * ProgramHarness.Answering, which answers the boxes they raise in order and records their texts in
 * glsBoxTexts. Settings are changed by rewriting the user settings file and reloading it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Xunit;

namespace FileSearch.Tests
{
   /// <summary>
   /// The window's other jobs, each through its menu item, button or event as a user starts it.
   /// </summary>
   public class WindowJobsTests : WindowTest
   {
      /// <summary>
      /// Clicks a menu item by name, answering each box it opens with the next of lsAnswers.
      /// </summary>
      private void Menu(string sItem, params string[] lsAnswers)
      {
         ToolStripMenuItem tsmiItem = ProgramHarness.Get<ToolStripMenuItem>(gfmMain, sItem);
         // Items of a context menu are told apart by their owner, since they need the path below.
         ContextMenuStrip cmsResults = tsmiItem.Owner as ContextMenuStrip;
         if(cmsResults == null) {
            ProgramHarness.Answering(() => tsmiItem.PerformClick(), lsAnswers);
            return;
         }
         // Mono's PerformClick does not raise a context menu's ItemClicked: the menu is opened on
         // the grid and told of the click as a mouse click in it does.
         cmsResults.Show(Grid(), 10, 10);
         // OnItemClicked is not public, so it is reached through reflection on ToolStrip.
         ProgramHarness.Answering(() => typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cmsResults, new object[] { new ToolStripItemClickedEventArgs(tsmiItem) }), lsAnswers);
      }

      /// <summary>
      /// Leaves selected only the cell in column nCol of each row whose name cell equals sFile.
      /// </summary>
      private void SelectCell(string sFile, int nCol)
      {
         Grid().ClearSelection();
         foreach(DataGridViewRow dgvrCur in Grid().Rows) {
            if((string)dgvrCur.Cells[0].Value == sFile) dgvrCur.Cells[nCol].Selected = true;
         }
      }

      private string SelectedFile()
      {
         // Reads the name cell of the row holding the first selected cell.
         return (string)Grid().SelectedCells[0].OwningRow.Cells[0].Value;
      }

      private void SetUserSettings(string sLines)
      {
         // The whole settings file is replaced, then reloaded so the form reads the new values.
         File.WriteAllText(Program.gLibConfig.LocateSettingsFile(lib_Config.gsDefaultConfSettings), sLines);
         Program.gLibConfig.LoadSettings();
      }

      [Fact]
      public void SearchInResultsSelectsTheNextRowHoldingTheTextAndKeepsIt()
      {
         Search("", "");
         Button btnFind = (Button)Ctrl("btnResultSearch");
         // Upper case is used to show that the search in results ignores case against the lowered
         // names.
         Ctrl("cbxResultSearch").Text = "ALPHA";
         // With nothing selected, the search starts from the first row.
         Grid().ClearSelection();
         btnFind.PerformClick();
         string sFirst = SelectedFile();
         Assert.Contains("alpha", sFirst);
         btnFind.PerformClick();
         Assert.NotEqual(sFirst, SelectedFile());
         Assert.Contains("alpha", SelectedFile());
         // Third click reaches the third and last row holding "alpha".
         btnFind.PerformClick();
         // After the third and last match, the search asks to start again from the top.
         ProgramHarness.Answering(() => btnFind.PerformClick(), "Yes");
         Assert.Equal(new[] { "The end of the results is reached. Search again from the top?" }, ProgramHarness.glsBoxTexts);
         // Answering "Yes" wraps round to the first match again.
         Assert.Equal(sFirst, SelectedFile());

         Ctrl("cbxResultSearch").Text = "zzz";
         Grid().ClearSelection();
         ProgramHarness.Answering(() => btnFind.PerformClick());
         Assert.Equal(new[] { "No result holds this text." }, ProgramHarness.glsBoxTexts);
         // The search text is kept in its history list even when nothing matched, newest first.
         Assert.Equal("zzz", lib_Config.ReadConfig(Program.gsResultSearchesList)[0]);
      }

      [Fact]
      public void DetailsListTheVisibleColumnsWithBytesAndAttributesSpelledOut()
      {
         Search("", "", () => ((CheckBox)Ctrl("chbSearchHiddenSystem")).Checked = true);
         // Column 2 is selected so that the details come from the selected row, not from a name
         // cell.
         SelectCell(".dot", 2);
         Menu("tsmiItemResultDetails");
         string sDetails = ProgramHarness.glsBoxTexts.Single();
         // Each line of the details starts with a newline, and the size shows its unit and bytes.
         Assert.StartsWith("\nFile : .dot\nPath : " + gsRoot + "\nType : Dotfile (UNIX)\nSize : 1 byte (1)\nModified : ", sDetails);
         Assert.EndsWith("\nOwner : <unkwown>\nAttributes : hidden", sDetails);

         SelectCell("sub", 2);
         // A double click on a cell opens the same details box.
         ProgramHarness.Answering(() => ProgramHarness.Call(gfmMain, "dgvResults_CellDoubleClick", Grid(), new DataGridViewCellEventArgs(2, Grid().SelectedCells[0].RowIndex)));
         // A folder has no size line, and its attributes read "normal".
         Assert.DoesNotContain("Size :", ProgramHarness.glsBoxTexts.Single());
         Assert.EndsWith("\nAttributes : normal", ProgramHarness.glsBoxTexts.Single());
      }

      [Fact]
      public void SelectInFolderRunsExplorerWithTheFullPath()
      {
         string sBin = ProgramHarness.NewFolder();
         string sReport = Path.Combine(sBin, "args");
         // A script named explorer.exe writes the arguments it gets to sReport, standing in for
         // the program the menu runs.
         File.WriteAllText(Path.Combine(sBin, "explorer.exe"), "#!/bin/sh\necho \"$@\" > '" + sReport + "'\n");
         System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(sBin, "explorer.exe")).WaitForExit();
         string sPathSave = Environment.GetEnvironmentVariable("PATH");
         // The script's folder goes first in PATH so it is found before any other program of that
         // name; PATH is put back in the finally block.
         Environment.SetEnvironmentVariable("PATH", sBin + ":" + sPathSave);
         try {
            Search("gamma", "");
            SelectCell("gamma", 0);
            Menu("tsmiItemResultSelect");
            // The program runs on its own, so the test waits up to 50 × 100 ms = 5 s for its
            // report.
            for(int nWait = 0; nWait < 50 && !File.Exists(sReport); nWait++) Thread.Sleep(100);
            // The full path is built with a backslash, whatever the platform's separator.
            Assert.Equal("/n,/select," + gsRoot + "\\gamma\n", File.ReadAllText(sReport));
         } finally {
            Environment.SetEnvironmentVariable("PATH", sPathSave);
         }
      }

      [Fact]
      public void ExportWritesTheLabelsThenOneQuotedRowPerResult()
      {
         // A comma in the name forces that cell to be quoted in the CSV.
         MakeFile("x,alpha", 1);
         Search("alpha", "");
         SaveFileDialog sfdExport = ProgramHarness.Get<SaveFileDialog>(gfmMain, "sfdExportCsv");
         // The path's "\n" and "\0n" are shown as they are written.
         Directory.CreateDirectory(Path.Combine(gsRoot, "notes", "0notes"));
         sfdExport.InitialDirectory = gsRoot + "\\notes\\0notes";
         // "Save" answers the save dialog, "OK" the box that follows.
         Menu("tsmiItemToolsExport", "Save", "OK");
         string sCsv = gsRoot + "\\notes\\0notes/alpha.csv";
         // Opening the CSV is the last step, which Mono cannot do here: its error box ends the job.
         Assert.StartsWith("The results were exported to " + sCsv, ProgramHarness.glsBoxTexts[1]);
         string[] lsLines = File.ReadAllLines(sCsv);
         Assert.Equal(string.Join(lib_FileCsv.gsExportSeparator, "File", "Path", "Type", "Size", "Bytes", "Modified", "Created", "Owner", "SID", "Account description", "Attributes"), lsLines[0]);
         // One label line plus the four results holding "alpha".
         Assert.Equal(5, lsLines.Length);
         // The empty last item adds the separator after the byte count.
         Assert.StartsWith(string.Join(lib_FileCsv.gsExportSeparator, "alpha beta.log", gsRoot, "log File", "1.95 KiB", "2000", ""), lsLines.Single(s => s.StartsWith("alpha beta")));
         // The quoted name is the first data row.
         Assert.StartsWith("\"x,alpha\"" + lib_FileCsv.gsExportSeparator, lsLines[1]);
      }

      [Fact]
      public void SearchesWriteTheHistoryListsNewestFirstWithinTheirSettings()
      {
         Search("alpha", "Documents (txt;doc)");
         Assert.Equal("alpha", lib_Config.ReadConfig(Program.gsNamesList)[0]);
         Assert.Equal("Documents (txt;doc)", lib_Config.ReadConfig(Program.gsExtensionsList)[0]);
         Assert.Equal(gsRoot, lib_Config.ReadConfig(Program.gsDirectoriesList)[0]);
         // The default path is stored as its tag, after the root just searched.
         Assert.Equal("${UserProfile}", lib_Config.ReadConfig(Program.gsDirectoriesList)[1]);

         // One name kept in history, and extensions no longer saved, so the extension list keeps
         // its last entry.
         SetUserSettings("historyNbNames;1\ndontSaveExtensions;1\n");
         Search("beta", "Pictures (jpg;jpeg;png;gif;bmp)");
         Assert.Equal(new[] { "beta" }, lib_Config.ReadConfig(Program.gsNamesList));
         Assert.Equal("Documents (txt;doc)", lib_Config.ReadConfig(Program.gsExtensionsList)[0]);

         // A path chosen through a drive tag is kept as its tag.
         ComboBox cbxPath = (ComboBox)Ctrl("cbxPath");
         cbxPath.Text = cbxPath.Items.Cast<string>().First(s => s.StartsWith("Local drives ("));
         // The save step is called directly, with the path box showing the drive entry's label.
         ProgramHarness.Call(gfmMain, "SaveUserEntry", 4);
         Assert.Equal("<localDrives>", lib_Config.ReadConfig(Program.gsDirectoriesList)[0]);
      }

      [Fact]
      public void ReloadShowsTheListsAndReinitPutsTheDefaultsBack()
      {
         File.AppendAllText(Program.gsNamesList, "report\n");
         // Both the environment variable and the language tag in a list line are expanded when the
         // lists are shown.
         File.AppendAllText(Program.gsDirectoriesList, "%HOME%/${lang:colLabelFile}\n");
         Menu("tsmiItemReloadSettings");
         Assert.Contains("report", ((ComboBox)Ctrl("cbxFileName")).Items.Cast<string>());
         Assert.Contains(Environment.GetEnvironmentVariable("HOME") + "/File", ((ComboBox)Ctrl("cbxPath")).Items.Cast<string>());

         // Cancel leaves the lists as they are.
         Menu("tsmiItemReinitSettings", "Cancel");
         Assert.Contains("report", File.ReadAllText(Program.gsNamesList));
         Menu("tsmiItemReinitSettings", "OK");
         Assert.Contains("put back", ProgramHarness.glsBoxTexts.Single());
         Assert.Empty(((ComboBox)Ctrl("cbxFileName")).Items);
         Assert.DoesNotContain("report", File.ReadAllText(Program.gsNamesList));

         // In portable mode the reinit item is disabled on a new window.
         SetUserSettings("portableMode;1\n");
         using(FormMain fmPortable = new FormMain()) {
            Assert.False(ProgramHarness.Get<ToolStripMenuItem>(fmPortable, "tsmiItemReinitSettings").Enabled);
         }
         // The settings are emptied again so later tests start from the defaults.
         SetUserSettings("");
      }

      [Fact]
      public void NewSearchEmptiesTheCriteriaAndTakesTheSettings()
      {
         // These settings decide the state that a new search puts back on the search boxes.
         SetUserSettings("searchMode;1\nsearchDirectories;0\nsearchHiddenSystem;1\n");
         Ctrl("cbxFileName").Text = "x";
         Ctrl("txbFileSizeSup").Text = "5";
         ((CheckBox)Ctrl("chbFileDateSup")).Checked = true;
         ((CheckBox)Ctrl("chbFileNameInvert")).Checked = true;
         Menu("tsmiItemFileNewSearch");
         Assert.Equal("", Ctrl("cbxFileName").Text);
         Assert.Equal("", Ctrl("txbFileSizeSup").Text);
         Assert.False(((CheckBox)Ctrl("chbFileDateSup")).Checked);
         Assert.False(((CheckBox)Ctrl("chbFileNameInvert")).Checked);
         Assert.True(((CheckBox)Ctrl("chbSearchFiles")).Checked);
         Assert.False(((CheckBox)Ctrl("chbSearchDirs")).Checked);
         Assert.True(((CheckBox)Ctrl("chbSearchHiddenSystem")).Checked);
         // The upper size box's unit is reset to MiB.
         Assert.Equal("MiB", Ctrl("cbxFileSizeSup").Text);
      }

      /// <summary>
      /// Mono's DataGridView.Sort never raises SortCompare, so the handler is given the rows to
      /// compare as the grid would.
      /// </summary>
      [Fact]
      public void SortingTheSizeColumnOrdersByBytesWithFoldersFirst()
      {
         Search("", "");
         List<DataGridViewRow> ldgvrRows = Grid().Rows.Cast<DataGridViewRow>().ToList();
         ldgvrRows.Sort((dgvr1, dgvr2) => {
            DataGridViewSortCompareEventArgs scea = new DataGridViewSortCompareEventArgs(Grid().Columns[3], dgvr1.Cells[3].Value, dgvr2.Cells[3].Value, dgvr1.Index, dgvr2.Index);
            ProgramHarness.Call(gfmMain, "dgvResults_SortCompare", Grid(), scea);
            Assert.True(scea.Handled);
            return scea.SortResult;
         });
         // Folders come first, then files by byte count; rows show the name only, hence
         // "alpha.doc".
         Assert.Equal(new[] { "sub", "gamma", "alpha.txt", "alpha beta.log", "alpha.doc" }, ldgvrRows.Select(r => (string)r.Cells[0].Value));
      }

      [Fact]
      public void SizeBoxesRefuseWhatIsNotANumber()
      {
         TextBox txbSize = (TextBox)Ctrl("txbFileSizeInf");
         // An empty box is accepted, and only text that is not a number cancels the check.
         foreach(string sText in new[] { "12", "", "abc" }) {
            txbSize.Text = sText;
            CancelEventArgs ceaCheck = new CancelEventArgs();
            ProgramHarness.Call(gfmMain, "txbFileSize_Validating", txbSize, ceaCheck);
            Assert.Equal(sText == "abc", ceaCheck.Cancel);
         }
      }

      [Fact]
      public void StopEndsARunningSearchAsInterrupted()
      {
         System.Windows.Forms.Timer tmStop = new System.Windows.Forms.Timer();
         tmStop.Interval = 300;
         // The timer ticks on the UI thread while the search runs and clicks Stop after 300 ms.
         tmStop.Tick += delegate { tmStop.Stop(); ((Button)Ctrl("btnStop")).PerformClick(); };
         gfmMain.SetNewSearch();
         // Searching from "/" ensures that the walk is still running when Stop is clicked.
         Ctrl("cbxPath").Text = "/";
         DateTime dtStart = DateTime.Now;
         tmStop.Start();
         ((Button)Ctrl("btnSearch")).PerformClick();
         Assert.Equal("Search interrupted", gfmMain.Text);
         // The stop must end the search well before a full walk would, within 20 s.
         Assert.True(DateTime.Now - dtStart < TimeSpan.FromSeconds(20));
      }

      [Fact]
      public void TheFilesTheMenusOpenAreThere()
      {
         // The text files the help menus open lie beside the executable.
         foreach(string sFile in new[] { "readme.txt", "manual.txt", "license.txt", "changeslog.txt", "translate.txt" }) {
            Assert.True(File.Exists(Program.gLibConfig.GetExecPath() + sFile), sFile);
         }
         // The settings file and the four history lists must all exist on disk.
         foreach(string sFile in new[] { Program.gLibConfig.LocateSettingsFile(lib_Config.gsDefaultConfSettings), Program.gsNamesList, Program.gsExtensionsList, Program.gsDirectoriesList, Program.gsResultSearchesList }) {
            Assert.True(File.Exists(sFile), sFile);
         }
      }
   }
}
