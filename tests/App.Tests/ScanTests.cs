/*
 * Drives the wizard from Welcome through SelectPort to FoundDevices, where a bus scan starts. It
 * then checks the device list, a rescan over a range with no controllers, and the marking of an
 * element that a controller answers with an exception. Each step waits in Program.Pump, because
 * the scan only progresses while the message loop turns. ScanFromWelcome and
 * ConnectFirstController are public so other tests can start from a scanned or connected state.
 */
using System.Linq;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Scanning the bus on FoundDevices, with the stand-in's controllers at addresses 17 and 18.
    /// </summary>
    public class ScanTests
    {
        static bool ScanEnded()
        {
            // A scan counts as ended only when the sniffing flag is off and the repeat button is
            // enabled again. This keeps a following click on Repeat or Next from landing mid-scan.
            return !FoundDevices.isSniffing && Program.Wizard.Controls.Find("repeatScanButton", true)[0].Enabled;
        }

        /// <summary>
        /// Welcome (configure a controller) → SelectPort → FoundDevices, which starts a scan.
        /// </summary>
        public static StartUpWindow ScanFromWelcome()
        {
            StartUpWindow wizard = Program.Wizard;
            wizard.GoToPage("Welcome");
            ((RadioButton)wizard.Controls.Find("onlineRadioButton", true)[0]).Checked = true;
            // The online choice leads to SelectPort. The second Next opens FoundDevices, which
            // starts the scan, so callers must pump until it ends.
            wizard.nextButton.PerformClick();
            Assert.Equal("SelectPort", Program.CurrentPage());
            wizard.nextButton.PerformClick();
            return wizard;
        }

        /// <summary>
        /// Scans, picks the controller at address 17 and waits for its menu tree on the edit page.
        /// </summary>
        public static StartUpWindow ConnectFirstController()
        {
            StartUpWindow wizard = ScanFromWelcome();
            Assert.True(Program.Pump(() => ScanEnded() && FoundDevices.devicesListView.Items.Count == 2, 60));
            FoundDevices.devicesListView.Items[0].Selected = true;
            wizard.nextButton.PerformClick();
            TreeView tree = (TreeView)wizard.Controls.Find("parameterMenuTreeView", true)[0];
            Control parameters = wizard.Controls.Find("parametersPanel", true)[0];
            // The menu tree has loaded once it has one root with two children, the parameter panel
            // has controls, and Next is enabled again.
            Assert.True(Program.Pump(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 2 && parameters.Controls.Count > 0 && wizard.nextButton.Enabled, 60));
            return wizard;
        }

        [Fact]
        public void WizardScansTheBusAndListsTheControllers()
        {
            ScanFromWelcome();
            ListView devices = FoundDevices.devicesListView;
            // Items[0] is the controller at address 17. Sub-item 2 holds its name and sub-item 3
            // its model, and the test expects sub-item 1 of the second row to read 3.
            Assert.True(Program.Pump(() => !FoundDevices.isSniffing && devices.Items.Count == 2, 60));
            Assert.Equal("Oven Zone 1", devices.Items[0].SubItems[2].Text);
            Assert.Equal("TC20-A1B2-0000", devices.Items[0].SubItems[3].Text);
            Assert.Equal("3", devices.Items[1].SubItems[1].Text);
        }

        [Fact]
        public void ARangeWithoutControllersShowsTheTroubleshootingTextAndARescanFindsThemAgain()
        {
            StartUpWindow wizard = ScanFromWelcome();
            Button repeat = (Button)wizard.Controls.Find("repeatScanButton", true)[0];
            Assert.True(Program.Pump(ScanEnded, 60));
            UserSettings saved = Welcome.userSettings;
            Welcome.userSettings.advancedComSettingsKeys.startScanAddress = 30;
            Welcome.userSettings.advancedComSettingsKeys.endScanAddress = 40;
            Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces = false;
            repeat.PerformClick();
            // With no controller between 30 and 40 and remote user interfaces not scanned, the
            // list is replaced by a single column carrying the troubleshooting text. Next stays
            // disabled and only Back is usable.
            Assert.True(Program.Pump(() => ScanEnded() && FoundDevices.devicesListView.Columns.Count == 1 && FoundDevices.devicesListView.Columns[0].Text == "No devices were found: " && wizard.backButton.Enabled, 60));
            Assert.False(wizard.nextButton.Enabled);

            Welcome.userSettings = saved;
            repeat.PerformClick();
            Assert.True(Program.Pump(() => ScanEnded() && FoundDevices.devicesListView.Items.Count == 2 && wizard.nextButton.Enabled, 60));
        }

        [Fact]
        public void AnExceptionReplyMarksTheMemberTheControllerLacks()
        {
            ScanFromWelcome();
            Assert.True(Program.Pump(() => ScanEnded() && FoundDevices.devicesListView.Items.Count == 2, 60));
            Assert.False(WatbusAPI.IsFailedElement(4, 99, 1));
            WatbusRequestAPI.WatBusReadSingleReq(17, 2, 4, 99, 1, false);
            // The read of element 4, 99, 1 is sent to address 17, and WaitForResponse waits for
            // the reply. The exception reply marks only that element as failed; element 4, 3, 1
            // stays unmarked.
            WatbusAPI.WaitForResponse();
            Assert.True(Program.Pump(() => WatbusAPI.IsFailedElement(4, 99, 1), 10));
            Assert.False(WatbusAPI.IsFailedElement(4, 3, 1));
        }
    }
}
