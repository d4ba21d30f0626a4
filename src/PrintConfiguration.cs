/*
 * Prints a saved configuration file for the Finish pages. StartPrintJob reads the .wcf through the
 * XmlSerializer model that wrote it (Config in FileLibrary/Generate.cs) and lays it out as plain
 * text in a RichTextBoxPrintCtrl: a header with the file, device name and model number, then each
 * page, each menu instance under it (menu name and instance id, as the edit tree shows it) and one
 * line per parameter, its name and value separated by a tab. Names come from the text table through
 * FileAPI.GetName and enum values through Utilities.GetEnumText; other values are the presentation
 * text the file stores. Printing follows LoadingFile's alerts printing: PrintDialog, then a
 * PrintDocument whose PrintPage handler prints from the position reached with
 * RichTextBoxPrintCtrl.Print and adds a "Page N" and date footer. Errors are logged, never thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    /// <summary>
    /// One print job of one configuration file: the laid-out text and how far printing has got.
    /// </summary>
    public class PrintConfiguration
    {
        /// <summary>
        /// Holds the text to print; it is never shown.
        /// </summary>
        private RichTextBoxPrintCtrl configTextbox = new RichTextBoxPrintCtrl();

        /// <summary>
        /// Character index at which the next page starts; BeginPrint resets it to 0.
        /// </summary>
        private int checkPrint;

        private int pageNumber = 1;

        /// <summary>
        /// Reads fileName and lays it out; an unreadable file is logged and leaves Text empty.
        /// </summary>
        public PrintConfiguration(string fileName)
        {
            configTextbox.Font = new Font("Arial", 10F);
            configTextbox.Text = BuildText(fileName);
        }

        /// <summary>
        /// The laid-out text: the header, then one line per page, menu instance and parameter.
        /// </summary>
        public string Text
        {
            get { return configTextbox.Text; }
        }

        /// <summary>
        /// Index of the first character not yet printed; it reaches the text length once PrintPage
        /// has printed the last page.
        /// </summary>
        public int PrintedTo
        {
            get { return checkPrint; }
        }

        /// <summary>
        /// Prints the configuration saved in fileName after the user confirms the print dialog.
        /// </summary>
        public static void StartPrintJob(string fileName)
        {
            PrintConfiguration job = null;
            try
            {
                job = new PrintConfiguration(fileName);
                if (job.Text.Length == 0)
                    return;
                PrintDocument printDocument = new PrintDocument();
                printDocument.DocumentName = Path.GetFileName(fileName);
                printDocument.BeginPrint += new PrintEventHandler(job.BeginPrint);
                printDocument.PrintPage += new PrintPageEventHandler(job.PrintPage);
                PrintDialog printDialog = new PrintDialog();
                printDialog.Document = printDocument;
                if (printDialog.ShowDialog() == DialogResult.OK)
                {
                    printDocument.Print();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLogLine("Exception in StartPrintJob Method of PrintConfiguration.cs due to " + ex.Message);
            }
            finally
            {
                if (job != null)
                    job.configTextbox.Dispose();
            }
        }

        /// <summary>
        /// Starts each print run at the first character and page 1.
        /// </summary>
        public void BeginPrint(object sender, PrintEventArgs e)
        {
            checkPrint = 0;
            pageNumber = 1;
        }

        /// <summary>
        /// Prints one page from PrintedTo into the margins, with a footer below them, and asks for
        /// another page while text remains.
        /// </summary>
        public void PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                RichTextBoxPrintCtrl.ScaleToHundredths(e);
                Font footerFont = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);
                string footer = "Page " + pageNumber + "     " + DateTime.Now;
                float x = e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(footer, footerFont).Width) / 2;
                e.Graphics.DrawString(footer, footerFont, Brushes.Black, x, e.MarginBounds.Bottom);

                checkPrint = configTextbox.Print(checkPrint, configTextbox.TextLength, e);
                e.HasMorePages = checkPrint < configTextbox.TextLength;
                if (e.HasMorePages)
                    pageNumber++;
            }
            catch (Exception ex)
            {
                e.HasMorePages = false;
                ErrorLog.WriteLogLine("Exception in PrintPage Method of PrintConfiguration.cs due to " + ex.Message);
            }
        }

        /// <summary>
        /// Lays out the file as text lines; returns what was built before any error.
        /// </summary>
        private static string BuildText(string fileName)
        {
            StringBuilder text = new StringBuilder();
            try
            {
                Config config;
                using (StreamReader reader = new StreamReader(fileName))
                {
                    config = (Config)new XmlSerializer(typeof(Config)).Deserialize(reader);
                }
                text.Append("Configuration File: " + fileName + "\n");
                text.Append("Device Name:\t" + config.devicename + "\n");
                text.Append("Model Number:\t" + (config.compatibility == null ? "" : config.compatibility.modelnumber) + "\n");

                // Lists missing from the file come back null.
                foreach (Page page in config.parametersettings?.pagelist ?? new Page[0])
                {
                    text.Append("\n" + FileAPI.GetName(page.pagetextid) + "\n");
                    foreach (FileLibrary.Menu menu in page.listofmenus ?? new FileLibrary.Menu[0])
                    {
                        foreach (MenuInstance instance in menu.menuinstancelist ?? new MenuInstance[0])
                        {
                            text.Append("    " + FileAPI.GetName(menu.menutextid) + " " + instance.menuinstanceid + "\n");
                            foreach (Element element in instance.listofelements ?? new Element[0])
                            {
                                text.Append("        " + FileAPI.GetName(element.membernameid) + "\t" + GetValueText(element) + "\n");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLogLine("Exception in BuildText Method of PrintConfiguration.cs due to " + ex.Message);
            }
            return text.ToString();
        }

        /// <summary>
        /// An enum's stored numeric code becomes its text; any other value is printed as stored.
        /// </summary>
        private static string GetValueText(Element element)
        {
            int code;
            if ((element.memberrepresentation == (byte)DataRepresentation.RepresentationEnum
                || element.memberrepresentation == (byte)DataRepresentation.RepresentationWideEnum)
                && int.TryParse(element.currentvalue, out code))
            {
                return Utilities.GetEnumText(code);
            }
            return element.currentvalue;
        }
    }
}
