/*
 * Extends alarm access with operations that keep an interface's alarms in step with its members.
 * An FB line is synchronized, optionally against its previous type data. An instance DB is
 * synchronized, optionally through a substitute alarm container. Member alarm data moves through
 * XML writers and readers, or through a string for copy and paste. Plus alarms can be listed or
 * gathered as AlarmData.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.IdentHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.ObjectFrame.Structures;
using Siemens.Welrator.PlcLanguages.DataConverter;
using Siemens.Welrator.AlarmServices.Interfaces.Structures;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.Interfaces.Views;
using Siemens.Welrator.Lang.BlockInterface.DAC;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Support
{
    /// <summary>
    /// Provides functions for management of alarms and profiles for an interface
    /// </summary>
    internal interface IAlarmSynchronizer : IAlarmAccess
    {
        void SynchronizeAlarmsOfFB(ILine line, ITypeData oldTypeData = null, bool anyPlc = false);

        void SynchronizeAlarmsOfIDB(ICoreObject substituteAlarmContainer = null);

        void ExportAlarmXml(IMember member, XmlWriter xw);

        void ImportAlarmXml(IMember member, XmlReader xr);

        string CopyAlarmData(IMember member);

        bool PasteAlarmData(ILine line, string data);

        IAlarm GetAlarm(IMember member);

        bool IsKnownAlarm(TypeClass alarmType);

        IList<IAlarm> GetPlusAlarms();

        /// <summary>
        /// With nameSearchOnly, left false by default, the lookup can be narrowed to a name search.
        /// </summary>
        IMember GetPLCAlarmIDMember(IAlarm alarm, bool nameSearchOnly = false);

        IList<AlarmData> CollectPlusAlarmData();

    }
}
