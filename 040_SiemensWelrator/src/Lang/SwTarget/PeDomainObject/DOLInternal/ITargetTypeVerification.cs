/*
 * Compares a type name for equality and tells whether the target is a classic PLC.
 */
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOLInternal
{
    internal interface ITargetTypeVerification
    {
        bool IsTypeNameEqual(string typeName);
        bool IsClassicPlc { get; }
    }
}
