/*
 * Handles exceptions raised on the UI thread by showing one fixed error box. Its signature matches
 * ThreadExceptionEventHandler, so it can be attached to Application.ThreadException.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
/*******************************************************************************************
     * This thread exception is being set at the beginning of the application.
     * This will catch the unhandled exceptions occuring in the app
     * *****************************************************************************************/
    internal class ThreadExceptionHandler
    {
        /// <summary>
        /// The exception in e is neither shown nor logged; the user only sees the generic message.
        /// </summary>
        public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show("An error has occurred. If this error persists, contact your vendor.", "EZ-ZONE® CONFIGURATOR", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);         
        }
    }
}
