using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace UtilLib
{
    /// <summary>
    /// One debug packet from the embedded processor, as ProcessCmdRxedEmbedded reads it from a
    /// dispatcher frame. Printf-style packets carry six parameters; text and response packets carry
    /// mPayLoad.
    /// </summary>
    public class PacketInfo
    {
        public DEBUG_OPCODE mDebugOpcode;
        public uint mSequencNo;
        public uint mTimeStamp;
        public uint mSuperFrameNo;
        public uint mModuleId;
        public int mDebugIndex;
        public uint[] mParametersArray;
        public byte[] mPayLoad;
    }

    /// <summary>
    /// One "id = text" line of debug_text.ini: the printf-style template for message id.
    /// </summary>
    public class MessageIdMessageString
    {
        public int id;
        public string Message;

        public MessageIdMessageString(int aId, string aMessage)
        {
            id = aId;
            Message = aMessage;
        }
    }

    /// <summary>
    /// A log module's label, its row colour and whether its rows are shown.
    /// </summary>
    public class ModuleNameWithColorViewEnabled
    {
        public string mModuleName;
        public Color mModuleColor;
        public bool mEnabled;

        public ModuleNameWithColorViewEnabled(string aModuleName, Color aModuleColor, bool aEnabled)
        {
            mModuleName = aModuleName;
            mModuleColor = aModuleColor;
            mEnabled = aEnabled;
        }
    }

    /// <summary>
    /// One log grid row: source, date, time, sequence, timestamp, superframe, debug index, module
    /// and message, drawn in mRowColor.
    /// </summary>
    public class GridRowItem
    {
        public string[] mRowData = new string[9];
        public Color mRowColor = Color.White;
    }

    public class SerialPortDetails
    {
        public string mCommPortName = "";
        public string mCommPortDescription = "";
    }

    public class UsbSpi_PacketInfo
    {
        public UInt16 mCommandCode;
        public UInt16 mTotalNoOfPacket;
        public UInt16 mPacketNo;
        public UInt16 mPayLoadLength;
        public byte[] mPayLoad;
    }

    /// <summary>
    /// A label of a script and the line it stands on.
    /// </summary>
    public class LineInfo
    {
        public string Label;
        public int LineNo;
    }

    /// <summary>
    /// A loop of a script, found by its label.
    /// </summary>
    public class LoopInfo
    {
        public string Label;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct OSVERSIONINFO
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
    }

    /// <summary>
    /// TOKEN_PRIVILEGES with one privilege: count, LUID and attributes, packed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TokenEx
    {
        public int Count;
        public long UID;
        public int Attr;
    }
}
