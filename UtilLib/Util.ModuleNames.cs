/*
 * Builds outgoing command frames, writes raw bytes to a serial port, maps firmware and host
 * debug-module identifiers to short prefixes with display colours and enabled flags, and wraps
 * detection of and transfers to a WinUSB device. The frame builder nests a 16-byte little-endian
 * inner header and the payload inside a big-endian outer wrapper, then appends a 16-bit additive
 * checksum. The embedded lookups test flag bits in one fixed order, and the host lookups match
 * exact enum values. Both sets read their colour and enabled flag by position from
 * mEmbeddedModuleName or mHostModuleName, so InitEmbeddedModuleList and InitHostModuleList must
 * have filled those lists first. The USB methods share the static myDeviceDetected, myWinUsbDevice
 * and mUSB_GUIHandle, so a successful USB_FindSB92xxDevice has to come before any transfer.
 */
#define TUSB_MODE
#define read16BitData
#define updatedUSBApi
#define eventNotification
#define newInterface
#define newLUSBAPI

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
//To include transfer delay - time stamp
using System.Management;
using System.Collections;
using System.IO.Ports;

//For FTDI cat.
using FTD2XX_NET;

namespace UtilLib
{
    public partial class Util
    {
        #region static methods

        /// This function will add header bytes to the input list containing required information of byte-to-load data.
        ///The output list will have dispatcher specific sync byte, header bytes followed by input data.
        /// Arguments:
        /// aOpCode == OpCode of the received frame to synthesize the dispatcher format.
        /// aBuffer == byte array which has non dispatcher formatted data.
        /// aResultList == byte list to hold the output dispatcher formatted data.
        public static void GetInDispatcherFormatForNxp(uint aOpCode, ref byte[] aBuffer, ref ArrayList aResultList)
        {
            uint lOpCode = aOpCode;
            int lLength = aBuffer.Length;
            // lId1 and lId2 are fixed at 0 and 1 and go into the inner header as the third and
            // fourth little-endian words, so every frame carries 00 00 00 00 01 00 00 00 at those
            // positions.
            int lId1 = 0x00;
            Int32 lId2 = 0x01;
            byte lTempByte = 0;
            // Receives only the low 16 bits of the running int sum; the sum itself is kept in
            // lDmaChecksumAwDen further down.
            ushort lDmaChecksum = 0x0000;

            // The caller's list is emptied first so it holds exactly one frame afterwards; a null
            // aBuffer has already thrown at the Length read above, before the list is touched.
            aResultList.Clear();
            // The inner header is four 32-bit words, each written least significant byte first:
            // opcode, payload length, lId1, lId2. For example, opcode 0x12345678 is emitted as 78
            // 56 34 12.
            ArrayList lHeader = new ArrayList();
            lHeader.Add((byte)((lOpCode >> 0) & 0x00FF));
            lHeader.Add((byte)((lOpCode >> 8) & 0x00FF));
            lHeader.Add((byte)((lOpCode >> 16) & 0x00FF));
            lHeader.Add((byte)((lOpCode >> 24) & 0x00FF));
            // The payload length comes straight from aBuffer.Length, so a 10-byte buffer gives 0A
            // 00 00 00 here.
            lHeader.Add((byte)((lLength >> 0) & 0x00FF));
            lHeader.Add((byte)((lLength >> 8) & 0x00FF));
            lHeader.Add((byte)((lLength >> 16) & 0x00FF));
            lHeader.Add((byte)((lLength >> 24) & 0x00FF));
            lHeader.Add((byte)((lId1 >> 0) & 0x00FF));
            lHeader.Add((byte)((lId1 >> 8) & 0x00FF));
            lHeader.Add((byte)((lId1 >> 16) & 0x00FF));
            lHeader.Add((byte)((lId1 >> 24) & 0x00FF));
            lHeader.Add((byte)((lId2 >> 0) & 0x00FF));
            lHeader.Add((byte)((lId2 >> 8) & 0x00FF));
            lHeader.Add((byte)((lId2 >> 16) & 0x00FF));
            lHeader.Add((byte)((lId2 >> 24) & 0x00FF));

            // The payload is appended after the 16 header bytes, so lHeader.Count ends up as 16 +
            // aBuffer.Length and that count drives the outer length field.
            for (int i = 0; i < aBuffer.Length; i++)
            {
                lHeader.Add(aBuffer[i]);
            }
            // Both outer words are fixed at 5. Unlike the inner header, they are written most
            // significant byte first.
            uint lHeaderLen = 5;
            uint lResultListLen = 5;

            ArrayList lRestOfHeader = new ArrayList();
            // Big-endian order: the value 5 becomes 00 00 00 05, and the eight bytes of
            // lRestOfHeader are 00 00 00 05 00 00 00 05.
            lRestOfHeader.Add((byte)((lHeaderLen >> 24) & 0x00FF));
            lRestOfHeader.Add((byte)((lHeaderLen >> 16) & 0x00FF));
            lRestOfHeader.Add((byte)((lHeaderLen >> 8) & 0x00FF));
            lRestOfHeader.Add((byte)((lHeaderLen >> 0) & 0x00FF));
            lRestOfHeader.Add((byte)((lResultListLen >> 24) & 0x00FF));
            lRestOfHeader.Add((byte)((lResultListLen >> 16) & 0x00FF));
            lRestOfHeader.Add((byte)((lResultListLen >> 8) & 0x00FF));
            lRestOfHeader.Add((byte)((lResultListLen >> 0) & 0x00FF));
            {
                // The running sum starts at 0x55, the same value as the first byte emitted, so
                // that leading byte counts toward the checksum along with every byte that follows
                // except the two checksum bytes.
                int lDmaChecksumAwDen = 0x55;
                aResultList.Add((byte)0x55);

                // Each of the eight fixed outer bytes is added to the sum and copied to the output
                // in the same order.
                foreach (byte lData in lRestOfHeader)
                {
                    lDmaChecksumAwDen += lData;
                    aResultList.Add(lData);
                }
                {
                    // The outer length is the inner header plus payload, written big-endian. A
                    // 10-byte payload gives 16 + 10 = 26, emitted as 00 00 00 1A, and each of
                    // these four bytes is also summed.
                    int lLen = lHeader.Count;

                    lTempByte = (byte)((lLen >> 24) & 0x00FF);
                    lDmaChecksumAwDen += lTempByte;
                    aResultList.Add(lTempByte);

                    lTempByte = (byte)((lLen >> 16) & 0x00FF);
                    lDmaChecksumAwDen += lTempByte;
                    aResultList.Add(lTempByte);

                    lTempByte = (byte)((lLen >> 8) & 0x00FF);
                    lDmaChecksumAwDen += lTempByte;
                    aResultList.Add(lTempByte);

                    lTempByte = (byte)((lLen >> 0) & 0x00FF);
                    lDmaChecksumAwDen += lTempByte;
                    aResultList.Add(lTempByte);

                    // The inner header and payload bytes are summed and copied last, so the
                    // finished frame is 1 + 8 + 4 + 16 + n + 2 = 31 + n bytes for an n-byte
                    // payload.
                    foreach (byte lData in lHeader)
                    {
                        lDmaChecksumAwDen += lData;
                        aResultList.Add(lData);
                    }
                    {
                        // Only the low 16 bits of the sum are kept, written high byte first.
                        // Worked case with opcode 0 and an empty buffer: 0x55 (85) + 10 from the
                        // two 5s + 16 from the length bytes + 1 from lId2 = 112 = 0x70, so the
                        // frame ends with 00 70.
                        lDmaChecksum = (ushort)((lDmaChecksumAwDen) & 0x0000FFFF);

                        lTempByte = (byte)((lDmaChecksum >> 8) & 0x00FF);
                        aResultList.Add(lTempByte);

                        lTempByte = (byte)((lDmaChecksum >> 0) & 0x00FF);
                        aResultList.Add(lTempByte);
                    }
                }
            }
        }

        /// <summary>
        /// <Writes data on com port>
        /// </summary>
        /// <param name="aCommPort"></param>
        /// <param name="aBuffer"></param>
        public static void Tx2CommPort(System.IO.Ports.SerialPort aCommPort, ref byte[] aBuffer)
        {
            // Sends the entire array from offset 0. SerialPort.Write throws if the port is not
            // open or the buffer is null; nothing here catches that, so the exception reaches the
            // caller.
            aCommPort.Write(aBuffer, 0, aBuffer.Length);
        }

        /// <summary>
        /// <Writes the specifed number of type byte to this port using the encoding for this port's System.IO.Ports.SerialPort.Encoding>
        /// </summary>
        /// <param name="aCommPort"></param>
        /// <param name="aBuffer"></param>
        /// <param name="aLength"></param>
        public static void Tx2CommPort(System.IO.Ports.SerialPort aCommPort, ref byte[] aBuffer, int aLength)
        {
            // Sends only the first aLength bytes. An aLength larger than the array makes
            // SerialPort.Write throw rather than send a partial frame.
            aCommPort.Write(aBuffer, 0, aLength);
        }

        /// <summary>
        /// <Writes aLength bytes to the serial port using the data from buffer. The data is written beginning at offset aFromIndex.>
        /// </summary>
        /// <param name="aCommPort"></param>
        /// <param name="aBuffer"></param>
        /// <param name="aFromIndex"></param>
        /// <param name="aLength"></param>
        public static void Tx2CommPort(System.IO.Ports.SerialPort aCommPort, ref byte[] aBuffer, int aFromIndex, int aLength)
        {
            // aFromIndex plus aLength must stay within aBuffer, or SerialPort.Write throws before
            // anything is sent.
            aCommPort.Write(aBuffer, aFromIndex, aLength);
        }

        #region Methods related to INFRA

        /// <summary>
        /// We dont have any information about the bit in 32 bit Debug Output. So we filter the Debug Print out using the module Name Present.
        /// The methods named GetEmbeddedModuleName, InitEmbeddedModuleList, Get/IsColorForEmbeddedModule aims at the problem.
        /// This function find the module name string
        /// This function is also changed to include new AWK module names
        /// </summary>
        /// <param name="aModuleId"></param>
        /// <returns></returns>
        public static string GetEmbeddedModuleName(int aModuleId)
        {
            // Flags are tested in a fixed order and the first set bit wins, so an id with several
            // listed bits set gets the prefix of whichever flag is tested earliest. This order, in
            // groups of error, info, debug and data, matches the positions 0 to 31 that
            // InitEmbeddedModuleList creates.
            if ((aModuleId & DBG_GEN_ERR) != 0)
                return "GENE:";
            else if ((aModuleId & DBG_GEN_INFO) != 0)
                return "GENI:";
            else if ((aModuleId & DBG_GEN_DBG) != 0)
                return "GEND:";
            else if ((aModuleId & DBG_GEN_DATA) != 0)
                return "GENA:";

            else if ((aModuleId & DBG_AVC_ERR) != 0)
                return "BAVE:";
            else if ((aModuleId & DBG_AVC_INFO) != 0)
                return "BAVI:";
            else if ((aModuleId & DBG_AVC_DBG) != 0)
                return "BAVD:";
            else if ((aModuleId & DBG_AVC_DATA) != 0)
                return "BAVA:";

            else if ((aModuleId & DBG_UMAC_ERR) != 0)
                return "UMAE:";
            else if ((aModuleId & DBG_UMAC_INFO) != 0)
                return "UMAI:";
            else if ((aModuleId & DBG_UMAC_DBG) != 0)
                return "UMAD:";
            else if ((aModuleId & DBG_UMAC_DATA) != 0)
                return "UMAA:";

            else if ((aModuleId & DBG_CEC_ERR) != 0)
                return "CECE:";
            else if ((aModuleId & DBG_CEC_INFO) != 0)
                return "CECI:";
            else if ((aModuleId & DBG_CEC_DBG) != 0)
                return "CECD:";
            else if ((aModuleId & DBG_CEC_DATA) != 0)
                return "CECA:";

            else if ((aModuleId & DBG_DTCP_ERR) != 0)
                return "SECE:";
            else if ((aModuleId & DBG_DTCP_INFO) != 0)
                return "SECI:";
            else if ((aModuleId & DBG_DTCP_DBG) != 0)
                return "SECD:";
            else if ((aModuleId & DBG_DTCP_DATA) != 0)
                return "SECA:";

            else if ((aModuleId & DBG_HOST_BUBBLE_ERR) != 0)
                return "HOBE:";
            else if ((aModuleId & DBG_HOST_BUBBLE_INFO) != 0)
                return "HOBI:";
            else if ((aModuleId & DBG_HOST_BUBBLE_DBG) != 0)
                return "HOBD:";
            else if ((aModuleId & DBG_HOST_BUBBLE_DATA) != 0)
                return "HOBA:";

            else if ((aModuleId & DBG_HDMI_ERR) != 0)
                return "HMIE:";
            else if ((aModuleId & DBG_HDMI_INFO) != 0)
                return "HMII:";
            else if ((aModuleId & DBG_HDMI_DBG) != 0)
                return "HMID:";
            else if ((aModuleId & DBG_HDMI_DATA) != 0)
                return "HMIA:";

            else if ((aModuleId & DBG_LMAC_ERR) != 0)
                return "LMAE:";
            else if ((aModuleId & DBG_LMAC_INFO) != 0)
                return "LMAI:";
            else if ((aModuleId & DBG_LMAC_DBG) != 0)
                return "LMAD:";
            else if ((aModuleId & DBG_LMAC_DATA) != 0)
                return "LMAA:";

            // No listed bit set, including aModuleId 0, yields the empty string, which callers can
            // use to tell that no prefix was found.
            return "";
        }

        /// <summary>
        /// The order of these 32 Add calls fixes the list positions that the other lookups index by
        /// number: GEN 0-3, BAV 4-7, UMA 8-11, CEC 12-15, SEC 16-19, HOB 20-23, HMI 24-27, LMA
        /// 28-31. Reordering, inserting or removing an entry shifts the colour and enabled flag for
        /// every later prefix.
        /// </summary>
        public static void InitEmbeddedModuleList()
        {
            //Make sure you initialize the array before Adding the modules
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("GENE:", Color.Ivory, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("GENI:", Color.Ivory, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("GEND:", Color.Ivory, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("GENA:", Color.Ivory, true));
            
            // Position 4 is the start of the second block. Each block of four uses one colour for
            // its error, info, debug and data entries, so colour depends only on the module group.
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("BAVE:", Color.LightCoral, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("BAVI:", Color.LightCoral, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("BAVD:", Color.LightCoral, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("BAVA:", Color.LightCoral, true));

            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("UMAE:", Color.LightGreen, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("UMAI:", Color.LightGreen, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("UMAD:", Color.LightGreen, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("UMAA:", Color.LightGreen, true));

            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("CECE:", Color.LightSkyBlue, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("CECI:", Color.LightSkyBlue, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("CECD:", Color.LightSkyBlue, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("CECA:", Color.LightSkyBlue, true));

            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("SECE:", Color.LightYellow, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("SECI:", Color.LightYellow, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("SECD:", Color.LightYellow, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("SECA:", Color.LightYellow, true));

            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HOBE:", Color.LightGray, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HOBI:", Color.LightGray, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HOBD:", Color.LightGray, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HOBA:", Color.LightGray, true));

            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HMIE:", Color.LightSeaGreen, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HMII:", Color.LightSeaGreen, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HMID:", Color.LightSeaGreen, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("HMIA:", Color.LightSeaGreen, true));
            // The LMA block takes positions 28 to 31, the last indices used by
            // IsEmbeddedModuleEnabled and the colour overload of GetEmbeddedModuleName.
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("LMAE:", Color.LightGoldenrodYellow, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("LMAI:", Color.LightGoldenrodYellow, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("LMAD:", Color.LightGoldenrodYellow, true));
            mEmbeddedModuleName.Add(new ModuleNameWithColorViewEnabled("LMAA:", Color.LightGoldenrodYellow, true));
        }

//Following Method is to retrieve the color for the module from the modulename list
        ///Should be only called when the getmoduleName has found a module name.
        public static Color GetColorForEmbeddedModule(int aOffset)
        {
            // Reads the stored colour at aOffset by position. It relies on InitEmbeddedModuleList
            // having run, and an offset beyond the entries added cannot resolve to a colour.
            return ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[aOffset]).mModuleColor;
        }

//Following Method is to retrieve the color for the module from the host modulename list
        public static Color GetColorForHostModule(int aOffset)
        {
            // Same positional lookup on the host list, whose positions 0 to 7 are set by the order
            // of the calls in InitHostModuleList.
            return ((ModuleNameWithColorViewEnabled)mHostModuleName[aOffset]).mModuleColor;
        }

//Following method is to know if the color is enabled!
        public static bool IsEmbeddedModuleEnabled(int aModuleId)
        {
            // Starts as true, so an id that matches none of the listed flags is reported as
            // enabled and its output is not filtered out.
            bool lEnabled = true;
            // This chain uses the same order as GetEmbeddedModuleName, so for any id the enabled
            // flag read here belongs to the same entry whose prefix that method returns.
            if ((aModuleId & DBG_GEN_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[0]).mEnabled;
            }
            else if ((aModuleId & DBG_GEN_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[1]).mEnabled;
            }
            else if ((aModuleId & DBG_GEN_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[2]).mEnabled;
            }
            else if ((aModuleId & DBG_GEN_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[3]).mEnabled;
            }
            else if ((aModuleId & DBG_AVC_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[4]).mEnabled;
            }
            else if ((aModuleId & DBG_AVC_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[5]).mEnabled;
            }
            else if ((aModuleId & DBG_AVC_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[6]).mEnabled;
            }
            else if ((aModuleId & DBG_AVC_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[7]).mEnabled;
            }
            else if ((aModuleId & DBG_UMAC_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[8]).mEnabled;
            }
            else if ((aModuleId & DBG_UMAC_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[9]).mEnabled;
            }
            else if ((aModuleId & DBG_UMAC_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[10]).mEnabled;
            }
            else if ((aModuleId & DBG_UMAC_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[11]).mEnabled;
            }
            else if ((aModuleId & DBG_CEC_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[12]).mEnabled;
            }
            else if ((aModuleId & DBG_CEC_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[13]).mEnabled;
            }
            else if ((aModuleId & DBG_CEC_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[14]).mEnabled;
            }
            else if ((aModuleId & DBG_CEC_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[15]).mEnabled;
            }
            else if ((aModuleId & DBG_DTCP_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[16]).mEnabled;
            }
            else if ((aModuleId & DBG_DTCP_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[17]).mEnabled;
            }
            else if ((aModuleId & DBG_DTCP_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[18]).mEnabled;
            }
            else if ((aModuleId & DBG_DTCP_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[19]).mEnabled;
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[20]).mEnabled;
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[21]).mEnabled;
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[22]).mEnabled;
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[23]).mEnabled;
            }
            else if ((aModuleId & DBG_HDMI_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[24]).mEnabled;
            }
            else if ((aModuleId & DBG_HDMI_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[25]).mEnabled;
            }
            else if ((aModuleId & DBG_HDMI_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[26]).mEnabled;
            }
            else if ((aModuleId & DBG_HDMI_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[27]).mEnabled;
            }
            else if ((aModuleId & DBG_LMAC_ERR) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[28]).mEnabled;
            }
            else if ((aModuleId & DBG_LMAC_INFO) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[29]).mEnabled;
            }
            else if ((aModuleId & DBG_LMAC_DBG) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[30]).mEnabled;
            }
            else if ((aModuleId & DBG_LMAC_DATA) != 0)
            {
                lEnabled = ((ModuleNameWithColorViewEnabled)mEmbeddedModuleName[31]).mEnabled;
            }
            // The result reflects only the first matching flag; other bits set in the same id have
            // no effect on it.
            return lEnabled;
        }

        //This method fill the color for the input module name
        public static string GetEmbeddedModuleName(int aModuleId, ref Color aColor)
        {
            // Each branch fetches the colour at the position of its prefix before returning. If no
            // flag matches, no branch assigns aColor, so the caller's previous colour is left as
            // it was.
            if ((aModuleId & DBG_GEN_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(0);
                return "GENE:";
            }
            else if ((aModuleId & DBG_GEN_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(1);
                return "GENI:";
            }
            else if ((aModuleId & DBG_GEN_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(2);
                return "GEND:";
            }
            else if ((aModuleId & DBG_GEN_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(3);
                return "GENA:";
            }
            #region New section of embedded SW- hooks present in gen_aks
            else if ((aModuleId & DBG_AVC_ERR) != 0)
            {
                // Positions 4 to 7 belong to the BAV group; every following group moves on by
                // four, in step with InitEmbeddedModuleList.
                aColor = Util.GetColorForEmbeddedModule(4);
                return "BAVE:";
            }
            else if ((aModuleId & DBG_AVC_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(5);
                return "BAVI:";
            }
            else if ((aModuleId & DBG_AVC_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(6);
                return "BAVD:";
            }
            else if ((aModuleId & DBG_AVC_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(7);
                return "BAVA:";
            }

            else if ((aModuleId & DBG_UMAC_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(8);
                return "UMAE:";
            }
            else if ((aModuleId & DBG_UMAC_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(9);
                return "UMAI:";
            }
            else if ((aModuleId & DBG_UMAC_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(10);
                return "UMAD:";
            }
            else if ((aModuleId & DBG_UMAC_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(11);
                return "UMAA:";
            }

            else if ((aModuleId & DBG_CEC_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(12);
                return "CECE:";
            }
            else if ((aModuleId & DBG_CEC_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(13);
                return "CECI:";
            }
            else if ((aModuleId & DBG_CEC_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(14);
                return "CECD:";
            }
            else if ((aModuleId & DBG_CEC_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(15);
                return "CECA:";
            }

            else if ((aModuleId & DBG_DTCP_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(16);
                return "SECE:";
            }
            else if ((aModuleId & DBG_DTCP_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(17);
                return "SECI:";
            }
            else if ((aModuleId & DBG_DTCP_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(18);
                return "SECD:";
            }
            else if ((aModuleId & DBG_DTCP_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(19);
                return "SECA:";
            }

            else if ((aModuleId & DBG_HOST_BUBBLE_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(20);
                return "HOBE:";
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(21);
                return "HOBI:";
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(22);
                return "HOBD:";
            }
            else if ((aModuleId & DBG_HOST_BUBBLE_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(23);
                return "HOBA:";
            }

            else if ((aModuleId & DBG_HDMI_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(24);
                return "HMIE:";
            }
            else if ((aModuleId & DBG_HDMI_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(25);
                return "HMII:";
            }
            else if ((aModuleId & DBG_HDMI_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(26);
                return "HMID:";
            }
            else if ((aModuleId & DBG_HDMI_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(27);
                return "HMIA:";
            }

            else if ((aModuleId & DBG_LMAC_ERR) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(28);
                return "LMAE:";
            }
            else if ((aModuleId & DBG_LMAC_INFO) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(29);
                return "LMAI:";
            }
            else if ((aModuleId & DBG_LMAC_DBG) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(30);
                return "LMAD:";
            }
            else if ((aModuleId & DBG_LMAC_DATA) != 0)
            {
                aColor = Util.GetColorForEmbeddedModule(31);
                return "LMAA:";
            }
            #endregion New section of embedded SW- hooks present in gen_aks
            // Falls through with "" and leaves aColor unchanged, which is unlike the host
            // overload, where aColor is reset to White first.
            return "";
        }

        //Host side module names setup
        public static string GetHostModuleName(int aModuleId)
        {
            // Host ids are matched as exact values through the switch, not as flag bits. An
            // unknown id returns "UNK", which has no trailing colon, while every known prefix ends
            // with one.
            string lModuleName = "UNK";
            switch (aModuleId)
            {
                case (int)(HostRxNotification.eCTL_TASK):
                    {
                        lModuleName = "HCTL:";
                        break;
                    }
                case (int)(HostRxNotification.eCEC_TASK):
                    {
                        lModuleName = "HCEC:";
                        break;
                    }
                case (int)(HostRxNotification.eDEBUG_TASK):
                    {
                        lModuleName = "DBUG:";
                        break;
                    }
                case (int)(HostRxNotification.eHDCP_TASK):
                    {
                        lModuleName = "HAVC:";
                        break;
                    }
                case (int)(HostRxNotification.eDRIVER):
                    {
                        lModuleName = "DRVR:";
                        break;
                    }
                case (int)(HostRxNotification.eHDMI_TASK):
                    {
                        lModuleName = "HDMI:";
                        break;
                    }
                case (int)(HostRxNotification.eOSSV_TASK):
                    {
                        lModuleName = "OSSV:";
                        break;
                    }
                case (int)(HostRxNotification.eWIHD_TASK):
                    {
                        lModuleName = "WIHD:";
                        break;
                    }
                default:
                    {
                        break;

                    }
            }
            return lModuleName;
        }
        //This method fill the color for the input module name on the host side
        public static string GetHostModuleName(int aModuleId, ref Color aColor)
        {
            string lModuleName = "UNK";
            // aColor is reset to White before the switch, so an unknown id comes back White with
            // "UNK" instead of keeping the caller's earlier colour.
            aColor = Color.White;
            switch (aModuleId)
            {
                case (int)(HostRxNotification.eCTL_TASK):
                    {
                        // Each case reads position 0 to 7 in the host list, and these positions
                        // must stay in the same order as the Add calls in InitHostModuleList.
                        aColor = Util.GetColorForHostModule(0);
                        lModuleName = "HCTL:";
                        break;
                    }
                case (int)(HostRxNotification.eCEC_TASK):
                    {
                        aColor = Util.GetColorForHostModule(1);
                        lModuleName = "HCEC:";
                        break;
                    }
                case (int)(HostRxNotification.eDEBUG_TASK):
                    {
                        aColor = Util.GetColorForHostModule(2);
                        lModuleName = "DBUG:";
                        break;
                    }
                case (int)(HostRxNotification.eHDCP_TASK):
                    {
                        aColor = Util.GetColorForHostModule(3);
                        lModuleName = "HAVC:";
                        break;
                    }
                case (int)(HostRxNotification.eDRIVER):
                    {
                        aColor = Util.GetColorForHostModule(4);
                        lModuleName = "DRVR:";
                        break;
                    }
                case (int)(HostRxNotification.eHDMI_TASK):
                    {
                        aColor = Util.GetColorForHostModule(5);
                        lModuleName = "HDMI:";
                        break;
                    }
                case (int)(HostRxNotification.eOSSV_TASK):
                    {
                        aColor = Util.GetColorForHostModule(6);
                        lModuleName = "OSSV:";
                        break;
                    }
                case (int)(HostRxNotification.eWIHD_TASK):
                    {
                        aColor = Util.GetColorForHostModule(7);
                        lModuleName = "WIHD:";
                        break;
                    }
                default:
                    {
                        break;

                    }
            }
            return lModuleName;
        }
        public static bool IsHostModuleEnabled(int aModuleId)
        {
            // Defaults to true, so host ids outside the eight listed cases are always treated as
            // enabled.
            bool lEnabled = true;
            switch (aModuleId)
            {
                case (int)(HostRxNotification.eCTL_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[0]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eCEC_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[1]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eDEBUG_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[2]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eHDCP_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[3]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eDRIVER):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[4]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eHDMI_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[5]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eOSSV_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[6]).mEnabled;
                        break;
                    }
                case (int)(HostRxNotification.eWIHD_TASK):
                    {
                        lEnabled = ((ModuleNameWithColorViewEnabled)mHostModuleName[7]).mEnabled;
                        break;
                    }
                default:
                    {
                        break;

                    }
            }
            return lEnabled;
        }
        /// <summary>
        /// Positions 0 to 7 hold HCTL, HCEC, DBUG, HAVC, DRVR, HDMI, OSSV and WIHD, matching the
        /// case order in the host switches. HCEC and HAVC share HotPink, so colour alone does not
        /// tell them apart.
        /// </summary>
        public static void InitHostModuleList()
        {
            //Make sure you initialize the array before Adding the modules
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("HCTL:", Color.Yellow, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("HCEC:", Color.HotPink, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("DBUG:", Color.Ivory, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("HAVC:", Color.HotPink, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("DRVR:", Color.Khaki, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("HDMI:", Color.LightBlue, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("OSSV:", Color.LightCoral, true));
            mHostModuleName.Add(new ModuleNameWithColorViewEnabled("WIHD:", Color.LightCyan, true));

        }
        #endregion

        /// <summary>
        /// <Look for a device with the specified GUID and serial number. If found, try to get a device handle from it.>
        /// </summary>
        /// <returns>
        /// True if the device handle is obtained, False if not.</returns>

        public static Boolean USB_FindSB92xxDevice(IntPtr aHandle, string aSerialNo)
        {
            Boolean result;

            string lDevicePathName = "";
            // The handle is stored before any other step, because the instance control-transfer
            // methods pass mUSB_GUIHandle back into this method.
            mUSB_GUIHandle = aHandle;
            try
            {
                // If a device is already flagged as detected, the search is skipped and true is
                // returned at once, so aSerialNo is not checked again on later calls.
                if (!(myDeviceDetected))
                {
                    Boolean lDeviceAccessSuccessfull;

                    // The GUID is parsed from a string on every search; a malformed string throws,
                    // and that exception is caught below, so the method returns false.
                    System.Guid lGuid = new System.Guid(WINUSB_DEMO_GUID_STRING);
                    //Get a handle to the device.
                    result = myDeviceManagement.FindDeviceFromGuid(lGuid, aSerialNo, ref lDevicePathName);

                    if (result == true)
                    {
                        // A device path was found for this GUID and serial number; opening a
                        // handle on it decides whether the device counts as detected.
                        lDeviceAccessSuccessfull = myWinUsbDevice.GetDeviceHandle(lDevicePathName);

                        if (lDeviceAccessSuccessfull == true)
                        {
                            myDeviceDetected = true;
                            myDevicePathName = lDevicePathName;
                        }
                        else
                        {
                            // When the path was found but the handle could not be opened, the flag
                            // is cleared and CloseDeviceHandle is called on the wrapper.
                            myDeviceDetected = false;
                            myWinUsbDevice.CloseDeviceHandle();
                        }
                    }
                    
                    // If the device opened, the result of InitializeDevice replaces the flag, so a
                    // device that opens but fails initialisation is reported as not detected.
                    if (myDeviceDetected)
                    {
                        myDeviceDetected = myWinUsbDevice.InitializeDevice();
                    }
                    else
                    {
                        Console.WriteLine("USB_FindSB92xxDevice::Device not found.");
                    }
                }

                return myDeviceDetected;
            }
            catch (Exception e)
            {
                // An exception is logged and false is returned, but myDeviceDetected keeps
                // whatever value it had when the exception was thrown.
                LogException(ref e);
            }
            return false;
        }
        /// <summary>
        /// Output can be used in subsequent GUI call to see device speed.
        /// No invocation for DoEvents, as that temporarily breaks lock-sbased polling loops.
        /// </summary>
        /// <param name="aResult"></param>
        public static void USB_GetDeviceSpeed
          (ref string aResult)
        {
            // Starts empty so that speed codes other than 1, 2 and 3 leave aResult as "".
            aResult = "";
            // The speed is queried again first, so myDevInfo.devicespeed is read after a fresh
            // query, not from an earlier one.
            myWinUsbDevice.QueryDeviceSpeed();
            switch (myWinUsbDevice.myDevInfo.devicespeed)
            {
                case 1:
                    aResult = "low";
                    break;
                case 2:
                    aResult = "full";
                    break;
                case 3:
                    aResult = "high";
                    break;
                default:
                    break;
            }
        }

        public static void USB_GetDeviceSpeed(ref int aResult)
        {
            myWinUsbDevice.QueryDeviceSpeed();
            // Returns the raw speed code without mapping it, so callers get the same 1, 2 or 3
            // that the string overload turns into text.
            aResult = (int)(myWinUsbDevice.myDevInfo.devicespeed);
        }

        /// <summary>
        /// The following 2 functions are USB's 2-byte RD/WR functions,
        ///  which we won't be using for DBG port.
        /// </summary>
        /// <param name="aSerialNo"></param>
        /// <returns>
        /// True if the device detected  False if not.
        /// </returns>

        private Boolean InitiateControlOutTransfer(string aSerialNo, ushort aData)
        {
            // These instance methods use only static state, so every instance shares one detection
            // flag and one device wrapper.
            Boolean lResult = false;

            byte[] lData = new byte[2];
            try
            {
                // Detection runs again on each transfer; it returns at once when a device is
                // already flagged, so this costs little after the first success.
                myDeviceDetected = USB_FindSB92xxDevice(mUSB_GUIHandle, aSerialNo);
                if (myDeviceDetected)
                {
                    // The 16-bit value is split least significant byte first, so 0x1234 is sent as
                    // 34 12.
                    lData[0] = (byte)((aData) & 0xFF);
                    lData[1] = (byte)((aData >> 8) & 0xFF);
                    if (myWinUsbDevice.Do_Control_Write_Transfer(lData))
                    {
                        lResult = true;
                    }
                    else
                    {
                        // A failed write clears the flag, which makes the next call search for and
                        // open the device again.
                        myDeviceDetected = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return lResult;
        }

        private Boolean InitiateControlInTransfer(ref ushort aResult, string aSerialNo)
        {
            Boolean lResult = false;
            byte[] lData = new byte[2];
            try
            {
                myDeviceDetected = USB_FindSB92xxDevice(mUSB_GUIHandle, aSerialNo);
                if (myDeviceDetected)
                {
                    if (myWinUsbDevice.Do_Control_Read_Transfer(ref lData))
                    {
                        // The bytes are recombined little-endian, so 34 12 becomes 0x1234. On a
                        // failed read aResult is left unchanged and false is returned.
                        aResult = (ushort)((lData[0] | (lData[1] << 8)));
                        lResult = true;
                    }
                    else
                    {
                        myDeviceDetected = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogException(ref e);
            }
            return lResult;
        }

        /// <summary>
        /// 
        /// For USB Bulk Xfr.
        /// </summary>
        /// <returns></returns>

        public static Boolean USB_SendViaBulkTransfer(byte[] databuffer, uint bytesToSend)
        {
            // Passes straight through to the wrapper with no detection check here, so a successful
            // USB_FindSB92xxDevice has to come first for myWinUsbDevice to hold an open handle.
            return (myWinUsbDevice.SendViaBulkTransfer(ref databuffer, bytesToSend));
        }


        public static Boolean USB_ReadViaBulkTransfer(byte bulkInPipe, uint bytesToRead, ref byte[] buffer, ref uint bytesRead, ref Boolean success)
        {
            // bytesRead and success are passed through by reference, so the wrapped call fills
            // them in addition to the Boolean it returns.
            return (myWinUsbDevice.ReadViaBulkTransfer(bulkInPipe, bytesToRead, ref buffer, ref bytesRead, ref success));
        }

        public static Boolean USB_SendViaInterruptTransfer(ref byte[] databuffer, uint bytesToSend)
        {
            // Same pass-through as the bulk send, using an interrupt transfer; its Boolean result
            // is returned unchanged.
            return myWinUsbDevice.SendViaInterruptTransfer(ref databuffer, bytesToSend);
        }

        public static void USB_ReadViaInterruptTransfer(byte interruptInPipe, uint bytesToRead, ref byte[] buffer, ref uint bytesRead, ref Boolean success)
        {
            // This wrapper returns nothing, so the caller sees the outcome only through success
            // and bytesRead.
            myWinUsbDevice.ReadViaInterruptTransfer(interruptInPipe, bytesToRead, ref buffer, ref bytesRead, ref success);
        }
        #endregion
    }
}
