/*
 * Three validity outcomes, one deferring to an external check.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal enum InterfaceValidity
    {
        Valid,
        Invalid,
        ExternalCheckRequired,
    }

}
