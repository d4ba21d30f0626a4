/*
 * Drives the offline branch of the wizard. SelectDeviceType opens a saved .wcf file or starts from
 * the template for a typed model number, EditSettingsOffLine shows the parameters as a tree and a
 * panel of rows, and FinishOffLine saves them. The helpers reach page controls through
 * WizardForm.m_pages by page name and control name, so they work whichever page is shown. Root
 * waits until the page has finished reading the file before a test touches the tree. Files made
 * for the tests go to a temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Offline: opening a saved file or a template, editing it without a controller, copying
    /// settings, saving and reopening.
    /// </summary>
    public class OfflineTests
    {
        static string Folder
        {
            // Creating the folder on every read makes sure it exists before any test writes into
            // it; CreateDirectory does nothing when it is already there.
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ezc-offline")).FullName; }
        }

        static string Example
        {
            get { return Path.GetFullPath(Path.Combine(FileAPI.appStartupPath, "../../../../../data/Saved/example.wcf")); }
        }

        static T Find<T>(string page, string name) where T : Control
        {
            // Searches the named page's controls recursively and takes the first match; this
            // throws if the page or the control is absent.
            return (T)WizardForm.m_pages.Cast<Control>().Single(p => p.Name == page).Controls.Find(name, true)[0];
        }

        static Control Row(string name)
        {
            // The string indexer gives null when no row has that name, which Root relies on while
            // it waits.
            return Find<Panel>("EditSettingsOffLine", "parametersPanel").Controls[name];
        }

        static TreeView Tree
        {
            get { return Find<TreeView>("EditSettingsOffLine", "parameterMenuTreeView"); }
        }

        static string Header
        {
            get { return Find<Label>("EditSettingsOffLine", "modelNumberLabel").Text; }
        }

        /// <summary>
        /// Welcome, offline, Next: the SelectDeviceType page with one of its two choices.
        /// </summary>
        static StartUpWindow SelectDeviceType(string choice)
        {
            StartUpWindow wizard = Program.Wizard;
            wizard.GoToPage("Welcome");
            Find<RadioButton>("Welcome", "offlineRadioButton").Checked = true;
            wizard.nextButton.PerformClick();
            Assert.Equal("SelectDeviceType", Program.CurrentPage());
            Find<RadioButton>("SelectDeviceType", choice).Checked = true;
            return wizard;
        }

        /// <summary>
        /// The editor's tree once the page has read the file and shown the device rows.
        /// </summary>
        static TreeNode Root()
        {
            Assert.Equal("EditSettingsOffLine", Program.CurrentPage());
            // A device name row together with an enabled tree means the file has been read; Pump
            // must see both before the test goes on.
            Assert.True(Program.Pump(() => Row("deviceName#Txt|1") != null && Tree.Enabled));
            return Tree.Nodes[0];
        }

        static TreeNode Open(string file)
        {
            StartUpWindow wizard = SelectDeviceType("openEditRadioButton");
            Assert.Empty(Program.Answer(wizard.nextButton.PerformClick, file));
            return Root();
        }

        /// <summary>
        /// Leaves the text box as the user does: its Validated handler takes the text.
        /// </summary>
        static void Validate(Control box, string text)
        {
            box.Text = text;
            // OnValidated is protected, so reflection raises the Validated event directly, without
            // moving the focus.
            typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        static Action<CopySettings> CopyTo(int target)
        {
            // The action leaves exactly one To item selected, so each copy attempt names a single
            // target.
            return copySettings =>
            {
                copySettings.copyToListBox.ClearSelected();
                copySettings.copyToListBox.SetSelected(target, true);
            };
        }

        [Fact]
        public void OpenShowsASavedFileForItsModelNumberAndRefusesAFileWithout()
        {
            string noModel = Path.Combine(Folder, "no model.wcf");
            // Removing only the model-number element is enough for the file to be reported as
            // corrupt.
            File.WriteAllText(noModel, File.ReadAllText(Example).Replace("<model-number>TC20-A1B2-0000</model-number>", ""));
            StartUpWindow wizard = SelectDeviceType("openEditRadioButton");
            Assert.Equal(new[] { "The file no model.wcf is corrupt and cannot be used. Choose or create another file." },
                Program.Answer(wizard.nextButton.PerformClick, noModel));
            Assert.Equal("SelectDeviceType", Program.CurrentPage());

            Assert.Empty(Program.Answer(wizard.nextButton.PerformClick, Example));
            TreeNode root = Root();
            // The header joins the file name and the model number read from it.
            Assert.Equal("example.wcf for TC20-A1B2-0000", Header);
            Assert.Equal("Oven Zone 1", root.Text);
            Assert.Equal(new[] { "Setup", "Operations" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Global", "Analog Input" }, root.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Analog Input 1", "Analog Input 2" }, root.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The device rows belong to the window's thread, so they are drawn.
            Assert.Equal("Oven Zone 1", Row("deviceName#Txt|1").Text);
            Assert.False(Row("deviceName#Txt|1").InvokeRequired);
            Assert.Equal("Celsius", Row("temperature#Cmb|2").Text);

            // A member shown as an ID list (representation 10) gets a drop-down of its enumeration.
            string idList = Path.Combine(Folder, "id list.wcf");
            // In a copy of the example, only member 1101's representation is changed, from 7 to
            // 10.
            File.WriteAllText(idList, File.ReadAllText(Example).Replace("<member-name>1101</member-name><member-representation>7<", "<member-name>1101</member-name><member-representation>10<"));
            // Setup, Analog Input, then its first instance.
            Tree.SelectedNode = Open(idList).Nodes[0].Nodes[1].Nodes[0];
            ComboBox sensor = (ComboBox)Row("Sensor Type#Cmb|1");
            Assert.Equal(3, sensor.Items.Count);
            Assert.Equal("Thermocouple", sensor.Text);
        }

        [Fact]
        public void NewFileStartsFromTheTemplateMatchingTheModelNumber()
        {
            StartUpWindow wizard = SelectDeviceType("newFileRadioButton");
            TextBox model = Find<TextBox>("SelectDeviceType", "modelNumberTextBox");
            // An empty model number and an unknown one get the same refusal, and both leave the
            // wizard on SelectDeviceType.
            foreach (string unknown in new[] { "", "AB12-CD34-EF56" })
            {
                model.Text = unknown;
                Assert.Equal(new[] { "No Matching Template:\r\n\r\nThe model number you have entered is not supported. Check the model number and reenter it or contact your vendor." },
                    Program.Answer(wizard.nextButton.PerformClick));
                Assert.Equal("SelectDeviceType", Program.CurrentPage());
            }
            model.Text = "TC20-A1B2-0000";
            Assert.Empty(Program.Answer(wizard.nextButton.PerformClick));
            TreeNode root = Root();
            Assert.Equal("configuration1.wcf for TC20-A1B2-0000", Header);
            Assert.Equal("New Controller", root.Text);
            // fileToBeUsed holds the template the new file was built from.
            Assert.Equal("default.wtf", Path.GetFileName(BelmeLia.GalmeLio.EZZONECONFIGURATOR.SelectDeviceType.fileToBeUsed));
        }

        [Fact]
        public void EditsInRangeAreKeptAndCopySettingsCopiesOneInstanceToAnother()
        {
            TreeNode input = Open(Example).Nodes[0].Nodes[1];
            Tree.SelectedNode = input.Nodes[0];
            // 10 is in range, so it is taken and the header gains {Modified}.
            Validate(Row("Filter Time#Txt|3"), "10");
            Assert.Equal("example.wcf{Modified} for TC20-A1B2-0000", Header);
            // 70000 is above 65535, so the value is refused with the range message and the row
            // goes back to 10.
            Assert.Equal(new[] { "Enter a value between 0 and 65535 ." }, Program.Answer(() => Validate(Row("Filter Time#Txt|3"), "70000")));
            Assert.Equal("10", Row("Filter Time#Txt|3").Text);
            ComboBox sensor = (ComboBox)Row("Sensor Type#Cmb|1");
            sensor.SelectedItem = sensor.Items.Cast<EditSettingsOffLine.enumItems>().Single(i => i.Text == "Off");
            // Escape puts back the value last taken.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sensor, new object[] { new KeyEventArgs(Keys.Escape) });
            // The selection change was taken when it was made, so Escape keeps Off rather than the
            // file's earlier value.
            Assert.Equal("Off", sensor.Text);

            Button copy = Find<Button>("EditSettingsOffLine", "copySettingsButton");
            // The first answer selects To item 0, the item being copied, and is refused; the
            // second selects item 1 and succeeds.
            Assert.Equal(new[] { "An item cannot be copied over itself. Select one item in the From list and one or more other items in the To list.", "Copy successful." },
                Program.Answer(copy.PerformClick, null, CopyTo(0), CopyTo(1)));
            Assert.Equal("Off", Row("Sensor Type#Cmb|1").Text);
            // The progress bar's thread ends with the copy.
            EditSettingsOffLine page = WizardForm.m_pages.OfType<EditSettingsOffLine>().Single();
            // Pump must see the thread end within its limit of 5.
            Assert.True(Program.Pump(() => !page.updateCopyingProgressBarThread.IsAlive, 5));
            Control oldRow = Row("Filter Time#Txt|3");
            Tree.SelectedNode = input.Nodes[1];
            // Selecting another node rebuilds the panel and disposes the previous rows; the new
            // rows for Analog Input 2 carry the copied Off and 10.
            Assert.True(oldRow.IsDisposed);
            Assert.Equal("Off", Row("Sensor Type#Cmb|1").Text);
            Assert.Equal("10", Row("Filter Time#Txt|3").Text);
        }

        [Fact]
        public void SaveWritesTheEditsToAWcfFileThatReopensWithThem()
        {
            StartUpWindow wizard = SelectDeviceType("newFileRadioButton");
            Find<TextBox>("SelectDeviceType", "modelNumberTextBox").Text = "TC20-A1B2-0000";
            Assert.Empty(Program.Answer(wizard.nextButton.PerformClick));
            // Operations, its first group, and that group's first node hold the Set Point row.
            Tree.SelectedNode = Root().Nodes[1].Nodes[0].Nodes[0];
            Validate(Row("Set Point#Txt|1"), "250");
            Button finish = (Button)wizard.Controls.Find("finishButton", true)[0];
            // Finish from the editor only moves on to FinishOffLine; the save happens on the next
            // click.
            finish.PerformClick();
            Assert.Equal("FinishOffLine", Program.CurrentPage());
            Find<RadioButton>("FinishOffLine", "saveStartRadioButton").Checked = true;
            Find<CheckBox>("FinishOffLine", "OfflinePrintConfigBox").Checked = false;

            // An upper-case extension is kept, so the read-only file itself is refused.
            string readOnly = Path.Combine(Folder, "read only.WCF");
            File.WriteAllText(readOnly, "");
            File.SetAttributes(readOnly, FileAttributes.ReadOnly);
            // Writing to the read-only file fails with Access Denied, and the wizard stays on
            // FinishOffLine.
            Assert.Equal(new[] { "Error Notification: \r\n\r\nError in Writing to Configuration File, Access Denied" }, Program.Answer(finish.PerformClick, readOnly));
            Assert.Equal("FinishOffLine", Program.CurrentPage());
            // Clearing the attribute lets later runs overwrite the file.
            File.SetAttributes(readOnly, FileAttributes.Normal);

            string saved = Path.Combine(Folder, "new oven");
            // Deleting any earlier result makes each run write the file afresh.
            File.Delete(saved + ".wcf");
            Assert.Empty(Program.Answer(finish.PerformClick, saved));
            Assert.Equal("Welcome", Program.CurrentPage());

            // Reopening the saved file through the wizard proves that 250 was written to disk, not
            // just kept in memory.
            Tree.SelectedNode = Open(saved + ".wcf").Nodes[1].Nodes[0].Nodes[0];
            Assert.Equal("new oven.wcf for TC20-A1B2-0000", Header);
            Assert.Equal("250", Row("Set Point#Txt|1").Text);
        }
    }
}
