/*
 * Empty base for commands that skip the device lock and state hooks.
 */
namespace ZalleVia.WAC.BL.WACCommands
{
    public abstract class NonOperationalCommand<T> : ZalleViaWacCommand<T>
    {

    }
}
