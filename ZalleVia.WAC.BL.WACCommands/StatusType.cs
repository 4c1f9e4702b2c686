/*
 * Bit flags that choose which status parts a device status query asks for. Values combine with
 * bitwise OR.
 */
using System;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands.GetCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    [Flags]
    public enum StatusType
    {
        None = 0,
        ConnectionStatus = 1,
        BasebandOnOff = 2,
        SinkAssociated = 4,
        VideoLinkQuality = 8,        
        /// <summary>
        /// 1|2|4|8 gives 15, with every bit set.
        /// </summary>
        ALL = ConnectionStatus | BasebandOnOff | SinkAssociated | VideoLinkQuality
    }
}
