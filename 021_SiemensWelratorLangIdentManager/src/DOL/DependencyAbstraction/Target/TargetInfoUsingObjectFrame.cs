/*
 * Describes the PLC target behind a core object: its family, taken from the target's PLC scope,
 * and an H7 flag, taken from the object's type name. FromTarget_NullForNull is the entry point. It
 * builds an instance for a real target, or returns the shared Null instance, which has an
 * undefined type and no core object. SplSwTarget is looked up from the core object on first use
 * and then cached. Operand range support is judged from the MDD tag info. Missing info allows
 * every range. Otherwise input, output, marker, timer and coil each need a maximum of zero or
 * more, and any other range is allowed.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Dol;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target
{
    internal sealed class TargetInfoUsingObjectFrame : ITargetInfo
    {
        internal static readonly ITargetInfo Null = new TargetInfoUsingObjectFrame(null, TargetInfoType.Undefined, false);

        /// <summary>
        /// Lazy cache for SplSwTarget. If the lookup returns null, the field stays null and the
        /// lookup runs again on the next read.
        /// </summary>
        private ISplSwTarget m_SplSwTarget;

        public TargetInfoType TargetType { get; }

        public string AddressScope
        {
            get
            {
                // Undefined maps to an empty scope string rather than going through the enum
                // converter.
                return TargetType == TargetInfoType.Undefined
                    ? string.Empty
                    : EnumConverter.ToString(TargetType);
            }
        }

        public ICoreObject TargetCoreObject { get; }

        public ISplSwTarget SplSwTarget
        {
            get
            {
                // The lookup runs only while nothing is cached and a core object exists, so the
                // Null instance never queries the domain entity access.
                if (m_SplSwTarget == null && TargetCoreObject != null)
                {
                    m_SplSwTarget = DomainEntityAccess.Instance.GetSplSwTarget(TargetCoreObject);
                }

                return m_SplSwTarget;
            }
        }

        public bool Is1500PLC => TargetType == TargetInfoType.S71500;

        public bool Is1200PLC => TargetType == TargetInfoType.S71200;

        public bool Is1200G2PLC => TargetType == TargetInfoType.S71200G2;

        public bool IsClassicPLC => TargetType == TargetInfoType.S7300400;

        /// <summary>
        /// All three Plus families count here, but S7300400 and Undefined do not.
        /// </summary>
        public bool IsPlusPLC => TargetType == TargetInfoType.S71500 || TargetType == TargetInfoType.S71200 || TargetType == TargetInfoType.S71200G2;

        public bool IsH7ControllerTarget { get; }

        public bool IsScopeNotOffline
        {
            get
            {
                if (TargetCoreObject == null)
                {
                    return false;
                }

                return IecplUtilitiesFacade.Instance.IsScopeNotOffline(TargetCoreObject);
            }
        }

        internal static ITargetInfo FromTarget_NullForNull(ICoreObject target)
        {
            if (target != null)
            {
                ITargetInfo targetInfo = new TargetInfoUsingObjectFrame(target, GetTargetInfoType(target), GetIsH7ControllerTarget(target));
                return targetInfo;
            }

            return Null;
        }

        private static TargetInfoType GetTargetInfoType(ICoreObject target)
        {
            // Every scope other than the three named ones falls to S7300400, so a real target
            // never gets Undefined. Undefined comes only from Null or from calling the constructor
            // directly.
            switch (target.GetTargetInfo().PlcScope)
            {
                case PlcScope.S71500:
                    return TargetInfoType.S71500;
                case PlcScope.S71200:
                    return TargetInfoType.S71200;
                case PlcScope.S71200G2:
                    return TargetInfoType.S71200G2;
                default:
                    return TargetInfoType.S7300400;
            }
        }

        private static bool GetIsH7ControllerTarget(ICoreObject target)
        {
            // This is a case-sensitive substring test on the object type's name, so any type name
            // containing that text counts as H7.
            return target.GetObjectType().Name.Contains("H7ControllerTargetData");
        }

        internal TargetInfoUsingObjectFrame(ICoreObject target, TargetInfoType targetType, bool isH7ControllerTarget = false)
        {
            TargetCoreObject = target;
            TargetType = targetType;
            IsH7ControllerTarget = isH7ControllerTarget;
        }

        public bool IsOperandRangeSupported(OperandRange operandRange, IMDDService mddService)
        {
            return IsOperandRangeAvailableOnTarget(operandRange, mddService);
        }

        private bool IsOperandRangeAvailableOnTarget(OperandRange operandRange, IMDDService mddService)
        {
            MddTagInfo tagInfo = MddTagInfo.FromMddService(mddService);
            // When the MDD service yields no tag info, the range counts as supported.
            return tagInfo == null || IsOperandRangeAvailableInMdd(operandRange, tagInfo);
        }

        private static bool IsOperandRangeAvailableInMdd(OperandRange operandRange, MddTagInfo tagInfo)
        {
            switch (operandRange)
            {
                case OperandRange.Input:
                    // A negative maximum marks the range as absent. For example, MaxT of -1 makes
                    // Timer unsupported, while MaxT of 0 still allows it.
                    return tagInfo.MaxI >= 0;
                case OperandRange.Output:
                    return tagInfo.MaxQ >= 0;
                case OperandRange.Marker:
                    return tagInfo.MaxM >= 0;
                case OperandRange.Timer:
                    return tagInfo.MaxT >= 0;
                case OperandRange.Coil:
                    return tagInfo.MaxC >= 0;
                default:
                    // Ranges without a limit in the tag info are always treated as available.
                    return true;
            }
        }

    }
}
