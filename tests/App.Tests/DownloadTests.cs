using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Loading a .wcf into the controller at address 18 (row 1; compatible with the example's
    /// model through its mask) through Welcome, SelectPort, FoundDevices and LoadingFile. The
    /// example keeps that controller's own name, so the other tests still see "Oven Zone 2".
    /// </summary>
    public class DownloadTests
    {
        /// <summary>
        /// data/Saved/example.wcf under the name of the controller at 18, changed by edit, in a
        /// temporary folder.
        /// </summary>
        static string Example(string name, Func<string, string> edit)
        {
            string dir = Path.GetDirectoryName(typeof(DownloadTests).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "data", "Saved", "example.wcf")))
                dir = Path.GetDirectoryName(dir);
            string text = File.ReadAllText(Path.Combine(dir, "data", "Saved", "example.wcf")).Replace("Oven Zone 1", "Oven Zone 2");
            string folder = Path.Combine(Path.GetTempPath(), "ezc-download-tests");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, edit(text));
            return path;
        }

        /// <summary>
        /// From Welcome to LoadingFile with the given file picked in the page's own open dialog;
        /// waits until the page offers Next and returns the alerts.
        /// </summary>
        static string Load(string file)
        {
            StartUpWindow w = Program.Wizard;
            w.GoToPage("Welcome");
            ((RadioButton)w.Controls.Find("loadFileRadioButton", true)[0]).Checked = true;
            w.nextButton.PerformClick();
            w.nextButton.PerformClick();
            return Pick(file);
        }

        /// <summary>
        /// From FoundDevices: picks the controller at 18 and the file; returns the alerts.
        /// </summary>
        static string Pick(string file)
        {
            StartUpWindow w = Program.Wizard;
            Assert.True(Program.Pump(() => !FoundDevices.isSniffing && FoundDevices.devicesListView.Items.Count == 2 && w.nextButton.Enabled, 60));
            FoundDevices.devicesListView.Items[1].Selected = true;

            Assert.Equal("", string.Join("|", Program.Answer(w.nextButton.PerformClick, file)));
            Control page = WizardForm.m_pages.Cast<Control>().First(p => p.Visible);
            Assert.Equal("LoadingFile", page.Name);
            // Save is the page's last control that the load enables.
            Assert.True(Program.Pump(() => w.nextButton.Enabled && page.Controls.Find("saveAlertsButton", true)[0].Enabled, 60));
            return page.Controls.Find("alertsTextbox", true)[0].Text;
        }

        /// <summary>
        /// The controller's values of one class instance, read back with the program's read-class
        /// request, as member id → value text.
        /// </summary>
        static Dictionary<byte, string> Read(int cls, int inst)
        {
            WatbusAPI.writeClassRecievedResponses.Clear();
            WatbusAPI.checkingDownload = true;
            WatbusRequestAPI.WatBusReadClassReq(18, cls, inst, false);
            WatbusAPI.WaitForResponse();
            WatbusAPI.checkingDownload = false;
            return WatbusAPI.writeClassRecievedResponses.ToArray().ToDictionary(p => p.getMemberID(), p => p.getValueString());
        }

        [Fact]
        public void LoadWritesTheFileAndReportsSuccess()
        {
            string file = Example("load.wcf", t => t);
            string alerts = Load(file);
            Assert.Contains("All parameters were successfully downloaded.", alerts);

            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlNode e in doc.SelectNodes("//Element[access='1']"))
            {
                string Field(string n) => e.SelectSingleNode(n).InnerText;
                string read = Read(int.Parse(Field("class-id")), int.Parse(Field("instance-id")))[byte.Parse(Field("member-id"))];
                Assert.Equal(double.TryParse(Field("current-value"), out double d) ? d.ToString() : Field("current-value"), read);
            }
        }

        [Fact]
        public void FileForAnotherModelIsRefusedAndNothingIsWritten()
        {
            string alerts = Load(Example("other-model.wcf", t => t.Replace(">TC20-A1B2-0000</model-number>", ">TC30-A1B2-0000</model-number>").Replace(">180<", ">333<")));
            Assert.Contains("This file is not compatible with the selected device: Oven Zone 2.", alerts);
            Assert.NotEqual("333", Read(8, 1)[1]);
        }

        [Fact]
        public void RejectedMembersAreListedInTheReport()
        {
            // Heat Power Limit 150 is out of the controller's 0..100; it has no member 8/9.
            string alerts = Load(Example("rejected.wcf", t =>
            {
                string limit = Regex.Match(t, "<Element><class-id>8</class-id><member-id>2</member-id>.*?</Element>").Value;
                return t.Replace(limit, limit.Replace(">80<", ">150<") + limit.Replace("<member-id>2<", "<member-id>9<"));
            }));
            Assert.Contains("These Parameters were rejected during download:", alerts);
            Assert.Contains("(8-2-1): Heat Power Limit Values don't match (Sent: 150, Recieved: ", alerts);
            Assert.Contains("(8-9-1): Heat Power Limit Device does not have a matching parameter.", alerts);
            Assert.DoesNotContain("successfully", alerts);

            // With the report scrolled down, FinishDownload's "Load another file" loads the next
            // file, whose report and buttons the page sets on its own thread.
            RichTextBox box = (RichTextBox)WizardForm.m_pages.Cast<Control>().First(p => p.Name == "LoadingFile").Controls.Find("alertsTextbox", true)[0];
            box.SelectionStart = box.TextLength;
            box.ScrollToCaret();
            Program.Pump(() => false, 1);   // the box is drawn scrolled
            StartUpWindow w = Program.Wizard;
            Button finish = (Button)w.Controls.Find("finishButton", true)[0];
            w.nextButton.PerformClick();
            ((RadioButton)w.Controls.Find("loadAnotherFileRadioButton", true)[0]).Checked = true;
            finish.PerformClick();
            bool offThread = false;
            EventHandler check = (c, e) => offThread |= ((Control)c).InvokeRequired;
            box.TextChanged += check;
            finish.EnabledChanged += check;
            try
            {
                Assert.Contains("All parameters were successfully downloaded.", Pick(Example("load.wcf", t => t)));
            }
            finally
            {
                box.TextChanged -= check;
                finish.EnabledChanged -= check;
            }
            Assert.True(finish.Enabled);
            Assert.False(offThread);
        }
    }
}
