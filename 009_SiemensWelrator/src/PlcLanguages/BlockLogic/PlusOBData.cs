using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DAC;
using Siemens.Welrator.Lang.Blocks.DAC.OB;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using OBSubtypes = Siemens.Welrator.PlcLanguages.StringDefs.OBSubtypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The OB data of a code block: PIP and interface type as the block's OB info attributes keep them, kind and type
    /// from its subtype, the synchronous cycle data and the event state from its events.
    /// </summary>
    internal sealed class PlusOBData : IPlusOBDataInternal
    {
        private readonly CodeBlockBase m_Block;
        private readonly IOBInfoData m_Attributes;

        private PlusOBData(CodeBlockBase block, IOBInfoData attributes)
        {
            m_Block = block;
            m_Attributes = attributes;
        }

        /// <summary>
        /// The OB data of the block, or null where its object carries no OB info attributes (a block that is no OB).
        /// </summary>
        public static IPlusOBDataInternal Create(CodeBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            IOBInfoData attributes = block.CoreObject?.TryGetAttributeSet<IOBInfoData>();
            return attributes == null ? null : new PlusOBData(block, attributes);
        }

        private IOBEventManager OBEventManager => InternalUtilities.GetLanguageService<IOBEventManager>(m_Block);

        public OBInterfaceKind OBInterfaceKind
        {
            get
            {
                OBInterfaceKind kind;
                return EnumConverter.TryParse(m_Attributes.OBInterfaceType, out kind) ? kind : OBInterfaceKind.Undefined;
            }
        }

        public OBKind Kind
        {
            get
            {
                string subtype = m_Block.Subtype;
                if (OBSubtypes.EqualsProgramCycle(subtype)) return OBKind.ProgramCycle;
                if (OBSubtypes.EqualsTimeOfDay(subtype)) return OBKind.TimeOfDay;
                if (OBSubtypes.EqualsTimeDelayInterrupt(subtype)) return OBKind.TimeDelayInterrupt;
                if (OBSubtypes.EqualsCyclicInterrupt(subtype)) return OBKind.CyclicInterrupt;
                if (OBSubtypes.EqualsHardwareProcessInterrupt(subtype)) return OBKind.HWProcessInterrupt;
                if (OBSubtypes.EqualsStatus(subtype)) return OBKind.Status;
                if (OBSubtypes.EqualsUpdate(subtype)) return OBKind.Update;
                if (OBSubtypes.EqualsProfile(subtype)) return OBKind.Profile;
                if (OBSubtypes.EqualsSynchronousCycle(subtype)) return OBKind.SynchronousCycle;
                if (OBSubtypes.EqualsPreServo(subtype)) return OBKind.PreServo;
                if (OBSubtypes.EqualsIORedundancyError(subtype)) return OBKind.IORedundancyError;
                if (OBSubtypes.EqualsCPURedundancyError(subtype)) return OBKind.CPURedundancyError;
                if (OBSubtypes.EqualsTimeErrorInterrupt(subtype)) return OBKind.TimeErrorInterrupt;
                if (OBSubtypes.EqualsDiagnosticErrorInterrupt(subtype)) return OBKind.DiagnosticErrorInterrupt;
                if (OBSubtypes.EqualsPullPlug(subtype)) return OBKind.PullPlug;
                if (OBSubtypes.EqualsPeripheralAccessError(subtype)) return OBKind.PeripheralAccessError;
                if (OBSubtypes.EqualsRackStationFailure(subtype)) return OBKind.RackStationFailure;
                if (OBSubtypes.EqualsServo(subtype)) return OBKind.MC_Servo;
                if (OBSubtypes.EqualsIpo(subtype)) return OBKind.MC_Ipo;
                if (OBSubtypes.EqualsPostServo(subtype)) return OBKind.PostServo;
                if (OBSubtypes.EqualsLookAhead(subtype)) return OBKind.MC_LookAhead;
                if (OBSubtypes.EqualsTransformation(subtype)) return OBKind.Transformation;
                if (OBSubtypes.EqualsStartUp(subtype)) return OBKind.Startup;
                if (OBSubtypes.EqualsProgrammingError(subtype)) return OBKind.ProgrammingError;
                if (OBSubtypes.EqualsIOAccessError(subtype)) return OBKind.IOAccessError;
                return OBKind.Undef;
            }
        }

        public IOBType OBType => OBEventUtil.GetOBType(m_Block);

        public uint PIP
        {
            get { return m_Attributes.PIP; }
            set { m_Attributes.PIP = value; }
        }

        /// <summary>
        /// The OB type's default PIP, where its type is known and supports a PIP.
        /// </summary>
        public void SetDefaultPip()
        {
            IOBTypeInternal obType = OBEventUtil.GetOBType(m_Block);
            if (obType != null && obType.IsValid && obType.PipSupported)
            {
                PIP = obType.PipDefault;
            }
        }

        /// <summary>
        /// No event view is kept for the block's event objects; their settings are read through the event manager.
        /// </summary>
        public IOBEventBase Event => null;

        public void SetOBInterfaceType(OBInterfaceKind obType)
        {
            m_Attributes.OBInterfaceType = EnumConverter.ToString(obType);
        }

        public void SetOBInterfaceType(string obType)
        {
            m_Attributes.OBInterfaceType = obType;
        }

        public IOBSyncCycleEventData OBSyncCycleEventData => new OBSyncCycleEventData(m_Block, new PipUtilities(), new HwcnUtilitiesFacade());

        /// <summary>
        /// Within one of the OB type's PIP ranges whose limits are both set.
        /// </summary>
        public bool IsPipWithinValidRange(uint pip)
        {
            var ranges = OBEventUtil.GetOBType(m_Block)?.PipRanges;
            if (ranges == null)
            {
                return false;
            }
            foreach (MinMax range in ranges)
            {
                if (range.minimum != 0 && range.maximum != 0 && range.minimum <= pip && pip <= range.maximum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The OB's event was changed since the last compile: its modification time differs from the one the
        /// compile stored on the block (CheckAndAdaptOBInstance), or none was stored.
        /// </summary>
        public bool NeedCompileDueToEvents()
        {
            ICoreObjectCollection events = OBEventManager?.GetEvents(m_Block.CoreObject);
            if (events == null || events.Count != 1)
            {
                return false;
            }
            IOrganizationBlockEventDataAttributes eventData = events[0].TryGetAttributeSet<IOrganizationBlockEventDataAttributes>();
            if (eventData == null)
            {
                return false;
            }
            object compiled = ((IExpandoAttributeAccess)m_Block).GetExpandoBlockAttribute("EventModifiedTimeStamp");
            return !(compiled is DateTime) || (DateTime)compiled != eventData.LastModified;
        }
    }
}
