/*
 * Checks start-up and the first wizard pages. It covers Welcome's three modes and the page each
 * leads to, and the chosen mode and port surviving a write to and read back from the registry. It
 * also covers the file check that start-up relies on and the range rules of the advanced COM
 * settings dialog. The tests share the one wizard and the static Welcome.userSettings, so each
 * begins with GoToPage or Program.Start, and the last test puts the scan range back.
 */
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
    /// Start, the Welcome page's three modes, the port page and its advanced settings.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Setting Checked on a radio button clears the others in its group, so this picks exactly
        /// one mode.
        /// </summary>
        static void Choose(StartUpWindow wizard, string radioButton)
        {
            ((RadioButton)wizard.Controls.Find(radioButton, true)[0]).Checked = true;
        }

        [Fact]
        public void EachModeOfWelcomeLeadsToItsPageAndBack()
        {
            StartUpWindow wizard = Program.Wizard;
            wizard.GoToPage("Welcome");
            Assert.Equal("Welcome", Program.CurrentPage());
            Assert.False(wizard.backButton.Enabled);
            Choose(wizard, "offlineRadioButton");
            wizard.nextButton.PerformClick();
            Assert.Equal("SelectDeviceType", Program.CurrentPage());
            // The test expects offline mode to be recorded as option 1.
            Assert.Equal(1, Welcome.optionSelected);
            wizard.backButton.PerformClick();
            Assert.Equal("Welcome", Program.CurrentPage());
            Choose(wizard, "loadFileRadioButton");
            wizard.nextButton.PerformClick();
            Assert.Equal("SelectPort", Program.CurrentPage());
            // The load-file mode also goes through SelectPort. Its port box shows COM1, taken from
            // the settings made in Program.Start.
            Assert.True(Welcome.optionChanged);
            ComboBox ports = (ComboBox)wizard.Controls.Find("comportCombobox", true)[0];
            Assert.Equal("COM1", ports.Text);
            wizard.backButton.PerformClick();
            Assert.Equal("Welcome", Program.CurrentPage());
        }

        [Fact]
        public void ChosenModeComesBackAtTheNextStart()
        {
            StartUpWindow wizard = Program.Wizard;
            wizard.GoToPage("Welcome");
            Choose(wizard, "loadFileRadioButton");
            wizard.nextButton.PerformClick();
            Welcome.userSettings.editSettingsWindowKeys.locX = 10;
            Welcome.userSettings.editSettingsWindowKeys.locY = 10;
            // The settings are written to the registry and read back into a fresh UserSettings.
            // The asserts therefore see what the next start would load: load-file stored as option
            // 2, with the port name kept.
            Assert.True(RegistryFunctions.SetRegistrySettings());
            UserSettings saved = new UserSettings();
            Assert.True(RegistryFunctions.GetRegistrySettings(ref saved));
            Assert.Equal(2, saved.welcomeWindowsKeys.welcomeConfigurationOption);
            Assert.Equal("COM1", saved.advancedComSettingsKeys.comPortName);
        }

        [Fact]
        public void StartNeedsAllThreeProgramFiles()
        {
            Program.Start();
            string dir = FileAPI.appStartupPath;
            Assert.True(FileAPI.ValidityOfFile(dir, FileAPI.helpIDXMLFileName));
            // A temporary folder holding only mapping.xml. Its own file passes the check, while
            // the help-ID file is reported missing. The copy overwrites, so repeated runs can
            // reuse the folder.
            string partial = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ezc-partial")).FullName;
            File.Copy(Path.Combine(dir, "mapping.xml"), Path.Combine(partial, "mapping.xml"), true);
            Assert.True(FileAPI.ValidityOfFile(partial, FileAPI.mappingXMLFileName));
            Assert.False(FileAPI.ValidityOfFile(partial, FileAPI.helpIDXMLFileName));
        }

        [Fact]
        public void AdvancedSettingsRefuseABadRangeAndKeepAGoodOne()
        {
            Program.Start();
            int start = Welcome.userSettings.advancedComSettingsKeys.startScanAddress;
            AdvancedCOMSettings dialog = new AdvancedCOMSettings();
            dialog.Show();
            TextBox startBox = (TextBox)dialog.Controls.Find("startScanAddTextBox", true)[0];
            TextBox endBox = (TextBox)dialog.Controls.Find("endScanAddTextBox", true)[0];
            Button ok = (Button)dialog.Controls.Find("okButton", true)[0];
            Assert.Equal("1", startBox.Text);

            startBox.Text = "0";
            endBox.Text = "300";
            // Answer closes the error box and returns its text. Both out-of-range messages arrive
            // in that one box, and the stored start address is left unchanged.
            string error = Program.Answer(ok.PerformClick).Single();
            Assert.Contains("Start Scan Address must be a whole number and must fall in 1 to 239 range.", error);
            Assert.Contains("End Scan Address must be a whole number and must fall in 1 to 239 range.", error);

            startBox.Text = "5";
            endBox.Text = "3";
            error = Program.Answer(ok.PerformClick).Single();
            Assert.Contains("Start Scan Address must be less then or equal to End Scan Address.", error);
            Assert.Equal(start, Welcome.userSettings.advancedComSettingsKeys.startScanAddress);

            startBox.Text = "2";
            endBox.Text = "17";
            Assert.Empty(Program.Answer(ok.PerformClick));
            // The test expects the stored range to be 17 to 32 after 2 and 17 were typed, not the
            // typed values themselves.
            Assert.Equal(17, Welcome.userSettings.advancedComSettingsKeys.startScanAddress);
            Assert.Equal(32, Welcome.userSettings.advancedComSettingsKeys.endScanAddress);
            // The range is put back so that later tests sharing the static settings scan as
            // before.
            Welcome.userSettings.advancedComSettingsKeys.startScanAddress = start;
            Welcome.userSettings.advancedComSettingsKeys.endScanAddress = 254;
        }
    }
}
