/*
 * Writes part of a byte buffer into embedded flash through a firmware command picked once per
 * instance by firmware type. Callers use the Execute overload that takes the buffer, flash offset,
 * buffer offset and size. It stores these in fields so that OnExecute, which takes no parameters,
 * can hand them to the chosen firmware command. All four state hooks are empty, so this command
 * checks and changes no WAC state.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    //not a real Command
    public class ProgramFlashCommand : OperationalCommand<ProgramFlashCommand>
    {
        /// <summary>
        /// Chosen once in the constructor: Baseband selects the baseband flash command, every other type
        /// the Amtel one.
        /// </summary>
        private readonly ProgramFlashFWCommand _flashCommand;
        private byte[] _buffer;
        private int _flashOffset;
        private int _bufferOffset;
        private int _size;

        public ProgramFlashCommand(EmbeddedFwType fwType)
        {
            _flashCommand = (fwType == EmbeddedFwType.Baseband) 
                ? new UpgradeBasebandFlashFWCommand() 
                : (ProgramFlashFWCommand)new UpgradeAmtelFlashFWCommand();
        }

        protected override void OnExecute()
        {
            _flashCommand.Execute(ref _buffer, _flashOffset, _bufferOffset, _size);
        }

        private new ProgramFlashCommand Execute() { throw new NotSupportedException(); }

        /// <summary>
        /// The arguments are copied into fields before base.Execute runs; the same instance can be
        /// reused, and each call overwrites the previous values.
        /// </summary>
        public ProgramFlashCommand Execute(ref byte[] buffer, int flashOffset, int bufferOffset, int size)
        {
            _buffer = buffer;
            _flashOffset = flashOffset;
            _bufferOffset = bufferOffset;
            _size = size;
            base.Execute();
            return this;
        }

        /// <summary>
        /// Left empty so flashing is not tied to any WAC state.
        /// </summary>
        protected override void CheckStateBeforeExecution()
        {
        }

        protected override void UpdateStateBeforeExecution()
        {
        }

        protected override void UpdateStateAfterExecution()
        {
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {
        }
    }
}
