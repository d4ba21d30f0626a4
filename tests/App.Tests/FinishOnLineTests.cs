/*
 * Drives the online wizard to its FinishOnLine page, saves a connected controller's values to a
 * file, and reads that file back through FileAPI and PrintConfiguration. The second test pages a
 * saved file through PrintPage onto small bitmaps until everything has been laid out.
 * ConnectFirstController must run before the page is chosen, so that there is a controller to
 * read.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Saving a connected controller's configuration to a .wcf file, and printing a saved file.
    /// </summary>
    public class FinishOnLineTests
    {
        [Fact]
        public void SaveAndStartOverWritesTheControllersValuesToTheFile()
        {
            StartUpWindow wizard = ScanTests.ConnectFirstController();
            wizard.GoToPage("FinishOnLine");
            ((RadioButton)wizard.Controls.Find("saveStartRadioButton", true)[0]).Checked = true;
            // The name has no extension; the save adds .wcf, which the reads below append.
            string file = Path.Combine(FileAPI.userSavedConfigFiles.Replace('\\', '/'), "saved online");
            Button finish = (Button)wizard.Controls.Find("finishButton", true)[0];
            // An empty join means the save produced no message text to answer.
            Assert.Equal("", string.Join("|", Program.Answer(finish.PerformClick, file)));
            Assert.Equal("Welcome", Program.CurrentPage());

            ArrayList models = new ArrayList();
            Assert.True(FileAPI.GetModelNumbers(file + ".wcf", ref models));
            Assert.Equal("TC20-A1B2-0000", models[0]);
            string text = new PrintConfiguration(file + ".wcf").Text;
            Assert.Contains("Display Units\tFahrenheit", text);
            Assert.Contains("Set Point\t75", text);
            Assert.Contains("Analog Input 2", text);
        }

        [Fact]
        public void PrintingLaysOutEveryParameterOfASavedFile()
        {
            Program.Start();
            string file = Path.Combine(FileAPI.appStartupPath, "../../../../../data/Saved/example.wcf");
            PrintConfiguration job = new PrintConfiguration(file);
            Assert.Contains("Set Point\t180", job.Text);
            Assert.Contains("Sensor Type\tRTD", job.Text);
            Assert.Contains("Device Name\tOven Zone 1", job.Text);
            job.BeginPrint(null, null);
            int pages = 0;
            PrintPageEventArgs page;
            do
            {
                // Each page is 850 by 300 with a 750 by 200 margin box, so the text cannot fit on
                // one page; the loop stops after ten pages at most.
                Bitmap paper = new Bitmap(850, 300);
                page = new PrintPageEventArgs(Graphics.FromImage(paper), new Rectangle(50, 50, 750, 200), new Rectangle(0, 0, 850, 300), null);
                job.PrintPage(null, page);
                pages++;
            }
            while (page.HasMorePages && pages < 10);
            Assert.True(pages > 1);
            // PrintedTo reaching the text's length shows that every character was laid out across
            // the pages.
            Assert.Equal(job.Text.Length, job.PrintedTo);
        }
    }
}
