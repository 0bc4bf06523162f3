/*
 * Lists three modes for running commands: two workbench variants and a router.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public enum CommandMode
    {
        WorkbenchDeferred,
        WorkbenchDirect,
        CommandRouter
    }
}
