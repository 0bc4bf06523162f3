/*
 * Read-only view of one target's name, address scope, type names and VPlc flag.
 */
namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
    internal interface ITargetDataAccess
    {
        string Name { get; }
        string AddressScope { get; }
        string ConfigObjectTypeName {get; }
        string InvariantTypeName { get; }
        bool IsVPlc { get; }
    }
}
