using System.Linq;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using Xunit;

namespace App.Tests
{
    public class ScanTests
    {
        [Fact]
        public void WizardScansTheBusAndListsTheControllers()
        {
            StartUpWindow wizard = Program.Wizard;
            wizard.GoToPage("Welcome");
            ((RadioButton)wizard.Controls.Find("onlineRadioButton", true)[0]).Checked = true;
            wizard.nextButton.PerformClick();
            Assert.Equal("SelectPort", ((Control)WizardForm.m_pages.Cast<Control>().First(p => p.Visible)).Name);
            wizard.nextButton.PerformClick();
            ListView devices = FoundDevices.devicesListView;
            Assert.True(Program.Pump(() => !FoundDevices.isSniffing && devices.Items.Count == 2, 60));
            Assert.Equal("Oven Zone 1", devices.Items[0].SubItems[2].Text);
            Assert.Equal("TC20-A1B2-0000", devices.Items[0].SubItems[3].Text);
            Assert.Equal("3", devices.Items[1].SubItems[1].Text);
        }
    }
}
