/*
 * Empty base for commands that override Execute to run several other commands.
 */
namespace ZalleVia.WAC.BL.WACCommands
{
    public abstract class CompoundCommand<T> : ZalleViaWacCommand<T>
    {
    }
}
