/*
 * Exception type for communication failures, optionally carrying a message passed to Exception.
 */
using System;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    public class CommFailedException : Exception
    {
        public CommFailedException()
        {
        }

        public CommFailedException(string message)
            : base(message) { }
    }
}
