/*
 * Event argument and handler types that carry one FTDI device info node; the constructor creates
 * the node, so device is not null until code replaces it.
 */
using System;
using FTD2XX_NET;

namespace UtilLib
{
    public class CyclopsDetectorEventArgs : EventArgs
    {
        #region Public Instance Fields
        public FTDI.FT_DEVICE_INFO_NODE device;
        #endregion
        public CyclopsDetectorEventArgs()
        {
            device = new FTDI.FT_DEVICE_INFO_NODE();
        }
    }

    public delegate void CyclopsDetectorEventHandler(object sender, CyclopsDetectorEventArgs e);   

}
