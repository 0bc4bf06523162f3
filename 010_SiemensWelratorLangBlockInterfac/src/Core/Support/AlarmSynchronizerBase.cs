/*
 * Base class for alarm synchronizers: it decides a type's alarm type and starts the alarm
 * manager's updates for FB and instance DB declarations. An alarm type is found first from the
 * classic operand type mapping and then, for FB library blocks with certain block numbers, as a
 * Dynamic alarm if the PLC family allows it. Alarm services are loaded once on first use through
 * the declaration's working context and cached. Updates of a declaration's type alarms go through
 * GetAlarmManager and so happen only for non-instance data blocks.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Support
{
    internal abstract class AlarmSynchronizerBase
    {
        /// <summary>
        /// Filled on first access of AlarmServices; while the load returns null, each access tries
        /// the load again.
        /// </summary>
        private IAlarmServices m_AlarmServices;

        protected AlarmSynchronizerBase(IDeclaration declaration)
        {
            Declaration = declaration;
        }

        private IAlarmServices AlarmServices
        {
            get
            {
                if (m_AlarmServices != null)
                {
                    return m_AlarmServices;
                }

                m_AlarmServices = (IAlarmServices)this.Declaration.WorkingContext.DlcManager.Load("Siemens.Welrator.AlarmServices");

                return m_AlarmServices;
            }
        }

        /// <summary>
        /// Null when the alarm services could not be loaded.
        /// </summary>
        protected IAlarmManager AlarmManager => AlarmServices?.AlarmManager;

        /// <summary>
        /// True only for data blocks that are not instance DBs; GetAlarmManager hides the manager
        /// in every other case.
        /// </summary>
        private bool SupportAlarms => (Declaration != null) && (Declaration.BlockTypeFamily == BlockTypeFamily.DataBlock) && (!Declaration.IsInstanceDB);

        protected IDeclaration Declaration { get; }

        /// <summary>
        /// Maps the classic alarm operand types to alarm types; any other type class gives
        /// AlarmType.None.
        /// </summary>
        protected static AlarmType GetAlarmType(TypeClass type)
        {
            switch (type)
            {
                case TypeClass.Alarm:     return AlarmType.Alarm;
                case TypeClass.Alarm_8P:  return AlarmType.Alarm8P;
                case TypeClass.Notify:    return AlarmType.Notify;
                case TypeClass.Alarm_8:   return AlarmType.Alarm8;
                case TypeClass.Notify_8P: return AlarmType.Notify8P;
                case TypeClass.Alarm_SQ:  return AlarmType.AlarmSQ;
                case TypeClass.Alarm_S:   return AlarmType.AlarmS;
                case TypeClass.Alarm_DQ:  return AlarmType.AlarmDQ;
            }

            return AlarmType.None;
        }

        /// <summary>
        /// A null type gives AlarmType.None; anyPlc allows the Dynamic type even when the
        /// declaration's PLC family does not support it.
        /// </summary>
        protected AlarmType GetAlarmType(ITypeData typeData, bool anyPlc = false)
        {
            var alarmType = AlarmType.None;

            if (typeData != null)
            {
                alarmType = GetClassicAlarmType(typeData);
                if (alarmType == AlarmType.None)
                {
                    alarmType = GetInnovationAlarmType(typeData, anyPlc);
                }
            }
            return alarmType;
        }

        private static AlarmType GetClassicAlarmType(ITypeData typeData)
        {
            TypeClass type = typeData.OperandType;

            // When the operand type is Invalid, the display name is parsed into an operand type
            // instead, so a type known only by name can still map to a classic alarm.
            if (type == TypeClass.Invalid)
            {
                type = OperandTypeUtilites.AsOperandType(typeData.DisplayName);
            }

            return GetAlarmType(type);
        }

        private AlarmType GetInnovationAlarmType(ITypeData typeData, bool anyPlc)
        {
            bool isAlarmBlock = IsAlarmBlock(typeData, anyPlc);
            if (!isAlarmBlock)
            {
                return AlarmType.None;
            }

            // currently mapping all dynamic types on a generic type.            
            return AlarmType.Dynamic;
        }

        private bool IsAlarmBlock(ITypeData typeData, bool anyPlc)
        {
            // anyPlc bypasses the PLC family check but not the block type test.
            var isInnovationalAlarmCompatible = anyPlc || SupportsPlusAlarms(Declaration.PlcFamily);
            return isInnovationalAlarmCompatible && IsAlarmBlock(typeData);
        }

        protected bool SupportsPlusAlarms(PlcFamily plcFamily)
        {
            return plcFamily == PlcFamily.Plc1500 || plcFamily == PlcFamily.Plc1200G2;
        }

        private static bool IsAlarmBlock(ITypeData typeData)
        {
            // Only library FB types are candidates; the block numbers 700, 701 and 703 then
            // qualify, and every other number is rejected.
            bool isRelevantFamily = typeData.IsType(TypeClass.Block_FB) && typeData.IsLibraryType;
            if (!isRelevantFamily)
            {
                return false;
            }

            var blockNumber = typeData.RId.BlockNumber;

            if ((blockNumber >= 700 && blockNumber <= 701)
                || blockNumber == 703)
            {
                return true;
            }

            return false;
        }
        protected IAlarmManager GetAlarmManager()
        {
            return SupportAlarms ? AlarmManager : null;
        }

        /// <summary>
        /// Does nothing for instance DBs without a source block; otherwise the manager updates the
        /// instance's alarms from the source block, using substituteAlarmContainer when given.
        /// </summary>
        protected void SynchronizeAlarmsOfIDB(ICoreObject substituteAlarmContainer = null)
        {
            var sourceBlock = Declaration.SourceBlockOfIDB;
            if (sourceBlock == null)
            {
                return;
            }
            AlarmManager?.UpdateInstanceControllerAlarms(sourceBlock, Declaration.CoreObject, -1, substituteAlarmContainer);
        }

        protected void SynchronizeAlarmsOfFB(ILine line, ITypeData oldTypeData, bool anyPlc)
        {
            // The update is skipped only when neither the new nor a given old type is an alarm;
            // with no old type given, it runs even if the new type is not an alarm.
            bool doSync = true;

            AlarmType newAlarmType = GetAlarmType(line.TypeData, anyPlc);

            if (newAlarmType == AlarmType.None && oldTypeData != null)
            {
                AlarmType oldAlarmType = GetAlarmType(oldTypeData, anyPlc);

                if (oldAlarmType == AlarmType.None)
                {
                    doSync = false;
                }
            }

            if (doSync)
            {
                IAlarmManager alarmManager = GetAlarmManager();
                // Goes through GetAlarmManager, so the update happens only for non-instance data
                // blocks that have a loaded alarm manager.
                alarmManager?.UpdateTypeControllerAlarms(Declaration.CoreObject, 0);
            }
        }
    }
}
