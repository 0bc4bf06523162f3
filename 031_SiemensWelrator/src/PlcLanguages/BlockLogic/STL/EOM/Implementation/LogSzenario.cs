/*
 * Two-member internal enum in which Export is implicitly 0 and Import is 1.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal enum LogSzenario
    {
        Export,
        Import
    }
}
