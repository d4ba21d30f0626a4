using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// Does what the program's Main does before it opens the wizard, with the program's files
    /// beside the tests: the bus callbacks, the bus library (the stand-in), and the settings.
    /// </summary>
    public static class Program
    {
        static bool started;
        static StartUpWindow wizard;

        /// <summary>
        /// The one wizard window of the test run (the wizard's page table is static), shown and
        /// with all its pages added. Tests start from the page they need with GoToPage.
        /// </summary>
        public static StartUpWindow Wizard
        {
            get
            {
                Start();
                if (wizard == null)
                {
                    wizard = new StartUpWindow();
                    wizard.Show();
                    Assert.True(Pump(() => BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardForm.m_pages.Count == 10));
                }
                return wizard;
            }
        }

        public static void Start()
        {
            if (started)
                return;
            started = true;
            // test.runsettings gives the tests a home of their own for settings and saved files;
            // each run starts it empty.
            foreach (string entry in Directory.GetFileSystemEntries(Environment.GetEnvironmentVariable("HOME")))
            {
                if (Directory.Exists(entry))
                    Directory.Delete(entry, true);
                else
                    File.Delete(entry);
            }
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            string parent = Path.GetDirectoryName(dir);
            FileAPI.appStartupPath = dir;
            FileAPI.watbusTextXMLFile = Path.Combine(dir, "WatbusText.xml");
            FileAPI.mappingXMLFile = Path.Combine(dir, "mapping.xml");
            FileAPI.helpIDXMLFile = Path.Combine(dir, "HelpId.xml");
            FileAPI.pathOfParentDirOfExeDir = parent;
            FileAPI.rtfHelpFiles = Path.Combine(parent, "Help files");
            FileAPI.applicationHelpFile = Path.Combine(FileAPI.rtfHelpFiles, "ezc_help.chm");
            // FileAPI makes this folder when it is first used, which may be before the home was emptied.
            Directory.CreateDirectory(FileAPI.userSavedConfigFiles);

            WatbusAPI.readRequestDel = new ReadRequestDel(WatbusAPI.ReadRequest);
            WatbusAPI.gcHandleRequest = GCHandle.Alloc(WatbusAPI.readRequestDel);
            WatbusAPI.recievedFrameDel = new RecievedFrameDel(WatbusAPI.RecievedFrame);
            WatbusAPI.gcHandleReceived = GCHandle.Alloc(WatbusAPI.recievedFrameDel);
            WatbusAPI.Initialize();

            RegistryFunctions.CreateRegistryKey();
            Welcome.userSettings = new UserSettings();
            Assert.True(FileAPI.SetAdvancedCOMSettings());
            Welcome.userSettings.copySettingsKeys.width = 378;
            Welcome.userSettings.copySettingsKeys.height = 340;
            Welcome.userSettings.editSettingsWindowKeys.width = 800;
            Welcome.userSettings.editSettingsWindowKeys.height = 600;
            Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = -1;
            Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = -1;
            Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = -1;
            Welcome.userSettings.advancedComSettingsKeys.comPortOption = true;
            Welcome.userSettings.advancedComSettingsKeys.comPortName = "COM1";
            Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces = true;
            Welcome.userSettings.filePathKeys.onlineFileSavePath = Path.Combine(FileAPI.userSavedConfigFiles, "UserSettings1.wcf");
            Welcome.userSettings.filePathKeys.offlineFileOpenPath = FileAPI.FindFirstFile();
            Welcome.userSettings.filePathKeys.offlineFileSavePath = FileAPI.FindFirstFile();
            Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFilePath = "";
            Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFileModifiedDate = "";
            Assert.True(FileAPI.SetAdvancedCOMSettingsUserParameters());
        }

        /// <summary>
        /// The name of the wizard page that is shown.
        /// </summary>
        public static string CurrentPage()
        {
            return BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardForm.m_pages.Cast<Control>().Single(p => p.Visible).Name;
        }

        /// <summary>
        /// Runs the UI's message loop until the condition holds or the time is up.
        /// </summary>
        public static bool Pump(Func<bool> until, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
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
        public static List<string> Answer(Action action, string fileName = null, params Action<CopySettings>[] copies)
        {
            List<string> texts = new List<string>();
            int copy = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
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
    }
}
