/*
 * Defines two public enums: SourceType with three source kinds, and ProfisafeMode with XP and LP.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource
{
    public enum SourceType
    {
        ReceiveInstanceMember,
        SendInstanceMember,
        ConstantInteger32Value,
    }

    public enum ProfisafeMode
    {
        XP,
        LP
    }
}
