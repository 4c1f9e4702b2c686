/*
 * Shared integer codes for the utility library: bit positions and their masks, baud-rate selectors
 * and rates, debug opcodes, dispatcher routing fields, programming interfaces, error codes, text
 * encodings, flash operations, host and I2C interface kinds, CRC start values and programming
 * status.
 */
namespace UtilLib
{
    /// <summary>
    /// Each value is a bit position from 0 to 31. SET_BIT holds the matching masks, so SET_BIT_n
    /// equals 1u &lt;&lt; n; e.g. BIT_5 gives 1u &lt;&lt; 5 = 0x20 = SET_BIT_5.
    /// </summary>
    public enum BIT_NO : int
    {
        BIT_0 = 0,
        BIT_1 = 1,
        BIT_2 = 2,
        BIT_3 = 3,
        BIT_4 = 4,
        BIT_5 = 5,
        BIT_6 = 6,
        BIT_7 = 7,
        BIT_8 = 8,
        BIT_9 = 9,
        BIT_10 = 10,
        BIT_11 = 11,
        BIT_12 = 12,
        BIT_13 = 13,
        BIT_14 = 14,
        BIT_15 = 15,
        BIT_16 = 16,
        BIT_17 = 17,
        BIT_18 = 18,
        BIT_19 = 19,
        BIT_20 = 20,
        BIT_21 = 21,
        BIT_22 = 22,
        BIT_23 = 23,
        BIT_24 = 24,
        BIT_25 = 25,
        BIT_26 = 26,
        BIT_27 = 27,
        BIT_28 = 28,
        BIT_29 = 29,
        BIT_30 = 30,
        BIT_31 = 31,
    }

    /// <summary>
    /// The enum is backed by uint because SET_BIT_31 is 0x80000000, which does not fit in a signed
    /// int.
    /// </summary>
    public enum SET_BIT : uint
    {
        SET_BIT_0 = 0x00000001,
        SET_BIT_1 = 0x00000002,
        SET_BIT_2 = 0x00000004,
        SET_BIT_3 = 0x00000008,
        SET_BIT_4 = 0x00000010,
        SET_BIT_5 = 0x00000020,
        SET_BIT_6 = 0x00000040,
        SET_BIT_7 = 0x00000080,
        SET_BIT_8 = 0x00000100,
        SET_BIT_9 = 0x00000200,
        SET_BIT_10 = 0x00000400,
        SET_BIT_11 = 0x00000800,
        SET_BIT_12 = 0x00001000,
        SET_BIT_13 = 0x00002000,
        SET_BIT_14 = 0x00004000,
        SET_BIT_15 = 0x00008000,
        SET_BIT_16 = 0x00010000,
        SET_BIT_17 = 0x00020000,
        SET_BIT_18 = 0x00040000,
        SET_BIT_19 = 0x00080000,
        SET_BIT_20 = 0x00100000,
        SET_BIT_21 = 0x00200000,
        SET_BIT_22 = 0x00400000,
        SET_BIT_23 = 0x00800000,
        SET_BIT_24 = 0x01000000,
        SET_BIT_25 = 0x02000000,
        SET_BIT_26 = 0x04000000,
        SET_BIT_27 = 0x08000000,
        SET_BIT_28 = 0x10000000,
        SET_BIT_29 = 0x20000000,
        SET_BIT_30 = 0x40000000,
        SET_BIT_31 = 0x80000000,
    }

    /// <summary>
    /// These values are indexes 0 to 9, not rates; BAUD_9600 is 5. FTDI_BAUD holds the rates
    /// themselves and also has 14400 and rates above 115200, which have no index here.
    /// </summary>
    public enum COMM_BAUDRATE : int
    {
        BAUD_300 = 0,
        BAUD_600 = 1,
        BAUD_1200 = 2,
        BAUD_2400 = 3,
        BAUD_4800 = 4,
        BAUD_9600 = 5,
        BAUD_19200 = 6,
        BAUD_38400 = 7,
        BAUD_57600 = 8,
        BAUD_115200 = 9,
    }

    /// <summary>
    /// Each value is the rate in bits per second, so casting a member to int gives the rate
    /// directly.
    /// </summary>
    public enum FTDI_BAUD : int
    {
        FT_BAUD_300 = 300,
        FT_BAUD_600 = 600,
        FT_BAUD_1200 = 1200,
        FT_BAUD_2400 = 2400,
        FT_BAUD_4800 = 4800,
        FT_BAUD_9600 = 9600,
        FT_BAUD_14400 = 14400,
        FT_BAUD_19200 = 19200,
        FT_BAUD_38400 = 38400,
        FT_BAUD_57600 = 57600,
        FT_BAUD_115200 = 115200,
        FT_BAUD_230400 = 230400,
        FT_BAUD_460800 = 460800,
        FT_BAUD_921600 = 921600,
    }

    /// <summary>
    /// The values are not in order and leave gaps (no member is 15 or 20). Several NXP variants are
    /// 0x10000 plus the value of the plain opcode, and 0x98 stands alone.
    /// </summary>
    public enum DEBUG_OPCODE : int
    {
        DEBUG_OP_INITIALIZE = 0,
        DEBUG_OP_SEND_TEST = 1,
        DEBUG_OP_SEND_HW_TEST = 2,
        DEBUG_OP_DIAG_MONITOR = 3,
        DEBUG_OP_TASK_INFO = 4,
        DEBUG_OP_POOL_INFO = 5,
        DEBUG_OP_SEND_TEXT = 6,
        DEBUG_OP_SEND2I2C = 7,
        DEBUG_OP_GETFROMI2C = 8,
        DEBUG_OP_SI_ADAPTER_CTRL = 9,
        DEBUG_OP_FLASHLOAD = 10,
        DEBUG_OP_FLASHLOAD_RESP = 11,
        DEBUG_OP_SEND2BBSERIAL = 12,
        DEBUG_OP_GETFROMBBSERIAL = 13,
        DEBUG_OP_PRINTF = 23,
        /// <summary>
        /// 0x10017 is 0x10000 + 0x17, and 0x17 is 23, the value of DEBUG_OP_PRINTF. SEND_TEXT_NXP
        /// (0x10006 against 6) and the NXP_COMMAND pair (0x10010/0x10011 against 16/17) follow the
        /// same pattern.
        /// </summary>
        DEBUG_OP_PRINTF_NXP = 0x10017,
        DEBUG_OP_MAC_MONITOR = 14,
        DEBUG_OP_PHY_MONITOR = 21,
        DEBUG_OP_RF_MONITOR = 22,
        DEBUG_OP_RSVD = 24,
        DEBUG_OP_CTS_SNIFFER = 0x98,
        DEBUG_OP_COMMAND = 16,
        DEBUG_OP_COMMAND_RESP = 17,
        DEBUG_OP_NXP_COMMAND = 0x10010,
        DEBUG_OP_NXP_COMMAND_RESP = 0x10011,
        DEBUG_OP_NXP_SET_PS_STATUS = 0x10012,
        DEBUG_OP_NXP_GET_PS_STATUS = 0x10013,
        DEBUG_OP_NXP_RECEIVE_PS_STATUS = 0x10014,
        DEBUG_OP_SET_RATE_ADAPTATION = 33,
        DEBUG_OP_GET_RATE_ADAPTATION = 34,
        DEBUG_OP_SEND_TEXT_NXP = 0x10006,
        DEBUG_OP_SEND_INDEX_SHELL_NXP = 0x10022,
        DEBUG_OP_UMAC_STATE_STA_SCAN = 25,
        DEBUG_OP_UMAC_STATE_STA_RUN = 26,
        DEBUG_OP_UMAC_STATE_STA_ASSOCIATED = 27,
        DEBUG_OP_UMAC_STATE_CRD_RUN = 28,
        DEBUG_OP_UMAC_STATE_CRD_ASSOCIATED = 29,
        DEBUG_OP_UMAC_GET_STATE = 30,
        DEBUG_OP_HOST_SET_PRT_MASK = 18,
        DEBUG_OP_TARGET_SET_PRT_MASK = 19,
        DEBUG_OP_HOST_SET_LRCHANNEL_INDEX = 31,
        DEBUG_OP_TARGET_SET_LRCHANNEL_INDEX = 32,
        /// <summary>
        /// These two do not follow the pattern: 0x10020 is 0x10000 + 32, and 32 is
        /// DEBUG_OP_TARGET_SET_LRCHANNEL_INDEX, not an I2C opcode.
        /// </summary>
        DEBUG_OP_READ_I2C = 0x10020,
        DEBUG_OP_WRITE_I2C = 0x10021,
        DEBUG_OP_SEND_TEXT_V2 = 64,
        DEBUG_OP_PRINTF_V2 = 65,
    }

    /// <summary>
    /// Numbering starts at 1 here and in the next two enums, so a default value of 0 matches no
    /// member.
    /// </summary>
    public enum DISPATCH_BUS : int
    {
        DISPATCH_LOCAL = 1,
        DISPATCH_REMOTE = 2,
    }

    public enum DISPATCH_DATA_DIRECTION : int
    {
        DISPATCH_UPSTREAM = 1,
        DISPATCH_DOWNSTREAM = 2,
    }

    public enum DISPATCH_SOURCE_DESTINATION : int
    {
        DISPATCH_AVC = 1,
        DISPATCH_AVC_H_PORT = 2,
        DISPATCH_MAC = 3,
        DISPATCH_MGR_ENTITY = 4,
        DISPATCH_DEBUG_IF = 5,
        DISPATCH_NVM_DEVICE = 6,
        DISPATCH_RADIO_IF = 7,
        DISPATCH_I2C = 8,
        DISPATCH_HOST_AVC = 9,
        DISPATCH_SPI = 10,
        DISPATCH_BBSERIAL = 11,
        DISPATCH_SI_ADAPTER = 12,
        DISPATCH_DIAGSHELL = 13,
        DISPATCH_DISPATCHER = 14,
    }

    public enum EMBEDDED_PROGRAMMING_INTF : int
    {
        SPI_DIRECT = 0,
        HOST_UART = 1,
        EMBEDDED_UART = 2,
        EMBEDDED_UART_RAW = 3,
        BOOTLOADER_I2C = 4,
        BOOTLOADER_UART = 5,
        SPI = 6,
    }

    /// <summary>
    /// Failures are negative and count up from -1000, so every member other than OK (0) is below
    /// zero.
    /// </summary>
    public enum ERROR_CODE : int
    {
        OK = 0,
        ERROR = -1000,
        ERROR_OUT_OF_RANGE = -999,
        ERROR_CODE_TASK_ABORTED = -998,
        ERROR_TX_CMD_FAIL = -997,
        ERROR_RX_CMD_FAIL = -996,
        ERROR_TIMEOUT_OCCUR = -995,
    }

    public enum EncodingType : int
    {
        UTF8 = 0,
        UTF8WithPreamble = 1,
        Unicode = 2,
        Ansi = 3,
    }

    /// <summary>
    /// Same names and values as FLASH_OPERATION in LorraTo; keep the two in step.
    /// </summary>
    public enum FLASH_OPERATION_CODE : int
    {
        OP_FLASH_WRITE = 1,
        OP_FLASH_READ = 2,
        OP_FLASH_ERASE = 3,
        OP_FLASH_VERIFY = 4,
        OP_FLASH_DRIVER_ACK = 5,
        OP_FLASH_DRIVER_NAK = 6,
        OP_FLASH_TIMEOUT = 7,
    }

    /// <summary>
    /// FTDI_USB and USB_BUS are aliases with the values of CYCLOPS (0) and PC_COMM_PORT (1). As a
    /// result, ToString on 0 or 1 may give either name, and a switch cannot list both names of a
    /// pair as separate cases.
    /// </summary>
    public enum HOST_INTERFACE_TYPE : int
    {
        CYCLOPS = 0,
        PC_COMM_PORT = 1,
        FTDI_USB = CYCLOPS,
        USB_BUS = PC_COMM_PORT,
    }

    /// <summary>
    /// The host's tasks that send log lines; GetHostModuleName gives each its label.
    /// </summary>
    public enum HostRxNotification : int
    {
        eCTL_TASK = 0,
        eCEC_TASK = 1,
        eDEBUG_TASK = 2,
        eHDCP_TASK = 3,
        eDRIVER = 4,
        eHDMI_TASK = 5,
        eOSSV_TASK = 6,
        eWIHD_TASK = 7,
    }

    public enum I2C_INTERFACE_DEVICE : int
    {
        AARDVARK = 0,
        EXT_DLL = 1,
    }

    /// <summary>
    /// Each value fits in 16 bits (0xFFFF, 0x1D0F), so casting it to ushort keeps it exactly.
    /// </summary>
    public enum InitialCrcValue : int
    {
        Zeros = 0,
        NonZero1 = 0xFFFF,
        NonZero2 = 0x1D0F,
    }

    public enum PROGRAMMING_STATUS : int
    {
        /// <summary>
        /// IDLE is 0, so a status field that was never set reads as idle.
        /// </summary>
        PROGRAMMING_IDLE = 0,
        PROGRAMMING_DONE = 1,
        PROGRAMMING_STARTED = 2,
        PROGRAMMING_BUSY = 3,
        PROGRAMMING_ABORTED = 4,
    }

    /// <summary>
    /// Values here do not line up with the other interface enums; SPI is 1 here but 6 in
    /// EMBEDDED_PROGRAMMING_INTF. Convert between these enums by name, not by casting the number.
    /// </summary>
    public enum SB92XX_INTERFACE_TYPE : int
    {
        CYCLOPS = 0,
        SPI = 1,
        VIA_HOST = 2,
        I2C = 3,
        JTAG = 4,
    }
}
