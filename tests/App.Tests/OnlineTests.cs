/*
 * Exercises the online edit page against the controller reached through
 * ScanTests.ConnectFirstController. It covers the parameter tree, reading members when a node is
 * selected, validating and writing edits, the help panel, Copy Settings, and recovery from a
 * communication failure. Each test gets the page through EditPage and hands it to Leave in a
 * finally block; Leave writes back the controller values the tests change and goes Back. Values
 * are checked on the controller itself through WatbusAPI.GetMemberAttributeAndValue, and modal
 * windows are answered by AnswerModals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using Xunit;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;

namespace App.Tests
{
    /// <summary>
    /// Online editing of the controller at bus address 17 ("Oven Zone 1") through the wizard's
    /// EditSettingsOnLine page. Every test reaches the page from Welcome and leaves it with Back.
    /// </summary>
    public class OnlineTests
    {
        /// <summary>
        /// Other writes use class 8 after the Loop node is shown, and class 1 member 11 for the
        /// device name, which Leave restores to Oven Zone 1.
        /// </summary>
        const int Sensor = 1, Offset = 2, Filter = 3;   // Analog Input members (class 4)

        [Fact]
        public void EditPageShowsTheControllerAndWritesEditsToIt()
        {
            // The discovery thread enables and disables the tree on the page's thread.
            bool offThread = false;
            // Using |= keeps a single off-thread change from being lost among later on-thread
            // ones.
            EventHandler check = (c, e) => offThread |= ((Control)c).InvokeRequired;
            Assert.NotNull(Program.Wizard);   // the wizard makes its pages
            TreeView tree = ((EditSettingsOnLine)WizardForm.m_pages.Cast<Control>().First(c => c.Name == "EditSettingsOnLine")).parameterMenuTreeView;
            tree.EnabledChanged += check;
            EditSettingsOnLine p;
            try { p = EditPage(); }
            finally { tree.EnabledChanged -= check; }
            try
            {
                Assert.False(offThread);
                TreeNode root = p.parameterMenuTreeView.Nodes[0];
                Assert.StartsWith("Oven Zone 1", root.Text);
                Assert.Equal(new[] { "Setup", "Operations" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "Analog Input 1", "Analog Input 2" }, root.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.StartsWith("Oven Zone 1", Row(p, "deviceName#Txt|1").Text);
                Assert.False(Row(p, "deviceName#Txt|1").InvokeRequired);     // rows made on the page's thread
                Assert.Equal("1.02", Row(p, "firmwareVersion#Txt|3").Text);
                Assert.NotEqual("", Row(p, "temperature#Cmb|2").Text);

                Show(p, AnalogInput(p, 1));
                Assert.True(((TextBox)Row(p, "Process Value#Txt|4")).ReadOnly);
                // Edit moves the focus off the box, so its validation writes 7 to the controller.
                Edit(p, (TextBox)Row(p, "Filter Time#Txt|3"), "7");
                ComboBox sensor = (ComboBox)Row(p, "Sensor Type#Cmb|1");
                string other = sensor.Items.Cast<EditSettingsOnLine.enumItems>().Select(i => i.Text).First(t => t != sensor.Text);
                sensor.SelectedItem = sensor.Items.Cast<EditSettingsOnLine.enumItems>().First(i => i.Text == other);

                // Showing another node and coming back re-reads instance 1, so both the row and
                // the controller must hold the edits.
                Show(p, AnalogInput(p, 2));
                Show(p, AnalogInput(p, 1));
                Assert.Equal("7", Value(4, 1, Filter));
                Assert.Equal(other, Value(4, 1, Sensor));
                Assert.Equal("7", Row(p, "Filter Time#Txt|3").Text);
            }
            finally { Leave(p); }
        }

        [Fact]
        public void OutOfRangeEditShowsTheRangeAndRestoresTheValue()
        {
            EditSettingsOnLine p = EditPage();
            try
            {
                Show(p, AnalogInput(p, 1));
                TextBox filter = (TextBox)Row(p, "Filter Time#Txt|3");
                string old = filter.Text;
                // 61 is one past the controller's maximum of 60; exactly one message box must name
                // both limits.
                List<string> shown = AnswerModals(() => Edit(p, filter, "61"));
                Assert.Contains("Min: 0", Assert.Single(shown));
                Assert.Contains("Max: 60", shown[0]);
                Assert.Equal(old, filter.Text);
                Show(p, AnalogInput(p, 2));
                Assert.Equal(old, Value(4, 1, Filter));
            }
            finally { Leave(p); }
        }

        [Fact]
        public void RefreshShowsAValueChangedOnTheController()
        {
            EditSettingsOnLine p = EditPage();
            try
            {
                Show(p, AnalogInput(p, 1));
                // the next node is clicked while a refresh tick's request waits in the queue
                Assert.True(Program.Pump(() => WatbusAPI.uiRequestQueue.Count > 0, 10));
                Show(p, AnalogInput(p, 2));
                // Picking whichever of 45 or 46 the row does not already show makes the new value
                // always differ from the old one.
                string changed = Row(p, "Filter Time#Txt|3").Text == "45" ? "46" : "45";
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 2, Filter, changed));
                // The value is written directly to the controller, not through the row, so only
                // the page's refresh can bring it into the row.
                Assert.True(Program.Pump(() => Row(p, "Filter Time#Txt|3").Text == changed, 15));
            }
            finally { Leave(p); }
        }

        [Fact]
        public void HelpPanelShowsTheParameterHelpOrErrorRtf()
        {
            EditSettingsOnLine p = EditPage();
            string help = FileAPI.rtfHelpFiles;
            string empty = Path.Combine(Path.GetTempPath(), "ezc-online-help-" + Process.GetCurrentProcess().Id);
            try
            {
                Show(p, AnalogInput(p, 1));
                // Setting ActiveControl is enough to load that row's help into
                // parameterHelpRichTextBox.
                p.ActiveControl = Row(p, "Filter Time#Txt|3");
                Assert.StartsWith("Filter Time:", p.parameterHelpRichTextBox.Text);

                Directory.CreateDirectory(empty);
                File.Copy(Path.Combine(help, "Error.rtf"), Path.Combine(empty, "Error.rtf"), true);
                // The folder now holds only Error.rtf, so the error text is shown instead, ending
                // in a number that differs by row: 1102 for Calibration Offset, 1103 for Filter
                // Time.
                FileAPI.rtfHelpFiles = empty;
                p.ActiveControl = Row(p, "Calibration Offset#Txt|2");
                string error = p.parameterHelpRichTextBox.Text;
                Assert.EndsWith("1102", error);
                p.ActiveControl = Row(p, "Filter Time#Txt|3");
                // Only the last four characters change between the two rows, so the error text is
                // a shared body plus a per-row suffix.
                Assert.Equal(error.Substring(0, error.Length - 4) + "1103", p.parameterHelpRichTextBox.Text);

                FileAPI.rtfHelpFiles = help;
                p.ActiveControl = Row(p, "Calibration Offset#Txt|2");
                Assert.StartsWith("Calibration Offset:", p.parameterHelpRichTextBox.Text);
            }
            finally
            {
                // rtfHelpFiles is a static shared by every test, so it is put back even when an
                // assertion fails.
                FileAPI.rtfHelpFiles = help;
                Directory.Delete(empty, true);
                Leave(p);
            }
        }

        [Fact]
        public void RangeCheckRefusesValuesOutsideTheLimits()
        {
            EditSettingsOnLine p = EditPage();
            try
            {
                Show(p, AnalogInput(p, 1));
                Show(p, Loop(p));
                // Filter Time accepts 0 to 60: 60 is taken, while 61 and -1 are refused as
                // MinMaxError.
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 1, Filter, "60"));
                Assert.Equal(WriteResultType.MinMaxError, Write(4, 1, Filter, "61"));
                Assert.Equal(WriteResultType.MinMaxError, Write(4, 1, Filter, "-1"));
                // Class 8 member 1 stops at -100 and member 2 refuses 101; the offset refuses
                // 100.5, and the device name refuses 21 characters.
                Assert.Equal(WriteResultType.WriteSuccess, Write(8, 1, 1, "-100"));
                Assert.Equal(WriteResultType.MinMaxError, Write(8, 1, 1, "-101"));
                Assert.Equal(WriteResultType.MinMaxError, Write(8, 1, 2, "101"));
                Assert.Equal(WriteResultType.MinMaxError, Write(4, 1, Offset, "100.5"));
                Assert.Equal(WriteResultType.MinMaxError, Write(1, 1, 11, new string('x', 21)));
                Show(p, AnalogInput(p, 1));
                Assert.Equal("60", Value(4, 1, Filter));
            }
            finally { Leave(p); }
        }

        [Fact]
        public void WritesEncodeTheValueByRepresentation()
        {
            EditSettingsOnLine p = EditPage();
            try
            {
                Show(p, AnalogInput(p, 1));
                Show(p, Loop(p));
                Show(p, Global(p));
                Assert.Equal(WriteResultType.WriteSuccess, Write(8, 1, 2, "42"));           // U8
                Assert.Equal(WriteResultType.WriteSuccess, Write(8, 1, 1, "-50"));          // S16
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 1, Filter, "33"));      // U16
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 1, Offset, "-12.5"));   // float
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 1, Sensor, "96"));      // enum
                Assert.Equal(WriteResultType.WriteSuccess, Write(1, 1, 11, "Oven A"));      // text

                Show(p, AnalogInput(p, 1));
                Show(p, Loop(p));
                Show(p, Global(p));
                Assert.Equal(new byte[] { 42 }, Raw(8, 1, 2));
                // -50 as a 16-bit two's-complement value is 65536 - 50 = 65486 = 0xFFCE, high byte
                // first.
                Assert.Equal(new byte[] { 0xFF, 0xCE }, Raw(8, 1, 1));
                // 33 as 16 bits is 0x0021, again high byte first.
                Assert.Equal(new byte[] { 0, 33 }, Raw(4, 1, Filter));
                // -12.5 is -1.5625 × 2^3: sign 1, exponent 127 + 3 = 130 = 0x82 and fraction
                // 0.5625, which gives the IEEE 754 single 0xC1480000 in big-endian order.
                Assert.Equal(new byte[] { 0xC1, 0x48, 0, 0 }, Raw(4, 1, Offset));
                Assert.Equal(new byte[] { 96 }, Raw(4, 1, Sensor));
                // The text member comes back padded with NUL characters, which are trimmed.
                Assert.Equal("Oven A", Value(1, 1, 11).TrimEnd('\0'));
            }
            finally { Leave(p); }
        }

        [Fact]
        public void CopySettingsCopiesAnInstanceAndRefusesTheSameTarget()
        {
            EditSettingsOnLine p = EditPage();
            try
            {
                Show(p, AnalogInput(p, 2));
                Show(p, AnalogInput(p, 1));
                // Giving the two instances different filter values makes the copy's effect
                // visible.
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 1, Filter, "11"));
                Assert.Equal(WriteResultType.WriteSuccess, Write(4, 2, Filter, "22"));
                Assert.True(p.copySettingsButton.Enabled);
                int step = 0;
                string[] from = null;
                List<string> shown = AnswerModals(() => p.copySettingsButton.PerformClick(), (f, texts) =>
                {
                    // The step != texts.Count check lets the dialog act once per message box
                    // answered: first when there are no texts, then after the refusal's box has
                    // been closed.
                    if (!(f is CopySettings c) || step != texts.Count)
                        return;
                    from = c.copyFromListBox.Items.Cast<string>().ToArray();
                    // The first pass selects To item 0, the item being copied, so the copy is
                    // refused; the second pass clears that selection before copying again.
                    c.copyToListBox.SetSelected(0, step == 0);
                    step++;
                    Button copy = (Button)c.Controls.Find("copyButton", true)[0];
                    // The click is posted with BeginInvoke so that it runs after this tick
                    // returns; a later tick then answers the message box it opens.
                    c.BeginInvoke((MethodInvoker)(() => copy.PerformClick()));
                });
                Assert.Equal(new[] { "Analog Input 1", "Analog Input 2" }, from);
                Assert.Equal(2, step);
                Assert.StartsWith("An item cannot be copied over itself.", shown[0]);
                Assert.Equal("Copy successful.", shown[1]);
                Show(p, AnalogInput(p, 2));
                // Instance 2 now holds instance 1's filter value and sensor choice.
                Assert.Equal("11", Value(4, 2, Filter));
                Assert.Equal(Value(4, 1, Sensor), Value(4, 2, Sensor));
            }
            finally { Leave(p); }
        }

        [Fact]
        public void CommunicationFailureOpensTheDialogAndRetryResumes()
        {
            EditSettingsOnLine p = EditPage();
            string original = Environment.GetEnvironmentVariable("WATBUS_STUB_SILENT");
            // An existing WATBUS_STUB_SILENT value is reused; otherwise a path unique to this
            // process is set.
            string silent = original ?? Path.Combine(Path.GetTempPath(), "ezc-online-silent-" + Process.GetCurrentProcess().Id);
            Environment.SetEnvironmentVariable("WATBUS_STUB_SILENT", silent);   // the stand-in goes silent while it exists
            try
            {
                Show(p, AnalogInput(p, 1));
                // Creating the file starts the failure; deleting it in the dialog handler ends it.
                File.WriteAllText(silent, "");
                string message = null;
                bool treeEnabled = true;
                // Pump allows a limit of 40 for the failure, the dialog and the recovery; act ends
                // only once a message was captured and communicationFail is clear again.
                AnswerModals(() => Assert.True(Program.Pump(() => message != null && !WatbusAPI.communicationFail, 40)), (f, texts) =>
                {
                    if (!(f is CommunicationsFailureDialog) || message != null)
                        return;
                    message = f.Controls.Find("errorLabel", true)[0].Text;
                    // The tree's state is read while the dialog is still open, which shows that
                    // the page disables it during the failure.
                    treeEnabled = p.parameterMenuTreeView.Enabled;
                    File.Delete(silent);
                    Button retry = (Button)f.Controls.Find("retryButton", true)[0];
                    f.BeginInvoke((MethodInvoker)(() => retry.PerformClick()));
                });
                Assert.StartsWith("Communications has failed with Device Oven Zone 1 at address 2.", message);
                Assert.False(treeEnabled);
                Assert.False(CommunicationsFailureDialog.isExit);
                // After Retry, the page must re-enable both the tree and Back.
                Assert.True(Program.Pump(() => p.parameterMenuTreeView.Enabled && Program.Wizard.backButton.Enabled, 10));
            }
            finally
            {
                File.Delete(silent);
                // Setting the variable back to null removes it when it was unset before.
                Environment.SetEnvironmentVariable("WATBUS_STUB_SILENT", original);
                Leave(p);
            }
        }

        /// <summary>The edit page with the controller at address 17 (its tree and device rows shown).</summary>
        static EditSettingsOnLine EditPage()
        {
            ScanTests.ConnectFirstController();
            return (EditSettingsOnLine)WizardForm.m_pages.Cast<Control>().First(c => c.Name == "EditSettingsOnLine");
        }

        /// <summary>
        /// Puts back the controller's values that these tests change, then goes Back to
        /// FoundDevices, which stops the page's refresh timer.
        /// </summary>
        static void Leave(EditSettingsOnLine p)
        {
            // Waits up to 10 for Back to be enabled, since the final click needs it.
            Program.Pump(() => Program.Wizard.backButton.Enabled, 10);
            foreach (TreeNode node in new[] { AnalogInput(p, 1), AnalogInput(p, 2), Loop(p) })
                Show(p, node);
            foreach (int i in new[] { 1, 2 })
            {
                Write(4, i, Sensor, "95");
                Write(4, i, Offset, "0");
                Write(4, i, Filter, "2");
            }
            Write(8, 1, 1, "75");
            Write(8, 1, 2, "100");
            Write(1, 1, 11, "Oven Zone 1");
            Program.Wizard.backButton.PerformClick();
        }

        /// <summary>
        /// Indexes Setup, its second group, and then the instance, counting instances from 1.
        /// </summary>
        static TreeNode AnalogInput(EditSettingsOnLine p, int instance) => p.parameterMenuTreeView.Nodes[0].Nodes[0].Nodes[1].Nodes[instance - 1];
        static TreeNode Loop(EditSettingsOnLine p) => p.parameterMenuTreeView.Nodes[0].Nodes[1].Nodes[0].Nodes[0];
        static TreeNode Global(EditSettingsOnLine p) => p.parameterMenuTreeView.Nodes[0].Nodes[0].Nodes[0].Nodes[0];

        /// <summary>Selects the node (through the root when it is selected already), which reads it from the controller.</summary>
        static void Show(EditSettingsOnLine p, TreeNode node)
        {
            // Reselecting the node that is already selected raises no selection event, so the root
            // is selected first to force the read.
            if (p.parameterMenuTreeView.SelectedNode == node)
                p.parameterMenuTreeView.SelectedNode = p.parameterMenuTreeView.Nodes[0];
            p.parameterMenuTreeView.SelectedNode = node;
        }

        /// <summary>
        /// Only direct children of the panel are searched, and a missing row gives null instead of
        /// throwing.
        /// </summary>
        static Control Row(EditSettingsOnLine p, string name) => p.parametersPanel.Controls.Find(name, false).FirstOrDefault();

        /// <summary>Types into the box and moves the focus on, which validates it.</summary>
        static void Edit(EditSettingsOnLine p, TextBox box, string text)
        {
            p.ActiveControl = box;
            box.Text = text;
            // Any other text box in the panel takes the focus; the panel needs at least two text
            // boxes, or First throws.
            p.ActiveControl = p.parametersPanel.Controls.OfType<TextBox>().First(b => b != box);
        }

        static WriteResultType Write(int cls, int inst, int mem, string value)
        {
            FrameStructures.DeviceClassMemberValAndAttribute a = Attribute(cls, inst, mem);
            string[] tag = new string[10];
            // The member's presentation and representation come from a fresh read of the
            // controller.
            return EditSettingsOnLine.UIWriteSingleMemberValue(cls, inst, mem, a.presentation, a.valueRepresentation, value, ref tag, out bool _);
        }

        static FrameStructures.DeviceClassMemberValAndAttribute Attribute(int cls, int inst, int mem)
        {
            FrameStructures.DeviceClassMemberValAndAttribute a = new FrameStructures.DeviceClassMemberValAndAttribute();
            // A failed read fails the test at once rather than returning an empty attribute.
            Assert.True(WatbusAPI.GetMemberAttributeAndValue(cls, inst, mem, ref a));
            return a;
        }

        static string Value(int cls, int inst, int mem) => EditSettingsOnLine.GetPresentationValue(Attribute(cls, inst, mem)).memberValue[0].ToString();

        static byte[] Raw(int cls, int inst, int mem) => Attribute(cls, inst, mem).memberValue.Cast<byte>().ToArray();

        /// <summary>
        /// Runs act while a Forms timer answers the modal windows it opens: message boxes are
        /// closed and their texts returned; other windows go to answer.
        /// </summary>
        static List<string> AnswerModals(Action act, Action<Form, List<string>> answer = null)
        {
            List<string> texts = new List<string>();
            // A Forms timer ticks on the thread that pumps messages, so it fires inside act's
            // modal loops and Pump calls.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // A snapshot is taken because closing a form changes OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // The message box's text is read from a non-public field found by name.
                        texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                    }
                    else if (!(f is StartUpWindow))
                        answer?.Invoke(f, texts);
                }
            };
            timer.Start();
            try { act(); }
            finally { timer.Dispose(); }
            return texts;
        }
    }
}
