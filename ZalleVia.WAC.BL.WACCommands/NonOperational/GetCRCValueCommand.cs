/*
 * Builds the firmware CRC query from the firmware type, offset and block size, runs it, and copies
 * its CRCValue into this command, which is returned so callers can read it straight away.
 */
using System;
using ZalleVia.WAC.RA.FWCommands.GetCommands;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands.NonOperational
{
    public class GetCRCValueCommand : NonOperationalCommand<GetCRCValueCommand>
    {
        public EmbeddedFwType EmbeddedFwType { get; set; }           
        /// <summary>
        /// Offset and BlockSize are strings and are passed to the firmware command unchanged.
        /// </summary>
        public String Offset { get; set; }
        public String BlockSize { get; set; }
        public String CRCValue { get; set; }

        public override GetCRCValueCommand Execute()
        {            
            var result = new GetCrcValueFWCommand { 
                EmbeddedFwType = EmbeddedFwType,
                Offset = Offset,
                BlockSize = BlockSize
            }.Execute() as GetCrcValueFWCommand;
			CRCValue = result.CRCValue;
            return this;
        }           
    }
}
