/*
 * Contract for handing a command object to a host, which reports a boolean result.
 */
namespace FileAuthorityDesigner.StartCommand
{
    interface ICommandHost
    {
        bool ExecuteCommand(object command);
    }
}
