using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Threading;

namespace UtilLib
{
    /// <summary>
    /// One command and its reply over the host's serial link (Util.mNxpSerialPort, opened by the
    /// caller). The device ends each message with &lt;EOF&gt;; log messages (&lt;LOG&gt;,
    /// &lt;ELOG&gt;, &lt;HT_LOG&gt;) may come before the reply. The port is polled, since Mono's
    /// SerialPort raises no DataReceived.
    /// </summary>
    public class EmbeddedSerialStateMachine
    {
        /// <summary>
        /// Sends aCommand with "\r" and waits up to aTimeOut ms for the reply. The lists are
        /// cleared first; aEventResponse then holds every message received, each ending in
        /// &lt;EOF&gt;, aErrorResponse those that report an error (ERR...), aReturnResponse the
        /// reply. OK once the reply came, whatever it says; ERROR when the port is not open,
        /// ERROR_TX_CMD_FAIL or ERROR_RX_CMD_FAIL when the port fails, ERROR_TIMEOUT_OCCUR when no
        /// reply came, ERROR_CODE_TASK_ABORTED when aBackgroundWorker was cancelled.
        /// </summary>
        public ERROR_CODE SendCommandAndGetResponse(BackgroundWorker aBackgroundWorker, string aCommand, int aTimeOut, ref ArrayList aEventResponse, ref ArrayList aErrorResponse, ref ArrayList aReturnResponse)
        {
            byte[] lCommand = Encoding.ASCII.GetBytes(aCommand + "\r");
            return SendAndGetResponse(aBackgroundWorker, lCommand, aTimeOut, ref aEventResponse, ref aErrorResponse, ref aReturnResponse);
        }

        /// <summary>
        /// Sends a binary frame as it is and waits for the device's reply, left in aResponse. OK
        /// only when the device took the frame: a reply that reports an error gives
        /// ERROR_RX_CMD_FAIL. The other results as for a text command.
        /// </summary>
        public ERROR_CODE SendCommandAndGetResponse(BackgroundWorker aBackgroundWorker, byte[] aFrame, int aTimeOut, ref ArrayList aResponse)
        {
            ArrayList lEventResponse = new ArrayList();
            ArrayList lErrorResponse = new ArrayList();
            ERROR_CODE lResult = SendAndGetResponse(aBackgroundWorker, aFrame, aTimeOut, ref lEventResponse, ref lErrorResponse, ref aResponse);
            if ((lResult == ERROR_CODE.OK) && (lErrorResponse.Count > 0))
            {
                lResult = ERROR_CODE.ERROR_RX_CMD_FAIL;
            }
            return lResult;
        }

        private ERROR_CODE SendAndGetResponse(BackgroundWorker aBackgroundWorker, byte[] aData, int aTimeOut, ref ArrayList aEventResponse, ref ArrayList aErrorResponse, ref ArrayList aReturnResponse)
        {
            aEventResponse.Clear();
            aErrorResponse.Clear();
            aReturnResponse.Clear();

            System.IO.Ports.SerialPort lPort = Util.mNxpSerialPort;
            if ((lPort == null) || (lPort.IsOpen == false))
            {
                return ERROR_CODE.ERROR;
            }
            try
            {
                lPort.Write(aData, 0, aData.Length);
            }
            catch (Exception e)
            {
                Util.LogException(ref e);
                return ERROR_CODE.ERROR_TX_CMD_FAIL;
            }

            byte[] lBuffer = new byte[4096];
            string lReceived = "";
            ArrayList lMessages = new ArrayList();
            DateTime lEndTime = DateTime.Now.AddMilliseconds(aTimeOut);
            while (DateTime.Now < lEndTime)
            {
                if ((aBackgroundWorker != null) && aBackgroundWorker.CancellationPending)
                {
                    return ERROR_CODE.ERROR_CODE_TASK_ABORTED;
                }
                int lCount = 0;
                try
                {
                    lCount = lPort.BytesToRead;
                    if (lCount > 0)
                    {
                        lCount = lPort.Read(lBuffer, 0, Math.Min(lCount, lBuffer.Length));
                    }
                }
                catch (Exception e)
                {
                    Util.LogException(ref e);
                    return ERROR_CODE.ERROR_RX_CMD_FAIL;
                }
                if (lCount == 0)
                {
                    Thread.Sleep(1);
                    continue;
                }

                // What follows the last <EOF> stays in lReceived until the rest of it comes.
                lReceived += Encoding.ASCII.GetString(lBuffer, 0, lCount);
                Util.ChoppString(lReceived, "<EOF>", ref lMessages, ref lReceived);
                bool lReplied = false;
                foreach (string lPiece in lMessages)
                {
                    string lMessage = lPiece.Trim();
                    if (lMessage == "")
                    {
                        continue;
                    }
                    lMessage = lMessage + "<EOF>";
                    aEventResponse.Add(lMessage);
                    if (lMessage.IndexOf("ERR") != -1)
                    {
                        aErrorResponse.Add(lMessage);
                    }
                    if (lMessage.IndexOf("LOG>") == -1)
                    {
                        aReturnResponse.Add(lMessage);
                        lReplied = true;
                    }
                }
                if (lReplied)
                {
                    return ERROR_CODE.OK;
                }
            }
            return ERROR_CODE.ERROR_TIMEOUT_OCCUR;
        }
    }
}
