/*
 * Each test works on a new Gy_KjrlbListEdit that Driver.Start opens over a fresh copy of the data
 * file. The test disposes the form afterwards. Tests act only through Driver: they type into
 * cells, move the current row, click toolbar buttons by tag, and raise key and double-click
 * handlers. Driver.Run answers the modal windows a job opens and returns the message-box texts.
 * Each result is checked both in the grid and in the file that Driver.Saved reads back.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Gy.Tests
{
    /// <summary>
    /// The jobs of Gy_KjrlbListEdit, each as a user does it.
    /// </summary>
    public class ListEditTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own server and data
        /// copy. The collection setting in Driver makes the tests run one at a time.
        /// </summary>
        public ListEditTests()
        {
            Form = Driver.Start();
            Grid = Driver.Grid(Form);
        }

        private Gy_KjrlbListEdit Form { get; set; }

        private GridInput Grid { get; set; }

        /// <summary>
        /// xUnit calls this after each test.
        /// </summary>
        public void Dispose()
        {
            Form.Dispose();
        }

        /// <summary>
        /// Setting SelectedValue is what makes the form reload the grid for the new company or
        /// type. The test of company 02 depends on that.
        /// </summary>
        private string Choose(string sChooser, string sValue)
        {
            InputComboBox comboBox = (InputComboBox)CommonFunction.FindControl(Form, sChooser);
            comboBox.SelectedValue = sValue;
            return comboBox.Value;
        }

        /// <summary>
        /// Reads the file again on each call, so it shows what the server has written by then.
        /// </summary>
        private string[] SavedIDs()
        {
            return Driver.Saved().Select(r => r["KjrlbID"].ToString()).ToArray();
        }

        [Fact]
        public void StartListsTheFirstSelectionWithClosedPeriodsLocked()
        {
            // Row numbers here count the fixed header rows, as Driver.Type subtracts Rows.Fixed.
            // Rows up to 3 are closed periods and refuse editing; row 4 onwards accepts it.
            Assert.Equal("01", ((InputComboBox)CommonFunction.FindControl(Form, "CompanyID")).Value);
            Assert.Equal("01", ((InputComboBox)CommonFunction.FindControl(Form, "KjrlType")).Value);
            Assert.Equal(12, Grid.AvailabilityDataRows);
            Assert.Equal("2026-03-01", Grid[3, "UStartDate"]);
            Assert.False(Grid.Rows[3].AllowEditing);
            Assert.True(Grid.Rows[4].AllowEditing);
            // This indexes the DataGridView directly, skipping the fixed offset, to reach the
            // first data row, which is closed.
            Grid.CurrentCell = ((DataGridView)Grid).Rows[0].Cells["Period"];
            Assert.False(Grid.BeginEdit(true));
        }

        [Fact]
        public void ChoosingAnotherCompanyReloadsTheGrid()
        {
            // The copied file holds no periods for company 02.
            Choose("CompanyID", "02");
            Assert.Equal(0, Grid.AvailabilityDataRows);
            Choose("CompanyID", "01");
            Assert.Equal(12, Grid.AvailabilityDataRows);
        }

        [Fact]
        public void ARowTypedIntoTheBlankRowIsInsertedThenUpdated()
        {
            // With 12 data rows, row 13 is the blank row. Moving to row 1 leaves it, which inserts
            // it, and the server gives it ID 13. A new blank row 14 then appears.
            Driver.Type(Grid, 13, "Year", "2027");
            Driver.Type(Grid, 13, "Period", "1");
            Driver.Type(Grid, 13, "UStartDate", "2027-01-01");
            Driver.Type(Grid, 13, "UEndDate", "2027-01-31");
            Grid.Row = 1;
            Assert.Equal("13", Grid[13, "KjrlbID"]);
            Assert.Null(Grid[14, "Period"]);
            // A second change to the same row, on leaving it, must update it and not insert it
            // again, so the file still holds 13 periods.
            Driver.Type(Grid, 13, "UEndDate", "2027-01-30");
            Grid.Row = 1;
            Assert.Equal(13, Driver.Saved().Length);
            Assert.Equal("2027-01-30", Driver.Saved().Single(r => r["KjrlbID"].ToString() == "13")["UEndDate"]);
        }

        [Fact]
        public void AnEditedRowIsUpdatedAndARefusalKeepsTheCursorOnUStartDate()
        {
            Driver.Type(Grid, 5, "UStartDate", "2026-04-15");
            // The refused date gives one message and puts the cursor back on row 5, UStartDate.
            // DoEvents lets queued work run before the check.
            Assert.Single(Driver.Run(() => Grid.Row = 8));
            Application.DoEvents();
            Assert.Equal(5, Grid.Row);
            Assert.Equal(Grid.Cols["UStartDate"].Index, Grid.Col);
            // The refusal repeats for as long as the value stays.
            Assert.Single(Driver.Run(() => Grid.Row = 8));
            Driver.Type(Grid, 5, "UStartDate", "2026-05-02");
            Assert.Empty(Driver.Run(() => Grid.Row = 8));
            Assert.Equal("2026-05-02", Driver.Saved().Single(r => r["KjrlbID"].ToString() == "5")["UStartDate"]);
        }

        [Fact]
        public void PeriodOver12AndADoubleClickOnAClosedPeriodWarn()
        {
            // The warning for 13 leaves the typed text in the cell.
            Assert.Single(Driver.Run(() => Driver.Type(Grid, 6, "Period", "13")));
            Assert.Equal("13", Grid[6, "Period"]);
            Assert.Empty(Driver.Run(() => Driver.Type(Grid, 6, "Period", "12")));
            Grid.Row = 4;
            // Raise calls the protected handler by reflection. Row 4 is open and stays silent; row
            // 2 is closed and warns.
            Assert.Empty(Driver.Run(() => Driver.Raise(Grid, "OnDoubleClick", EventArgs.Empty)));
            Grid.Row = 2;
            Assert.Single(Driver.Run(() => Driver.Raise(Grid, "OnDoubleClick", EventArgs.Empty)));
        }

        [Fact]
        public void DeleteRemovesOpenPeriodsRefusesClosedOnesAndDropsUnsavedRows()
        {
            Grid.Row = 4;
            // Deleting row 4 shifts ID 5 into row 4, and the Delete key then removes it. This
            // leaves ID 6 there.
            Driver.Click(Form, "DelButton");
            Grid.Row = 4;
            Driver.Raise(Form, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal("6", Grid[4, "KjrlbID"]);
            Assert.DoesNotContain("4", SavedIDs());
            Assert.DoesNotContain("5", SavedIDs());
            Grid.Row = 1;
            Assert.Single(Driver.Run(() => Driver.Click(Form, "DelButton")));
            Assert.Equal(10, SavedIDs().Length);
            // Row 11 is the blank row after 10 data rows. The typed period makes an unsaved row,
            // which delete drops from the grid alone: 12 rows are the 10 data rows, the header and
            // the blank row.
            Driver.Type(Grid, 11, "Period", "7");
            Driver.Click(Form, "DelButton");
            Assert.Equal(10, Grid.AvailabilityDataRows);
            Assert.Equal(12, Grid.Rows.Count);
            Choose("CompanyID", "02");
            // With company 02 the grid is empty, so neither delete changes the file.
            Driver.Click(Form, "DelButton");
            Driver.Raise(Form, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(10, SavedIDs().Length);
        }

        /// <summary>
        /// Makes the answer for the year dialog: it fills in Year and presses OK.
        /// </summary>
        private static Action<Form> Generate(string sYear)
        {
            return dialog =>
            {
                CommonFunction.FindControl(dialog, "Year").Text = sYear;
                ((FrmQueryConditionInput)dialog).OkButton.PerformClick();
            };
        }

        [Fact]
        public void GenerateAYearAsksBeforeOverwritingAndRefusesABadYear()
        {
            // The empty year is refused with the one message, which is answered OK. The dialog
            // then opens again and gets 2027, giving 12 more rows; row 14 is February 2027.
            Assert.Single(Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate(""), DialogResult.OK, Generate("2027")));
            Assert.Equal(24, Grid.AvailabilityDataRows);
            Assert.Equal("2027-02-28", Grid[14, "UEndDate"]);
            Driver.Type(Grid, 13, "UEndDate", "2027-01-30");
            Grid.Row = 1;
            // An existing year brings a question. No keeps the edited end date; Yes rewrites the
            // months in place, so there are still 24 IDs.
            Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2027"), DialogResult.No);
            Assert.Equal("2027-01-30", Driver.Saved().Single(r => r["KjrlbID"].ToString() == "13")["UEndDate"]);
            Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2027"), DialogResult.Yes);
            Assert.Equal("2027-01-31", Grid[13, "UEndDate"]);
            Assert.Equal(24, SavedIDs().Length);
            // For 2026 the question is followed by a second message, and nothing is saved.
            Assert.Equal(2, Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2026"), DialogResult.Yes).Count);
            Assert.Equal(24, SavedIDs().Length);
        }

        /// <summary>
        /// The lines of print on a page: runs of pixel rows with ink, between blank ones.
        /// </summary>
        private static int PrintedLines(Image page)
        {
            Bitmap bitmap = new Bitmap(page);
            int iLines = 0;
            bool bInk = false;
            for (int y = 0; y < bitmap.Height; y++)
            {
                // A pixel darker than half brightness counts as ink.
                bool bRowInk = Enumerable.Range(0, bitmap.Width).Any(x => bitmap.GetPixel(x, y).GetBrightness() < 0.5);
                // Only a blank-to-ink change starts a line. For pixel rows blank, ink, ink, blank,
                // ink the count is 2.
                if (bRowInk && !bInk)
                    iLines++;
                bInk = bRowInk;
            }
            return iLines;
        }

        [Fact]
        public void ThePreviewPrintsTheHeaderAndEveryRowOnEachPage()
        {
            // Four more years give 12 + 48 = 60 rows.
            Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2027"));
            Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2028"));
            Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2029"));
            Driver.Run(() => Driver.Click(Form, "CreateButton"), Generate("2030"));
            PrintDocument document = null;
            // The answer keeps the preview's document. On the next tick the queue is empty, so the
            // preview is closed.
            Driver.Run(() => Driver.Click(Form, "PrintViewButton"), (Action<Form>)(dialog => document = ((PrintPreviewDialog)dialog).Document));
            // Printing to a PreviewPrintController turns each page into an image.
            PreviewPrintController controller = new PreviewPrintController();
            document.PrintController = controller;
            document.Print();
            PreviewPageInfo[] pages = controller.GetPreviewPageInfo();
            Assert.Equal(2, pages.Length);
            // 60 rows plus a header line on each of the 2 pages.
            Assert.Equal(60 + 2, pages.Sum(p => PrintedLines(p.Image)));
        }

        [Fact]
        public void F1OpensTheFormsHelpPage()
        {
            string sOpened = Path.GetTempFileName();
            string sViewer = Path.GetTempFileName();
            // The viewer script writes the page it is given into sOpened. MONO_HELP_VIEWER tells
            // the form to run it.
            File.WriteAllText(sViewer, "#!/bin/sh\necho \"$1\" > " + sOpened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + sViewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", sViewer);
            Driver.Raise(Form, "OnKeyDown", new KeyEventArgs(Keys.F1));
            // Waits at most 50 × 100 ms for the script to write.
            for (int i = 0; i < 50 && new FileInfo(sOpened).Length == 0; i++)
                Thread.Sleep(100);
            string sPage = File.ReadAllText(sOpened).Trim();
            Assert.EndsWith("Gy_KjrlbListEdit.html", sPage);
            Assert.Contains("会计期间", File.ReadAllText(sPage.Replace("file://", "")));
        }

        [Fact]
        public void ExitClosesTheForm()
        {
            Driver.Click(Form, "ExitButton");
            Assert.True(Form.IsDisposed);
        }
    }
}
