/*
 * Alarm synchronizer that answers every query with an empty result, null, false or the no-alarm
 * number uint.MaxValue, while still passing FB and instance DB updates to AlarmSynchronizerBase.
 */
using System.Collections.Generic;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DAC;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Support
{
    internal sealed class AlarmSynchronizerNull : AlarmSynchronizerBase, IAlarmSynchronizer, IAlarmAccess
    {
        public AlarmSynchronizerNull(IDeclaration decl)
            : base(decl)
        {
        }

        #region IAlarmSynchronizer Members

        void IAlarmSynchronizer.SynchronizeAlarmsOfFB(ILine line, ITypeData oldTypeData, bool anyPlc)
        {
            SynchronizeAlarmsOfFB(line, oldTypeData, anyPlc);
        }

        void IAlarmSynchronizer.SynchronizeAlarmsOfIDB(ICoreObject substituteAlarmContainer)
        {
            SynchronizeAlarmsOfIDB(substituteAlarmContainer);
        }

        void IAlarmSynchronizer.ExportAlarmXml(IMember member, XmlWriter xw)
        {
        }

        void IAlarmSynchronizer.ImportAlarmXml(IMember member, XmlReader xr)
        {
            // Skips the element so the reader moves past it just as it does in AlarmSynchronizer,
            // even though nothing is imported.
            xr.Skip();
        }

        public string CopyAlarmData(IMember member)
        {
            return null;
        }

        public bool PasteAlarmData(ILine line, string data)
        {
            return false;
        }

        IAlarm IAlarmSynchronizer.GetAlarm(IMember member)
        {
            return null;
        }

        bool IAlarmSynchronizer.IsKnownAlarm(TypeClass alarmType)
        {
            return false;
        }

		ICoreObject IAlarmAccess.GetAlarmObject(IMember member)
		{
			return null;
		}

        uint IAlarmAccess.GetAlarmNumber(IMember member)
        {
            // Same value as AlarmSynchronizer.NoAlarmValue, meaning no alarm.
            return uint.MaxValue;
        }

        public IList<IAlarm> GetPlusAlarms()
        {
            return null;
        }        

        public IMember GetPLCAlarmIDMember(IAlarm alarm, bool nameSearchOnly)
        {
            return null;
        }

        public IList<AlarmData> CollectPlusAlarmData()
        {
            return null;
        }
        #endregion
    }
}
