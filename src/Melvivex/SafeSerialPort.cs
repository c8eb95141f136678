/*
 * Subclasses SerialPort so that a failed Open is only logged, and so that Dispose still closes the
 * stream captured at a successful Open once the port reports closed.
 */
using System;
using System.IO;
using System.IO.Ports;

namespace Melvivex
{
    public class SafeSerialPort : SerialPort
    {
        /// <summary>
        /// Set only after base.Open succeeds, and cleared by Dispose.
        /// </summary>
        bool _user_open;
        Stream SafeBaseStream;
        public SafeSerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        public new void Open()
        {
						try
						{
							base.Open();
							this._user_open = true;
							// The stream is kept here so Dispose can still reach it after the port
							// closes.
							this.SafeBaseStream = BaseStream;
						}
						catch (Exception ex)
						{
							// The failure is not rethrown, so callers must check IsOpen.
							Program.ExceptionLogDummy("Open", ex, "");
						}
        }

        protected override void Dispose(bool disposing)
        {
            // The stream is closed only when disposing is true; an UnauthorizedAccessException is
            // logged, and any other exception propagates.
            if (_user_open && !IsOpen)
            {
                try
                {
                    _user_open = false;
                    if (disposing)
                    {
                        //バックストリームのClose
                        SafeBaseStream.Close();
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
					Program.ExceptionLog("Dispose", ex, "");
                }
            }
            base.Dispose(disposing);
        }

    }
}
