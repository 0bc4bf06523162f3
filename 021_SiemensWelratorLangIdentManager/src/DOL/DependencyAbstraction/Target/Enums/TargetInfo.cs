/*
 * Declares the PLC target kinds and a target view with family flags, an address scope, a core
 * object and an operand range check. TargetInfoType starts at Undefined = 0, which is also the
 * default value of an unset field.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Enums;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Enums
{
    internal enum TargetInfoType
    {
        Undefined = 0,
        S7300400 = 1,
        S71500 = 2,
        S71200 = 3,
        S71200G2 = 4
    }
}

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces
{
    internal interface ITargetInfo
    {
        bool Is1500PLC { get; }

        bool Is1200PLC { get; }

        bool Is1200G2PLC { get; }

        bool IsClassicPLC { get; }

        bool IsPlusPLC { get; }

        bool IsH7ControllerTarget { get; }

        bool IsScopeNotOffline { get; }

        TargetInfoType TargetType { get; }

        string AddressScope { get; }

        ICoreObject TargetCoreObject { get; }

        ISplSwTarget SplSwTarget { get; }

        /// <summary>
        /// Needs an IMDDService passed in, so the answer can depend on that service as well as on
        /// the target.
        /// </summary>
        bool IsOperandRangeSupported(OperandRange operandRange, IMDDService mddService);
    }
}
