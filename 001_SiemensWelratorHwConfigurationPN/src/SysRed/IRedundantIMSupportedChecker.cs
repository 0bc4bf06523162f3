/*
 * Answers with a bool whether a redundant IM is supported.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IRedundantIMSupportedChecker
    {
        bool RedundantIMSupported();
    }
}
