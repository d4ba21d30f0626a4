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
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ezc-offline")).FullName; }
        }

        static string Example
        {
            get { return Path.GetFullPath(Path.Combine(FileAPI.appStartupPath, "../../../../../data/Saved/example.wcf")); }
        }

        static string CurrentPage()
        {
            return WizardForm.m_pages.Cast<Control>().Single(p => p.Visible).Name;
        }

        static T Find<T>(string page, string name) where T : Control
        {
            return (T)WizardForm.m_pages.Cast<Control>().Single(p => p.Name == page).Controls.Find(name, true)[0];
        }

        static Control Row(string name)
        {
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
            Assert.Equal("SelectDeviceType", CurrentPage());
            Find<RadioButton>("SelectDeviceType", choice).Checked = true;
            return wizard;
        }

        /// <summary>
        /// The editor's tree once the page has read the file and shown the device rows.
        /// </summary>
        static TreeNode Root()
        {
            Assert.Equal("EditSettingsOffLine", CurrentPage());
            Assert.True(Program.Pump(() => Row("deviceName#Txt|1") != null && Tree.Enabled));
            return Tree.Nodes[0];
        }

        static TreeNode Open(string file)
        {
            StartUpWindow wizard = SelectDeviceType("openEditRadioButton");
            Assert.Empty(Answer(wizard.nextButton.PerformClick, file));
            return Root();
        }

        /// <summary>
        /// Leaves the text box as the user does: its Validated handler takes the text.
        /// </summary>
        static void Validate(Control box, string text)
        {
            box.Text = text;
            typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// Runs the action and answers the dialog on top: a file dialog gets the file name, the
        /// overwrite question is accepted, other message boxes are closed and their texts
        /// returned, the Copy Settings dialog gets each choice in turn and its Copy button. The
        /// answer is posted, so a dialog it opens is answered too (a timer does not tick again
        /// while its handler runs).
        /// </summary>
        static List<string> Answer(Action action, string fileName = null, params Action<CopySettings>[] copies)
        {
            List<string> texts = new List<string>();
            int copy = 0;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                List<Form> open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                Form form = open.FirstOrDefault(f => MessageField(f) != null) ?? open.LastOrDefault(f => f.Modal);
                ComboBox name = form == null ? null : All(form).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                Action answer = null;
                if (form != null && MessageField(form) != null)
                {
                    string text = (string)MessageField(form).GetValue(form);
                    if (text.Contains("already exists"))
                        answer = All(form).OfType<Button>().First(b => b.Text == "OK").PerformClick;
                    else
                    {
                        texts.Add(text);
                        answer = form.Close;
                    }
                }
                else if (form is CopySettings && copy < copies.Length)
                {
                    copies[copy++]((CopySettings)form);
                    answer = ((Button)form.Controls.Find("copyButton", true)[0]).PerformClick;
                }
                else if (name != null && fileName != null && form.AcceptButton != null)
                {
                    name.Text = fileName;
                    answer = form.AcceptButton.PerformClick;
                }
                if (answer == null)
                    return;
                timer.Stop();
                form.BeginInvoke((MethodInvoker)delegate
                {
                    timer.Start();
                    answer();
                });
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
            }
            return texts;
        }

        static FieldInfo MessageField(Form form)
        {
            return form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        static Action<CopySettings> CopyTo(int target)
        {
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
            File.WriteAllText(noModel, File.ReadAllText(Example).Replace("<model-number>TC20-A1B2-0000</model-number>", ""));
            StartUpWindow wizard = SelectDeviceType("openEditRadioButton");
            Assert.Equal(new[] { "The file no model.wcf is corrupt and cannot be used. Choose or create another file." },
                Answer(wizard.nextButton.PerformClick, noModel));
            Assert.Equal("SelectDeviceType", CurrentPage());

            Assert.Empty(Answer(wizard.nextButton.PerformClick, Example));
            TreeNode root = Root();
            Assert.Equal("example.wcf for TC20-A1B2-0000", Header);
            Assert.Equal("Oven Zone 1", root.Text);
            Assert.Equal(new[] { "Setup", "Operations" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Global", "Analog Input" }, root.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Analog Input 1", "Analog Input 2" }, root.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The device rows belong to the window's thread, so they are drawn.
            Assert.Equal("Oven Zone 1", Row("deviceName#Txt|1").Text);
            Assert.False(Row("deviceName#Txt|1").InvokeRequired);
            Assert.Equal("Celsius", Row("temperature#Cmb|2").Text);
        }

        [Fact]
        public void NewFileStartsFromTheTemplateMatchingTheModelNumber()
        {
            StartUpWindow wizard = SelectDeviceType("newFileRadioButton");
            TextBox model = Find<TextBox>("SelectDeviceType", "modelNumberTextBox");
            foreach (string unknown in new[] { "", "AB12-CD34-EF56" })
            {
                model.Text = unknown;
                Assert.Equal(new[] { "No Matching Template:\r\n\r\nThe model number you have entered is not supported. Check the model number and reenter it or contact your vendor." },
                    Answer(wizard.nextButton.PerformClick));
                Assert.Equal("SelectDeviceType", CurrentPage());
            }
            model.Text = "TC20-A1B2-0000";
            Assert.Empty(Answer(wizard.nextButton.PerformClick));
            TreeNode root = Root();
            Assert.Equal("configuration1.wcf for TC20-A1B2-0000", Header);
            Assert.Equal("New Controller", root.Text);
            Assert.Equal("default.wtf", Path.GetFileName(BelmeLia.GalmeLio.EZZONECONFIGURATOR.SelectDeviceType.fileToBeUsed));
        }

        [Fact]
        public void EditsInRangeAreKeptAndCopySettingsCopiesOneInstanceToAnother()
        {
            TreeNode input = Open(Example).Nodes[0].Nodes[1];
            Tree.SelectedNode = input.Nodes[0];
            Validate(Row("Filter Time#Txt|3"), "10");
            Assert.Equal("example.wcf{Modified} for TC20-A1B2-0000", Header);
            Assert.Equal(new[] { "Enter a value between 0 and 65535 ." }, Answer(() => Validate(Row("Filter Time#Txt|3"), "70000")));
            Assert.Equal("10", Row("Filter Time#Txt|3").Text);
            ComboBox sensor = (ComboBox)Row("Sensor Type#Cmb|1");
            sensor.SelectedItem = sensor.Items.Cast<EditSettingsOffLine.enumItems>().Single(i => i.Text == "Off");
            // Escape puts back the value last taken.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sensor, new object[] { new KeyEventArgs(Keys.Escape) });
            Assert.Equal("Off", sensor.Text);

            Button copy = Find<Button>("EditSettingsOffLine", "copySettingsButton");
            Assert.Equal(new[] { "An item cannot be copied over itself. Select one item in the From list and one or more other items in the To list.", "Copy successful." },
                Answer(copy.PerformClick, null, CopyTo(0), CopyTo(1)));
            Assert.Equal("Off", Row("Sensor Type#Cmb|1").Text);
            // The progress bar's thread ends with the copy.
            EditSettingsOffLine page = WizardForm.m_pages.OfType<EditSettingsOffLine>().Single();
            Assert.True(Program.Pump(() => !page.updateCopyingProgressBarThread.IsAlive, 5));
            Tree.SelectedNode = input.Nodes[1];
            Assert.Equal("Off", Row("Sensor Type#Cmb|1").Text);
            Assert.Equal("10", Row("Filter Time#Txt|3").Text);
        }

        [Fact]
        public void SaveWritesTheEditsToAWcfFileThatReopensWithThem()
        {
            StartUpWindow wizard = SelectDeviceType("newFileRadioButton");
            Find<TextBox>("SelectDeviceType", "modelNumberTextBox").Text = "TC20-A1B2-0000";
            Assert.Empty(Answer(wizard.nextButton.PerformClick));
            Tree.SelectedNode = Root().Nodes[1].Nodes[0].Nodes[0];
            Validate(Row("Set Point#Txt|1"), "250");
            Button finish = (Button)wizard.Controls.Find("finishButton", true)[0];
            finish.PerformClick();
            Assert.Equal("FinishOffLine", CurrentPage());
            Find<RadioButton>("FinishOffLine", "saveStartRadioButton").Checked = true;
            Find<CheckBox>("FinishOffLine", "OfflinePrintConfigBox").Checked = false;

            string readOnly = Path.Combine(Folder, "read only.wcf");
            File.WriteAllText(readOnly, "");
            File.SetAttributes(readOnly, FileAttributes.ReadOnly);
            Assert.Equal(new[] { "Error Notification: \r\n\r\nError in Writing to Configuration File, Access Denied" }, Answer(finish.PerformClick, readOnly));
            Assert.Equal("FinishOffLine", CurrentPage());
            File.SetAttributes(readOnly, FileAttributes.Normal);

            string saved = Path.Combine(Folder, "new oven");
            File.Delete(saved + ".wcf");
            Assert.Empty(Answer(finish.PerformClick, saved));
            Assert.Equal("Welcome", CurrentPage());

            Tree.SelectedNode = Open(saved + ".wcf").Nodes[1].Nodes[0].Nodes[0];
            Assert.Equal("new oven.wcf for TC20-A1B2-0000", Header);
            Assert.Equal("250", Row("Set Point#Txt|1").Text);
        }
    }
}
