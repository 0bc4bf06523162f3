/*
 * Connects a block's interface members to the alarm manager: it tells which members are alarms,
 * exports, imports, copies and pastes their alarm settings as an AlarmInfo XML element, and maps
 * members to alarms and alarms back to members. Member-to-alarm lookup asks the manager for the
 * alarms under the declaration's core object, then matches first by member ID and then by a name
 * path of multi-instance ancestors. Alarm-to-member lookup searches a data view of the declaration
 * the same two ways and ends at the Base, Alarm_ID, ALID child. Alarm types and manager access
 * come from AlarmSynchronizerBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DAC;
using Siemens.Welrator.Lang.BlockInterface.DOLBlockHandling.Support.Utilities;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.AlarmServices.Interfaces;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Support
{
    /// <summary>
    /// Interface entry command to handle alarms
    /// </summary>
    internal sealed class AlarmSynchronizer : AlarmSynchronizerBase, IAlarmSynchronizer, IAlarmAccess
    {
        /// <summary>
        /// Name of the wrapper element around each member's alarm XML; export, copy, import and
        /// paste all rely on it to find the alarm data.
        /// </summary>
        private const string s_AlarmXmlTag = "AlarmInfo";

        /// <summary>
        /// Alarm number reported by GetAlarmNumber when no alarm can be resolved for a member.
        /// </summary>
        public const uint NoAlarmValue = uint.MaxValue;

		/// <summary>
		/// Creates a new <see cref="AlarmSynchronizer"/> instance.
		/// </summary>
		/// <param name="declaration">Declaration conected with the block</param>
        public AlarmSynchronizer(IDeclaration declaration)
            : base(declaration)
        {
        }

        #region IAlarmSynchronizer Members

        void IAlarmSynchronizer.SynchronizeAlarmsOfFB(ILine line, ITypeData oldTypeData, bool anyPlc)
        {
            SynchronizeAlarmsOfFB(line, oldTypeData, anyPlc);
        }

        void IAlarmSynchronizer.ExportAlarmXml(IMember member, XmlWriter xw)
        {
            // Only first-level members are exported, so nested members never write their own
            // AlarmInfo element.
            if (member != member.FirstLevelMember)
            {
                return;
            }
            // A member is exported if its own type is an alarm, or if it is a struct in an
            // instance DB that holds alarms further down.
            if (IsAlarmMember(member) || IsExportAlarmRequiredForMember(member))
            {
                // Export here uses AlarmManager directly, so it is not limited to non-instance
                // data blocks the way CopyAlarmData is.
                ExportAlarmData(member, xw, AlarmManager);
            }
        }

        private bool IsExportAlarmRequiredForMember(IMember member)
        {
            if (member.Section != Section.Static
                || member != member.FirstLevelMember)
            {
                return false;
            }

            // Outside instance DBs, or for non-struct members, a static member without an alarm
            // type never needs an export.
            if (Declaration.IsInstanceDB && member.TypeData.Kind == TypeDataKind.Struct)
            {
                foreach (var child in TraverseTreeForChildAlarms(member))
                {
                    if (IsAlarmMember(child))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Yields alarm members found under the given member, evaluated lazily so the caller can
        /// stop at the first hit; sections other than Input and Static contribute nothing.
        /// </summary>
        private IEnumerable<IMember> TraverseTreeForChildAlarms(IEnumerable<IMember> parent)
        {
            foreach (var member in parent)
            {
                if (IsAlarmMember(member))
                {
                    yield return member;
                }
                else if (member.IsSection)
                {
                    // Input sections are searched one level deep only, so alarms inside structs
                    // under Input are not found.
                    if (member.Section == Section.Input)
                    {
                        foreach (var child in member)
                        {
                            if (IsAlarmMember(child))
                            {
                                yield return child;
                            }
                        }
                    }
                    else if (member.Section == Section.Static)
                    {
                        // Static sections and struct members are searched recursively through all
                        // nested levels.
                        foreach (var child in TraverseTreeForChildAlarms(member))
                        {
                            yield return child;
                        }
                    }
                }
                else if (member.TypeData.Kind == TypeDataKind.Struct)
                {
                    foreach (var child in TraverseTreeForChildAlarms(member))
                    {
                        yield return child;
                    }
                }
            }
        }

        void IAlarmSynchronizer.ImportAlarmXml(IMember member, XmlReader xr)
        {
            // If the reader is not on an AlarmInfo element the method returns without moving the
            // reader, leaving the node to the caller.
            if (xr.Name != s_AlarmXmlTag)
            {
                return;
            }

            IAlarmManager alarmManager = AlarmManager;
            if (alarmManager == null)
            {
                // Without an alarm manager the whole AlarmInfo element is skipped, so the reader
                // still ends up past it.
                xr.Skip();
                return;
            }

            alarmManager.ImportIxtaRoML(Declaration.CoreObject, member.Name, xr);

            // After a non-empty element has been imported, the reader must be on its closing
            // AlarmInfo tag; any other position means the import consumed too much or too little.
            if (!xr.IsEmptyElement)
            {
                if (xr.NodeType != XmlNodeType.EndElement || xr.Name != s_AlarmXmlTag)
                {
                    throw new ExportImportException("XML reader not in correct position after importing alarm info of " + member.Name);
                }
            }
            // Moves past the AlarmInfo element so the caller continues at the next sibling.
            xr.Skip();
        }

        /// <summary>
        /// Returns the member's alarm settings as an AlarmInfo XML fragment, or null when the
        /// member is not an alarm or the declaration does not allow alarms.
        /// </summary>
        public string CopyAlarmData(IMember member)
        {
            var alarmType = GetAlarmType(member.TypeData);
            if (alarmType == AlarmType.None)
            {
                return null;
            }

            // GetAlarmManager gives a manager only for data blocks that are not instance DBs; in
            // every other case copying yields null.
            IAlarmManager alarmManager = GetAlarmManager();
            if (alarmManager == null)
            {
                return null;
            }
            var sb = new System.Text.StringBuilder(256);
            // No XML declaration is written, so the string is a bare element that PasteAlarmData
            // can read back.
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (var xw = XmlWriter.Create(sb, settings))
            {
                xw.WriteStartElement(s_AlarmXmlTag);
                alarmManager.ExportIxtaRoml(Declaration.CoreObject, member.Name, xw);
                xw.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Imports a fragment made by CopyAlarmData into the alarm of the line's name; returns
        /// false when the line is not an alarm, alarms are not allowed, or the root is not
        /// AlarmInfo.
        /// </summary>
        public bool PasteAlarmData(ILine line, string data)
        {
            var alarmType = GetAlarmType(line.TypeData);
            if (alarmType == AlarmType.None)
            {
                return false;
            }

            IAlarmManager alarmManager = GetAlarmManager();
            if (alarmManager == null)
            {
                return false;
            }

            var settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
            using (var sr = new System.IO.StringReader(data))
            using (XmlReader xr = XmlReader.Create(sr, settings))
            {
                // Skips any leading declaration or whitespace so the root element name can be
                // checked.
                xr.MoveToContent();

                if (xr.Name != s_AlarmXmlTag)
                {
                    return false;
                }

                alarmManager.ImportIxtaRoML(Declaration.CoreObject, line.Name, xr);
                return true;
            }
        }

        void IAlarmSynchronizer.SynchronizeAlarmsOfIDB(ICoreObject substituteAlarmContainer)
        {
            SynchronizeAlarmsOfIDB(substituteAlarmContainer);
        }

        /// <summary>
        /// Returns null when the member is missing, the declaration's object is deleted, or the
        /// member's type is not an alarm; otherwise it looks the alarm up among those stored under
        /// the declaration.
        /// </summary>
        public IAlarm GetAlarm(IMember member)
        {
            if (member == null || Declaration.CoreObject.IsDeleted)
            {
                return null;
            }

            AlarmType alarmType = GetAlarmType(member.TypeData);
            if (alarmType == AlarmType.None)
            {
                return null;
            }

            return GetAlarmByMemberIdOrName(member);
        }

        ICoreObject IAlarmAccess.GetAlarmObject(IMember member)
        {
            var alarm = GetAlarm(member);
            return alarm == null ? null : alarm.CoreObject;
        }

        /// <summary>
        /// Gives an alarm number only for members of instance DBs that resolve to an alarm; every
        /// other case yields NoAlarmValue.
        /// </summary>
        uint IAlarmAccess.GetAlarmNumber(IMember member)
        {
            uint alarmNumber = NoAlarmValue;
            if (Declaration.IsInstanceDB && member != null)
            {
                var alarm = GetAlarm(member);
                if (alarm != null)
                {
                    alarmNumber = alarm.Id;
                }
            }

            return alarmNumber;
        }

        /// <summary>
        /// Determines whether the given alarm type is a valid alarm.
        /// </summary>
        public bool IsKnownAlarm(TypeClass type)
        {
            // Only the classic TypeClass mapping is used here, so a type counts only if it maps to
            // one of those alarm types and the controller's subtype lists that type.
            AlarmType alarmType = GetAlarmType(type);
            if (alarmType == AlarmType.None)
            {
                return false;
            }

            IAlarmManager alarmManager = AlarmManager;
            if (alarmManager == null)
            {
                return false;
            }

            VelvoTroVersionInfo info = Declaration.BlockLogicObject.PLC.VersionInfo;
            var alarmTypes = alarmManager.GetAlarmTypesForControllerTarget(info.SubType);
            return alarmTypes.Contains(alarmType);
        }

        /// <summary>
        /// Tries the member ID first and falls back to the name path; returns null when no manager
        /// exists or no alarms are stored under the declaration.
        /// </summary>
        private IAlarm GetAlarmByMemberIdOrName(IMember member)
        {
            var alarmManager = AlarmManager;
            var usedAlarms = (alarmManager != null) ? alarmManager.GetAlarmsByParent(Declaration.CoreObject, AlarmGroup.Invalid, null) : null;

            if (usedAlarms == null || usedAlarms.Count == 0)
            {
                return null;
            }

            IAlarm alarm = GetAlarmByMemberId(member, usedAlarms) ?? GetAlarmByName(member, usedAlarms);

            return alarm;
        }

        private static IAlarm GetAlarmByMemberId(IMember member, IList<IAlarm> usedAlarms)
        {
            // Alarm member IDs are compared as strings, so the member's ID is converted with
            // ToString before comparing.
            string memberID = member.MemberID.ToString();
            foreach (var alarm in usedAlarms)
            {
                var memberInfo = alarm.GetService<IAlarmMemberInfo>();
                if (memberInfo?.MemberId == memberID)
                {
                    return alarm;
                }
            }
            return null;
        }

        private static IAlarm GetAlarmByName(IMember member, IList<IAlarm> usedAlarms)
        {
            // Builds the path from the member's own name, adding the names of multi-instance
            // ancestors in front; for example, Fault inside multi-instance Motor1 inside an
            // ordinary struct Group gives the parts Motor1 and Fault, as Group is left out.
            var parts = new List<string> { member.Name };            

            // Walks up until the member root; sections and ancestors that are not multi-instance
            // are passed over without adding a name.
            for (IMemberContainer parent = member.Parent; !(parent is IMemberRoot); parent = parent.Parent)
            {
                var parentMember = parent as IMember;
                if (parentMember != null && !parentMember.IsSection && parentMember.TypeData.IsMultiInstance)
                {
                    parts.Insert(0, parentMember.Name);
                }
            }            
            
            foreach (var alarm in usedAlarms)
            {
                var memberInfo = alarm.GetService<IAlarmMemberInfo>();
                if (memberInfo != null && memberInfo.IsMemberPath(parts))
                {                    
                    return alarm;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Writes nothing, not even an empty AlarmInfo element, when no alarm manager is available.
        /// </summary>
        private void ExportAlarmData(IMember member, XmlWriter xw, IAlarmManager alarmManager)
        {
            if (alarmManager == null)
            {
                return;
            }
            xw.WriteStartElement(s_AlarmXmlTag);
            alarmManager.ExportIxtaRoml(Declaration.CoreObject, member.Name, xw);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Tells wether the given member has the type of an alarm
        /// </summary>
        private bool IsAlarmMember(IMember member)
        {
            AlarmType alarmType = GetAlarmType(member.TypeData);
            return (alarmType != AlarmType.None);
        }

		/// <summary>
		/// Gets all alarms of an instance DB, if the DB has the required attributes and belongs to a PlusController.
		/// </summary>
		/// <returns>A list with all alarms form the instance DB or null</returns>
		public IList<IAlarm> GetPlusAlarms()
		{
			// Returns null unless the declaration is an instance DB of the data block family on a
			// PLC family that SupportsPlusAlarms accepts.
			if (!SupportsPlusAlarms())
			{
				return null;
			}
			return AlarmManager?.GetAlarmsByParent(Declaration.CoreObject, AlarmGroup.Invalid, null);
		}

        IMember IAlarmSynchronizer.GetPLCAlarmIDMember(IAlarm alarm, bool nameSearchOnly)
        {
            // The member search runs on a data view built for alarm lookup, not on the
            // declaration's members directly.
            IMemberDataView dataView = Utilities.CreateDataView(Declaration, ViewElements.AlarmLookup);
            IMember childMember = TryGetMemberByMemberId(alarm, dataView);

            // With nameSearchOnly set, the name-path result is returned even when it is null,
            // replacing any member already found by ID.
            if (childMember == null || nameSearchOnly)
            {
                childMember = TryFindMemberByAlarmNamePath(alarm, dataView);
            }                       

            return childMember;
        }

        /// <summary>
        /// Returns one AlarmData per alarm under the declaration, holding the usable member ID or
        /// null, the name parts and the alarm ID; returns null instead of an empty list when there
        /// are no alarms.
        /// </summary>
        public IList<AlarmData> CollectPlusAlarmData()
        {
            if (!SupportsPlusAlarms())
            {
                return null;
            }

            var usedAlarms = AlarmManager?.GetAlarmsByParent(Declaration.CoreObject, AlarmGroup.Invalid, null);

            if (usedAlarms == null || usedAlarms.Count == 0)
            {
                return null;
            }

            return usedAlarms.Select((alarm) =>
            {
                return new AlarmData(GetAlarmMemberId(alarm), alarm.NameParts, alarm.Id); ;
            }).ToList();            
        }

        private bool SupportsPlusAlarms()
        {
            return Declaration.IsInstanceDB
                   && Declaration.BlockTypeFamily == BlockTypeFamily.DataBlock
                   && SupportsPlusAlarms(Declaration.PlcFamily);
        }

        private static string GetAlarmMemberId(IAlarm alarm)
        {
            var alarmMemberInfo = alarm.GetService<IAlarmMemberInfo>();
            var memberId = alarmMemberInfo?.MemberId;
            // A member ID that is missing, empty or starts with '<' counts as no ID, so callers
            // fall back to name-based lookup.
            if (string.IsNullOrEmpty(memberId) || memberId[0] == '<')
            {
                return null;
            }
            return memberId;
        }

        private static IMember TryGetMemberByMemberId(IAlarm alarm, IMemberDataView dataView)
        {
            var memberId = GetAlarmMemberId(alarm);
            if (memberId == null)
            {
                return null;
            }

            IMember member = dataView.Find(new MemberID(memberId));
            if (member == null)
            {
                return null;
            }

            // The alarm ID member sits under the found member's Base child, at Alarm_ID and then
            // ALID.
            return member.Base.Children["Alarm_ID"].Children["ALID"];            
        }      

        private static IMember TryFindMemberByAlarmNamePath(IAlarm alarm, IMemberContainer root)
        {
            // Appends the fixed tail to the alarm's name parts; for name parts Motor1 the walk is
            // Motor1, Base, Alarm_ID, ALID.
            var namePaths = new List<string>(alarm.NameParts) { "Base", "Alarm_ID", "ALID" };

            IMemberContainer child = root;

            foreach (var namePath in namePaths)
            {
                // The walk stops with null as soon as a step has no container, the container has
                // no children, or a name part is empty.
                if (child == null
                    || child.ChildrenCount == 0
                    || string.IsNullOrEmpty(namePath))
                {
                    return null;
                }

                child = child.Children[namePath];
            }

            // Returns null if the last step is a container that is not a member.
            return child as IMember;
        }        
    }
}
