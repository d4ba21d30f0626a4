/*
 * Base wizard page: a fixed-size user control whose virtual hooks derived pages override. The
 * hooks decide whether the page may become or stop being active, and what string to return for
 * back, next, finish, cancel and updates.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary
{
    public class WizardPage : UserControl
    {
        public WizardPage()
        {
            InitializeComponent();

        }

        protected WizardForm Wizard
        {
            // Casts the parent directly, so the page must sit directly in a WizardForm's controls.
            // Any other parent type throws InvalidCastException, and no parent gives null.
            get { return (WizardForm) this.Parent; }
        }


        private void InitializeComponent()
        {
            this.Name = "WizardPage";
            this.Size = new System.Drawing.Size(536, 384);

        }



        protected internal virtual bool OnKillActive()
        {
            return Validate();
        }

        protected internal virtual bool OnSetActive()
        {
            return true;
        }

        protected internal virtual string OnWizardBack()
        {
            return "";
        }

        protected internal virtual string OnWizardFinish()
        {
            return "Quit";
        }

        protected internal virtual string OnWizardNext()
        {
            return "";
        }

        protected internal virtual string OnWizardCancel()
        {
            return "Quit";
        }

        protected internal virtual string OnWizardUpdates()
        {
            return "Quit";
        }
    }
}
