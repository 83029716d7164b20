/*
 * Starts the program through ProgramHarness and checks that the window comes up with translated
 * texts, the menus, the default search path and extension, and the grid headers in place, and that
 * a path given as the program's argument replaces the default path.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace FileSearch.Tests
{
   public class ProgramTests
   {
      [Fact]
      public void StartShowsTheWindowFilledFromTheLanguageAndTheLists()
      {
         FormMain fmMain = ProgramHarness.Start();
         try {
            Assert.Equal("Search", fmMain.Controls["btnSearch"].Text);
            foreach(Control ctrCur in fmMain.Controls) {
               // A control whose label was not found in the language file would show this marker.
               Assert.DoesNotContain("<missingLanguageItem>", ctrCur.Text);
            }
            Assert.Equal("&File", ProgramHarness.Get<MenuStrip>(fmMain, "msMain").Items[0].Text);
            // With no argument, the path box starts at the user's profile folder.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), fmMain.Controls["cbxPath"].Text);
            Assert.Equal("All files (*)", fmMain.Controls["cbxFileExt"].Text);
            Assert.True(fmMain.Controls["btnSearch"].Enabled);
            Assert.Equal("File", ProgramHarness.Get<DataGridView>(fmMain, "dgvResults").Columns[0].HeaderText);
         } finally {
            fmMain.Dispose();
         }
      }

      [Fact]
      public void APathGivenOnTheCommandLineIsTheSearchPath()
      {
         FormMain fmMain = ProgramHarness.Start("/tmp");
         try {
            Assert.Equal("/tmp", fmMain.Controls["cbxPath"].Text);
         } finally {
            fmMain.Dispose();
         }
      }
   }
}
