using System;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    /// <summary>
    /// Delegate definition for MSTP initialization event
    /// </summary>
	public delegate void MSTPInitializationEventHandler(string errorMessage);
   /// <summary>
   /// Delegate definition for comm failure event.
   /// </summary>
	public delegate void CommFailureEventHandler();

    /// <summary>
    /// Delegate definition for response exceptions
    /// </summary>
    public delegate void ResponseExceptionEventHandler(string errorMessage);
}
