/*
 * Runs searches through the window on a folder tree that WindowTest builds. Search takes the name,
 * the extension entry, an optional step that sets other controls, and the answer to any question
 * box, and returns the found paths, relative to the root and joined by "|". The expected lists
 * show the tree: "alpha beta.log" of 2000 bytes, "alpha.txt", "gamma", folder "sub" with
 * "alpha.doc", and the hidden ".dot" and ".hid".
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Xunit;

namespace FileSearch.Tests
{
   /// <summary>
   /// Searches a tree made for the test through the window, as a user does.
   /// </summary>
   public class SearchTests : WindowTest
   {
      [Fact]
      public void SearchFindsTheNamesInTheTreeAndCountsThemInTheTitle()
      {
         // A link back to an ancestor is not walked into.
         System.Diagnostics.Process.Start("ln", "-s .. " + Path.Combine(gsRoot, "sub", "loop")).WaitForExit();
         // Had the loop been followed, the alpha names under sub would repeat and the title count
         // would exceed 3.
         Assert.Equal("alpha beta.log|alpha.txt|sub/alpha.doc", Search("alpha", "All files (*)"));
         Assert.StartsWith("Search done: 3 elements found in ", gfmMain.Text);
      }

      [Fact]
      public void NameMatchesAllWordsOfOneNameOrARegexOrAWildcard()
      {
         // Words of one name may come in any order, but every one must appear, so "alpha.txt" is
         // left out.
         Assert.Equal("alpha beta.log", Search("beta alpha", ""));
         // ";" separates alternatives, and a name passes by matching any one of them.
         Assert.Equal("alpha beta.log|gamma", Search("gamma;beta", ""));
         // Cancel at the question leaves the results as they were.
         Assert.Equal("alpha beta.log|gamma", Search("a*.doc", "", null, "Cancel"));
         // The pattern is tried on the lowered name, so "alpha beta.log" fails on "$" after its
         // last "g".
         Assert.Equal("alpha.txt", Search("^al.*t$", "", () => ((RadioButton)Ctrl("grbSearchMode").Controls["rdbSmRegExp"]).Checked = true));
         // A wildcard becomes a regex after the question, and the extension box goes back to "*".
         Assert.Equal("sub/alpha.doc", Search("a*.DOC", "Documents (txt;doc)", null, "OK"));
         // Exactly one box was shown, the regex notice, and the extension choice raised no other.
         Assert.Equal(new[] { "The name will be searched as a regular expression." }, ProgramHarness.glsBoxTexts);
         // Inverting the name also brings back the folder "sub", since folders go through the same
         // name test.
         Assert.Equal("gamma|sub", Search("alpha", "", () => ((CheckBox)Ctrl("chbFileNameInvert")).Checked = true));
      }

      [Fact]
      public void ExtensionEntriesFilterByExtensionDotAndNone()
      {
         // An extension entry only makes sense for files, so after the question folders are
         // switched off.
         Assert.Equal("alpha.txt|sub/alpha.doc", Search("", "Documents (txt;doc)", null, "OK"));
         Assert.Contains("folders will be left out", ProgramHarness.glsBoxTexts[0]);
         Assert.False(((CheckBox)Ctrl("chbSearchDirs")).Checked);
         // ".dot" is hidden, so the hidden box must be on for the dot entry to find it.
         Assert.Equal(".dot", Search("", "Dot files (.)", () => ((CheckBox)Ctrl("chbSearchHiddenSystem")).Checked = true, "OK"));
         // Only "gamma" has no dot in its name.
         Assert.Equal("gamma", Search("", "No extension ()", null, "OK"));
         // A wildcard typed as the extension matches one character for "?".
         Assert.Equal("alpha.txt", Search("", "t?t", null, "OK"));
         Assert.Equal("alpha beta.log|gamma", Search("", "Documents (txt;doc)", () => ((CheckBox)Ctrl("chbFileExtInvert")).Checked = true, "OK"));
      }

      [Fact]
      public void SizeBoundsCountInTheChosenUnitAndSkipFolders()
      {
         Action aMinOneKiB = () => { Ctrl("txbFileSizeInf").Text = "1"; ((ComboBox)Ctrl("cbxFileSizeInf")).SelectedIndex = 1; };
         // "sub" passes because folders skip the size bounds; the two files over 1 KiB pass too.
         Assert.Equal("alpha beta.log|sub|sub/alpha.doc", Search("", "", aMinOneKiB));
         // The upper bound of 2000 in the first unit keeps the 2000-byte file, the bound being
         // inclusive, and drops "sub/alpha.doc".
         Assert.Equal("alpha beta.log|sub", Search("", "", () => { aMinOneKiB(); Ctrl("txbFileSizeSup").Text = "2000"; ((ComboBox)Ctrl("cbxFileSizeSup")).SelectedIndex = 0; }));
         // Inverting leaves the small files, and the folder stays, because it is never
         // size-tested.
         Assert.Equal("alpha.txt|gamma|sub", Search("", "", () => { aMinOneKiB(); ((CheckBox)Ctrl("chbFileSizeInvert")).Checked = true; }));
         // A size that does not parse sets no bound.
         Assert.Equal("alpha beta.log|alpha.txt|gamma|sub|sub/alpha.doc", Search("", "", () => Ctrl("txbFileSizeInf").Text = "x"));
      }

      [Fact]
      public void DateBoundsCompareWholeDaysOfTheChosenDate()
      {
         // The value is set before the box is checked, so the bound is in place when it takes
         // effect.
         Action<string, DateTime> aSetDate = (sBox, dtDay) => {
            ((DateTimePicker)Ctrl("dtpFileDate" + sBox)).Value = dtDay;
            ((CheckBox)Ctrl("chbFileDate" + sBox)).Checked = true;
         };
         // "Inf" is the latest day allowed, and only "alpha.txt" is dated on or before it.
         Assert.Equal("alpha.txt", Search("alpha", "", () => aSetDate("Inf", new DateTime(2000, 1, 1))));
         // "Sup" is the earliest day allowed; today passes for files written today, whatever their
         // hour.
         Assert.Equal("alpha beta.log|sub/alpha.doc", Search("alpha", "", () => aSetDate("Sup", DateTime.Today)));
         // Inverting a 1999-to-2000 window keeps what lies outside it.
         Assert.Equal("alpha beta.log|sub/alpha.doc", Search("alpha", "", () => { aSetDate("Sup", new DateTime(1999, 1, 1)); aSetDate("Inf", new DateTime(2000, 1, 1)); ((CheckBox)Ctrl("chbFileDateInvert")).Checked = true; }));
      }

      [Fact]
      public void FilesFoldersAndHiddenEntriesFollowTheirBoxes()
      {
         Assert.Equal("alpha beta.log|alpha.txt|gamma|sub/alpha.doc", Search("", "", () => ((CheckBox)Ctrl("chbSearchDirs")).Checked = false));
         Assert.Equal("sub", Search("", "", () => ((CheckBox)Ctrl("chbSearchFiles")).Checked = false));
         // With hidden entries on, the hidden folder ".hid" and what it holds are found too.
         Assert.Equal(".dot|.hid|.hid/alpha.txt|alpha beta.log|alpha.txt|gamma|sub|sub/alpha.doc", Search("", "", () => ((CheckBox)Ctrl("chbSearchHiddenSystem")).Checked = true));
      }

      [Fact]
      public void RowsHoldTheColumnsInTheirTypes()
      {
         Search("alpha beta", "");
         DataGridViewCellCollection dgvcRow = Grid().Rows[0].Cells;
         Assert.Equal("log File", dgvcRow[2].Value);
         // 2000 bytes is 2000 / 1024 ≈ 1.953 KiB, shown to two decimals.
         Assert.Equal("1.95 KiB", dgvcRow[3].Value);
         Assert.Equal(2000L, dgvcRow[4].Value);
         Assert.IsType<DateTime>(dgvcRow[5].Value);
         Assert.IsType<DateTime>(dgvcRow[6].Value);
         Assert.Equal(lib_ActiveDirectory.gsUnknownOwner, dgvcRow[7].Value);
         // One dash per attribute position; none of them is set on this file.
         Assert.Equal("-----------", dgvcRow[10].Value);

         Search("sub", "");
         dgvcRow = Grid().Rows[0].Cells;
         // A folder row leaves both size cells empty rather than 0.
         Assert.Null(dgvcRow[3].Value);
         Assert.Null(dgvcRow[4].Value);
         Search("dot", "", () => ((CheckBox)Ctrl("chbSearchHiddenSystem")).Checked = true);
         // Only the hidden flag is set, in the second position.
         Assert.Equal("-H---------", Grid().Rows[0].Cells[10].Value);
      }
   }
}
