/*
 * Base class for every firmware command. A subclass's Execute builds a command string and calls
 * the protected Execute, which under one static lock opens the shared USB port singleton, sends
 * the command and optionally reads the reply until EndTag appears NumberOfEndTags times or
 * ResponseTimeout expires. It then optionally closes the port and throws on replies that start
 * with ERR. Subclasses then call FilterResponse and parse _response. Timeout, end tag and close
 * behaviour are virtual so each command can tune them.
 */
using System;
using ZalleVia.WAC.RA.UsbPort;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    public abstract class ZalleviaFWCommand
    {
        //this object is locked in the Execute() method as it is a synchronous function. It will prevent commands from being executed simultaneously which cause response conflicts
        private static object _executeCommandLock = new object();

        /// <summary>
        /// Written by every execution and read by subclasses after the call returns.
        /// </summary>
        protected string _response;
        public abstract ZalleviaFWCommand Execute();

        internal ZalleviaFWCommand()
        {
        }

        /// <summary>
        /// Passed to ClosePort only when a reply was read and closing was requested.
        /// </summary>
        protected virtual bool NoTimeToClose { get { return false; } }

        private int? numberOfRetries;
        /// <summary>
        /// An unset value reads as 0.
        /// </summary>
        public int NumberOfRetries
        {
            get { if (numberOfRetries.HasValue == false)return 0; return numberOfRetries.Value; }
            set { numberOfRetries = value; }
        }

        private bool? retrowException;
        /// <summary>
        /// An unset value reads as false.
        /// </summary>
        public bool RetrowExceptionOnExecute
        {
            get { if (retrowException.HasValue == false)return false; return retrowException.Value; }
            set { retrowException = value; }
        }

        /// <summary>
        /// Static, because the port singleton is shared by all commands; disposing it affects every
        /// command instance.
        /// </summary>
        public static void Dispose()
        {
            ZalleviaUSBPortBase.Instance.Dispose();
        }

        public virtual int ResponseTimeout
        {
            get
            {
                return 10000;
            }
        }

        public string Response
        {
            get
            {
                return _response;
            }
        }

        /// <summary>
        /// Opens the port on every send and clears any previous reply before the new one arrives.
        /// </summary>
        protected void PrepareToExecute()
        {
            ZalleviaUSBPortBase.Instance.OpenPort();
            _response = string.Empty;
        }

        protected virtual string EndTag { get { return "<EOF>"; } }
        protected virtual int NumberOfEndTags { get { return 1; } }
        /// <summary>
        /// Always reads a reply and leaves the port open for the next command.
        /// </summary>
        protected void Execute(string command) { _response = null; Execute(command, true, false); }
        protected void Execute(string command, bool getresponse, bool closeport)
        {
            // Rejected before taking the lock: an unread reply left in an open port could be read
            // as the next command's reply.
            if (getresponse == false && closeport == false) throw new NotSupportedException("If not response is obtained, must close port, or response may carry over to next command resulting with unexpected results");

            // The lock is static, so across all instances only one command sends and reads at a
            // time and replies cannot interleave.
            lock (_executeCommandLock)
            {
                PrepareToExecute();
                if (getresponse == true)
                {
                    _response = ZalleviaUSBPortBase.Instance.SendCommandAndGetResponse(command, ResponseTimeout, EndTag,NumberOfEndTags);
                    if (closeport == true)
                    {
                        // The port is closed before the ERR check, so an error reply still closes
                        // it when closing was requested.
                        ZalleviaUSBPortBase.Instance.ClosePort(NoTimeToClose);
                    }

                    // Only a reply starting with "ERR" or "\nERR" is an error, checked on the raw
                    // text; "ERR" later in the reply passes.
                    if (_response.StartsWith("ERR") || _response.StartsWith("\nERR"))
                        throw new ApplicationException(string.Format("{0} Failed: Response: {1}", command, _response));
                }
                else
                    ZalleviaUSBPortBase.Instance.SendCommandAndClose(command);
            }
        }

        /// <summary>
        /// Makes MaxRetries + 1 attempts: 2 gives up to three tries. A negative value makes no
        /// attempt and throws at once. Each failure is only logged, and the final exception names
        /// the command without the inner error.
        /// </summary>
        public void Execute(string command, int MaxRetries)
        {
            int numTried = 0;
            bool hasSucceeded = false;
            string lastError = string.Empty;

            while (hasSucceeded == false && numTried <= MaxRetries)
            {
                try
                {
                    Execute(command);
                    hasSucceeded = true;
                }
                catch (Exception e)
                {
                    LogHelpers.LogWarning(
                        string.Format("Could not execute command, will attempt retry up to {0} times. Deatails: {1}", MaxRetries, StringHelpers.GetMessage(e)));
                }

                numTried++;
            }

            if (hasSucceeded == false)
            {
                string error =
                    string.Format("Could not execute command {0}", command);

                LogHelpers.LogError(error);
                throw new ApplicationException(error);
            }
        }

        /// <summary>
        /// Trims first, then removes all newlines and ERSP tags, so
        /// "\n&lt;ERSP&gt;OK&lt;/ERSP&gt;\n" becomes "OK". A null _response throws here.
        /// </summary>
        protected virtual void FilterResponse()
        {
            _response = _response.Trim();
            _response = _response.Replace("\n", "");
            _response = _response.Replace("</ERSP>", "");
            _response = _response.Replace("<ERSP>", "");
        }

        /// <summary>
        /// Wraps a command for the baseband as bbcmd "&lt;command&gt;", for example bbcmd
        /// "show_version". Quotes inside the command are not escaped.
        /// </summary>
        protected string GetBasebandCommand(string _command)
        {
            return string.Format("bbcmd \"{0}\"", _command);
        }
    }
}
