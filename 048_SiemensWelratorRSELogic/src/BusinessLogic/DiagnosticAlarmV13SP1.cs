using System;
using System.Globalization;
using System.Text;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.AlarmServices.Constants;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.AlarmServices.ObjectFrame.Alarms;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.RSE.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    public class DiagnosticAlarmV13SP1 : DiagnosticAlarm
    {
        /// <summary>
        /// the alarm id of the alarm overflow alarm in S7-1500
        /// </summary>
        private const int AlarmOverflowAlarmId = 511;
        private uint m_AlarmNumber;
        private string m_sPostCategoryName;

        /// <summary>
        /// Constructor
        /// </summary>
        public DiagnosticAlarmV13SP1(AlarmCategoryTypeId categoryId, ICoreObject plcCoreObject,
            IServiceProvider serviceProvider, int errorTextListID, ITextList textList254,RseAlarmManager rseAlarmManager)
            : base(categoryId, plcCoreObject, serviceProvider, errorTextListID, textList254)
        {
             AlarmId = AlarmCategory.AlarmId;

            uint tempAlarmId;
            // Ids of 256 and up map back onto the same lookup key, so 300 and 44 share the event
            // class and category name entries.
            if (AlarmId >= 256)
                Alid = AlarmId - 256;
            else
                Alid = AlarmId;

            string tempStr = null;
            EventClassDictValueValid = EventClassDict.TryGetValue(Alid, out tempStr);

            // An event class only counts if the lookup hits, is non-empty and is not the no-send
            // marker; otherwise it stays null.
            if (EventClassDictValueValid && !string.IsNullOrEmpty(tempStr) && (tempStr != cNoSendEventClass))
            {
                EventClass = tempStr;
            }
            else
            {
                EventClass = null;
            }            

             // Adds a fixed base to the category alarm id before it is passed to RseAlarmNumber;
             // RseAlarmNumber derives the stored alarm number and the category postfix from it.
             tempAlarmId = (UInt32)(AlarmCategory.AlarmId + 0x60001B58);
            RseAlarmNumber rsenr= new RseAlarmNumber(rseAlarmManager, tempAlarmId, categoryId, errorTextListID);
            // A constructor never returns null, so only the first branch runs; the fallback values
            // cannot be reached here.
            if (rsenr != null)
            {
                m_AlarmNumber =rsenr.AlarmNumber;
                m_sPostCategoryName = rsenr.GetPostFixCategoryName(errorTextListID);
            }
            else
            {
                m_AlarmNumber = 0;
                m_sPostCategoryName = "ERROR";
            }
        }

        /// <summary>
        /// whichText selects the text: 0 is the info text, 1 the alarm text, and 2 the additional
        /// text, which is only used on S7-1500.
        /// </summary>
        protected override StringBuilder GetText(CultureInfo culture, int whichText, IRseAlarmService rseAlarmService, string eventClass)
        {
            StringBuilder returnValue = new StringBuilder();

            //S7-1500 handling
            if (Is1500CPU)
            {
                // On S7-1500 a non-empty entry from text list 254 replaces the template text and
                // skips placeholder conversion.
                if (whichText == 1)
                {
                    var textEntryFromTextList254 = GetTextEntryFromTextList254(culture);
                    if (!string.IsNullOrEmpty(textEntryFromTextList254))
                    {
                        returnValue.Append(textEntryFromTextList254);
                        return returnValue;
                    }
                }
            }

            // Without an alarm service the builder comes back empty, except for the text list 254
            // case above.
            if (rseAlarmService == null)
                return returnValue;


            if (whichText == 1)
            {
                returnValue.Append(AlarmTemplate.GetText(culture));
            }
            else if (whichText == 0)
                returnValue.Append(AlarmTemplate.GetInfoText(culture));
            else if (whichText == 2 && Is1500CPU)
                returnValue.Append(AlarmTemplate.GetAdditionalText1(culture));

            // Placeholders are replaced in the builder itself, so this must run after the template
            // text has been appended.
            rseAlarmService.ConvertPlaceHoldersToAlarmOperands(returnValue, Defaults.PlaceholderList,
                this.PlcCoreObject, GSDAdditionalORTextListId,
                eventClass, culture);

            return returnValue;
        }

        /// <summary>
        /// Picks the first send-and-acknowledge template whose id equals the event class and turns
        /// on its events. Throws if none matches or creation yields null.
        /// </summary>
        protected override IAlarmDataTemplate GetAlarmEventsTemplate(string eventClass)
        {
            IRseMetaDataService rseMetaDataService = (IRseMetaDataService)ServiceProvider.GetService(typeof(IRseMetaDataService));            

            AlarmSendAndAcknowledgeTemplate rseAlarmEventsTemplate = null;
            foreach (IAlarmDataTemplateDefaults alarm in rseMetaDataService.AlarmSendAndAckTemplates)
            {
                if (alarm.id == eventClass)
                {
                    rseAlarmEventsTemplate = CreateAlarmSendAndAcknowledgeTemplate(alarm);
                    if (rseAlarmEventsTemplate == null)
                        break;

                    rseAlarmEventsTemplate.EnableEvents();
                    break;
                }
            }

            if (rseAlarmEventsTemplate == null)
                throw new InvalidOperationException("RSE meta data inconsistent. No alarm send and acknowledgement template for id " + eventClass);

            return (IAlarmDataTemplate)rseAlarmEventsTemplate;
        }

        /// <summary>
        /// Override point for each version; the V14 subclass returns its own template type here.
        /// </summary>
        protected virtual AlarmSendAndAcknowledgeTemplate CreateAlarmSendAndAcknowledgeTemplate(IAlarmDataTemplateDefaults data)
        {
            return new AlarmSendAndAcknowledgeTemplateV13SP1(data, PlcCoreObject, ServiceProvider);
        }

        /// <summary>
        /// Copies the template's alarm class onto the alarm only if it differs, is not being
        /// deleted or already deleted, and the alarm is not a System alarm. In every other case the
        /// system alarm class path is used.
        /// </summary>
        protected override bool SetAlarmClass(IRseAlarmService rseAlarmService, IAlarm alarm, AlarmType type)
        {
            if (alarm == null)
                return false;

            AlarmSendAndAcknowledgeTemplate alarmSendAndAckTemplate = AlarmSendAndAckTemplate as AlarmSendAndAcknowledgeTemplate;
            if (alarmSendAndAckTemplate == null)
                return false;

            if ( (alarmSendAndAckTemplate.AlarmClass != null) &&
                (alarmSendAndAckTemplate.AlarmClass != alarm.AlarmClass) &&
                !((IBusinessLogicObject)alarmSendAndAckTemplate.AlarmClass).CoreObject.IsDeleting &&
                !((IBusinessLogicObject)alarmSendAndAckTemplate.AlarmClass).CoreObject.IsDeleted &&
                type != AlarmType.System)
            {
                alarm.AlarmClass = alarmSendAndAckTemplate.AlarmClass;
            }
            else
            {
                return SetSystemAlarmClass(rseAlarmService, alarm, type, alarmSendAndAckTemplate);
            }

            return true;
        }

        /// <summary>
        /// Only true for System alarms that already have a class whose name differs from the second
        /// entry in AlarmClassConstants.Names.
        /// </summary>
        protected override bool ShouldSystemAlarmClassBeSet(IAlarm alarm, AlarmType type)
        {
            if ((type == AlarmType.System) &&
                (alarm != null) &&
                (alarm.AlarmClass != null) &&
                (alarm.AlarmClass.Name != AlarmClassConstants.Names[1]))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Only PC alarms receive the template's acknowledgement; other types are left as they are.
        /// </summary>
        protected override void EnsureAcknowledgementIsSet(IAlarm alarm, AlarmType type)
        {
            if (type == AlarmType.PCAlarm)
            {
                ISimpleControllerAlarm pcAlarm = alarm as ISimpleControllerAlarm;
                if ((pcAlarm != null) &&
                    (pcAlarm.Acknowledgement != AlarmSendAndAckTemplate.Acknowledgement))
                {
                    pcAlarm.Acknowledgement = AlarmSendAndAckTemplate.Acknowledgement;
                }
            }
        }

        /// <summary>
        /// Always true in this version, so newly created alarms always get their class set.
        /// </summary>
        protected override bool ShouldAlarmClassBeSet(IAlarm alarm, AlarmType type)
        {
                return true;
        }

      /// <summary>
        /// Writes data to the alarm controller.
        /// </summary>
        /// <param name="rseSettingsService">The used rse settings service.</param>
        /// <returns>the diagnostic alarm core object in the alarm controller.</returns>
        public override ICoreObject WriteData(IRseSettingsService rseSettingsService)
        {
            // Returns the alarm core object that was kept or deleted, which can be null. A new
            // alarm is not returned.
            IRseAlarmService alarmService = (IRseAlarmService)ServiceProvider.GetService(typeof(IRseAlarmService));
           
            // The lookup key is the id folded by 256, the same as Alid in the constructor.
            int alarmId = AlarmCategory.AlarmId;
            int tmpAlarmId = alarmId;
            if (tmpAlarmId >= 256)
                tmpAlarmId = tmpAlarmId - 256;

            ICoreObject cObject = null;
            IAlarm alarm = alarmService.GetExistingAlarm(PlcCoreObject, AlarmNumber);

            if (alarm != null)
            {
                ResetPriorityToTypeAlarmIfPriorityIsSet(alarm);

                // store the old alarm (if not new created)
                // (the alarm object is not stored because of problems with .NET Interop and COM Interfaces
                cObject = ((IBusinessLogicObject)alarm).CoreObject;
            }

            // check if it is ok to create a new diagnostic alarm (it is not ok if this alarm 
            // is disabled with the central event settings of rse)
            String tmpEventClass = null;
            // If there is no event class, an empty one or the no-send marker, any existing alarm
            // is deleted and nothing is created.
            if ((!EventClassDict.TryGetValue(tmpAlarmId, out tmpEventClass)) /* alarm is not suppressed */
                || (string.IsNullOrEmpty(tmpEventClass))
                || (tmpEventClass == cNoSendEventClass))
            {
                // alarm should be deleted
                cObject?.Delete();
                return cObject;
            }

            // use the template of the first alarm event
            if (AlarmSendAndAckTemplate == null)
                AlarmSendAndAckTemplate = GetAlarmEventsTemplate(tmpEventClass);


            // Non-1500 CPUs always use PC alarms. On S7-1500, ids below 256 are System and the
            // rest SystemVesioned.
            AlarmType alarmType = AlarmType.PCAlarm;
            if (Is1500CPU)
            {
                if (alarmId < 256)
                    alarmType = AlarmType.System;
                else
                    alarmType = AlarmType.SystemVesioned;
            }

            if (ShouldAlarmBeSuppressed(alarmType, alarmId))
            {
                OldAlarmCoreObj?.Delete();
                return OldAlarmCoreObj;
            }

            // The three flags pick the path: create a new alarm, update class or acknowledgement
            // in place, or rewrite only the texts.
            bool createNewDiagA = false;
            bool alarmClassWasChanged = false;
            bool needToChangeTexts = false;

            if (OldAlarm == null)
                createNewDiagA = true;
            
            if (OldAlarmCoreObj != null) // we have a  diaggenerated alarm
            {
                // If the old alarm has the wrong interface it is deleted and recreated. diagA
                // stays null, so the code below relies on createNewDiagA being set first.
                ISimpleControllerAlarm diagA = OldAlarm as ISimpleControllerAlarm;
                if (diagA == null)
                {
                    OldAlarmCoreObj.Delete();
                    createNewDiagA = true; // should never happen!
                }

                uint alarmNumber = 0;
                if (Is1500CPU)
                {
                    // On S7-1500 an old alarm that is not a plus alarm is deleted and the method
                    // returns without creating a replacement.
                    IControllerAlarmPlus controllerAlarm = diagA as IControllerAlarmPlus;
                    if (controllerAlarm != null)
                        alarmNumber = ((IAlarm)controllerAlarm).Id;
                    else
                    {
                        if (diagA != null)
                            OldAlarmCoreObj.Delete();
                        return OldAlarmCoreObj;
                    }
                }
                else
                {
                    if (OldAlarm != null)
                        alarmNumber = OldAlarm.Id;
                }

                // A different alarm number means the old alarm cannot be reused.
                if (alarmNumber != AlarmNumber)
                    createNewDiagA = true;

                //for S7-1500 the alarm number is different because of the usage of the UID.
                //first check if template or diagnostic alarm has changed
                if (!createNewDiagA)
                {
                    // Differences in class, acknowledgement or priority count as a class change,
                    // except for System alarms, which keep their own class.
                    if ((OldAlarm == null) ||
                        (OldAlarm.AlarmClass != AlarmSendAndAckTemplate.AlarmClass))
                    {
                        if (alarmType != AlarmType.System)
                            alarmClassWasChanged = true;
                    }

                    //check acknoledgement
                    if(!createNewDiagA && !alarmClassWasChanged && diagA.Acknowledgement != AlarmSendAndAckTemplate.Acknowledgement && alarmType != AlarmType.System)
                        alarmClassWasChanged = true;

                    if (!createNewDiagA && !alarmClassWasChanged && ((IAlarm)diagA).AlarmClass != null&& ((IAlarm)diagA).AlarmClass.Priority != AlarmSendAndAckTemplate.Priority)
                        alarmClassWasChanged = true;

                    //check texts
                    if (!createNewDiagA)
                        needToChangeTexts = CheckAlarmTexts(diagA,  Cultures, RseAlarmService, tmpEventClass);
                }
            }
            else
                createNewDiagA = true;


            //if an old alarm was found but should not be used, than we have to delete it
            if(createNewDiagA && OldAlarmCoreObj != null && OldAlarm is ISimpleControllerAlarm)
                OldAlarmCoreObj.Delete();

            // A reused alarm with no class, or a System alarm with the wrong class, also takes the
            // class update path.
            if (!createNewDiagA)
            {
                //check alarm types (for instance for layout overflow)
                if (!alarmClassWasChanged && (OldAlarm == null || OldAlarm.AlarmClass == null || ShouldSystemAlarmClassBeSet(OldAlarm, alarmType)))
                {
                    alarmClassWasChanged = true;
                }
            }

            if (!createNewDiagA && (alarmClassWasChanged || needToChangeTexts))
            {
                bool success = true;
                // if necessary set the new alarm class
                if (alarmClassWasChanged)
                {
                    success = SetAlarmClass(RseAlarmService, OldAlarm, alarmType);
                    EnsureAcknowledgementIsSet(OldAlarm, alarmType);
                }

                // If the class or the texts cannot be applied in place, the alarm is rebuilt from
                // scratch.
                if (!success)
                {
                    OldAlarmCoreObj.Delete();
                    createNewDiagA = true;
                }
                else
                {
                    // if necessary change the texts
                    if (needToChangeTexts)
                    {
                        success = SetAlarmTexts(OldAlarm as ISimpleControllerAlarm, Cultures, RseAlarmService, tmpEventClass);
                        if (!success)
                        {
                            OldAlarmCoreObj.Delete();
                            createNewDiagA = true;
                        }
                    }
                }
            }

            if (createNewDiagA)
            {
                string alName = null;
                alName = null;
                bool exists = AlCatNames.TryGetValue(Alid, out alName);

                // The name is the category name, or Defaults.id when there is none, followed by
                // "_", the id as four hex digits and the postfix. Example: id 300 gives "_012C".
                string temp = "_" + AlarmId.ToString("X4", CultureInfo.InvariantCulture) + m_sPostCategoryName;
                if (!exists || String.IsNullOrEmpty(alName))
                {
                    alName = Defaults.id + temp;
                }
                else
                {
                    alName += temp;
                }

                IAlarm diagAl = null;

                if (Is1500CPU)
                {
                    // S7-1500 creates plus alarms keyed by the raw id. Other CPUs create system
                    // alarms keyed by AlarmNumber.
                    PlusAlarm = RseAlarmService.GetOrCreateAlarm(PlcCoreObject, alName, alarmType, (uint)AlarmId);
                    if (PlusAlarm != null)
                    {
                        SetAlarmTexts(PlusAlarm, Cultures, RseAlarmService, tmpEventClass);
                        diagAl = PlusAlarm;                        
                    }
                    else
                    {
                        RseHelper.Assert(false, "plusAlarm couln't be created : " + AlarmId);
                        return OldAlarmCoreObj;
                    }
                }
                else
                {
                    SystemAlarm = RseAlarmService.GetOrCreateAlarm(PlcCoreObject, alName, AlarmNumber);

                    if (SystemAlarm != null)
                    {
                        SystemAlarm.Acknowledgement = AlarmSendAndAckTemplate.Acknowledgement;
                        ((IAlarm)SystemAlarm).DisplayClass = AlarmTemplate.DisplayClass;
                        ((IAlarm)SystemAlarm).Range = AlarmRange;
                        SetAlarmTexts(SystemAlarm, Cultures, RseAlarmService, tmpEventClass);
                        diagAl = SystemAlarm;
                    }
                    else
                    {
                        {
                            RseHelper.Assert(false, "Alarm_s couln't be created : " + AlarmId);
                            return OldAlarmCoreObj;
                        }
                    }
                }

                if (diagAl != null)
                {
                    diagAl.AcknowledgementGroup = AlarmTemplate.AcknowledgementGroup;
                    diagAl.Report = AlarmTemplate.Report;
                }

                // if necessary set the new alarm class
                if (ShouldAlarmClassBeSet(diagAl, alarmType))
                    SetAlarmClass(RseAlarmService, diagAl, alarmType);
            }
            
            return OldAlarmCoreObj;
        }

        /// <summary>
        /// Only an alarm flagged as having its priority overridden by the V14 upgrade is reset to
        /// the class priority of its type.
        /// </summary>
        private void ResetPriorityToTypeAlarmIfPriorityIsSet(IAlarm oldAlarm)
        {
            //In order to keep the old compatibility the priority value of the DiagnosticAlarm was reset to the type alarm
            //value when the value differs.
            if (oldAlarm != null)
            {
                if (IsAlarmDataPriorityOverriddenFromV14Upgrade(((IBusinessLogicObject) oldAlarm).CoreObject))
                {
                    var currentOldAlarm = oldAlarm as ISmallControllerAlarm;
                    if (currentOldAlarm != null)
                        currentOldAlarm.ResetPriorityToTypeAlarmClassValue();
                    else
                        (oldAlarm as IControllerAlarmPlus)?.ResetPriorityToTypeAlarmClassValue();
                }
            }
        }

        private static bool IsAlarmDataPriorityOverriddenFromV14Upgrade(ICoreObject coreObject)
        {
            var coreObjectWrapper = new RSECoreObject(coreObject);
            return coreObjectWrapper.IsAlarmDataPriorityOverriddenFromV14Upgrade;
        }

        /// <summary>
        /// If an event does not report itself, there is no need to create a system alarm in the alarm controller.
        /// <para>
        /// There is a <b>problem</b> with the layout overflow. The alarm class for type alarms is 'Warning'. But the B361
        /// creates an error. With type system the diagnostic buffer is full, with type alarm_sq the event is send to the message
        /// view. For that case we set an exception in the check.
        /// </para>
        /// </summary>
        private bool ShouldAlarmBeSuppressed(AlarmType type, int alarmId)
        {
            // Alarm 511 is never suppressed on S7-1500, even when its template does not report
            // itself.
            if ( alarmId == AlarmOverflowAlarmId && (type != AlarmType.PCAlarm))
            {
                //The layout overflow is an alarm in S7-1500 CPUs. So even if the template doesn't report itself
                //we should not suppress it.
                return false;
            }

            // Without a template, or with a non-reporting one, every alarm except a System alarm
            // is suppressed.
            if ((AlarmSendAndAckTemplate == null) || (!AlarmSendAndAckTemplate.Report)) // this does not report itself?
                if (type != AlarmType.System) //Is not a system alarm (of a cpu 1500)
                    return true; //suppress any page alarm in the alarm controller

            return false;
        }
        
        /// <summary>
        /// Indicates if the alarm shall be acknowledged.<para>
        /// reads Acknowledgement from alarm event template.</para>
        /// </summary>
        public override bool Acknowledgement
        {
            // Loads the template lazily. Returns false rather than throwing when no usable event
            // class exists.
            get
            {
                // if no template is set, try to use the first available template for the alarm
                if (AlarmSendAndAckTemplate == null)
                {
                    // no send event class found ?
                    // (is compared with NO_SEND. If so, a synchronization of the nodes of RSE and DSE
                    // is not possible because no alarm event exists to the fault. In this case avoid
                    // crash because of NULL pointer dereference.)
                    String tempEventClass = null;
                    if ((!EventClassDict.TryGetValue(Alid, out tempEventClass)) /* alarm is not suppressed */
                        || (string.IsNullOrEmpty(tempEventClass))
                        || (tempEventClass == cNoSendEventClass))
                        return false;

                    AlarmSendAndAckTemplate = GetAlarmEventsTemplate(tempEventClass);
                }

                if (AlarmSendAndAckTemplate != null)
                {
                    return AlarmSendAndAckTemplate.Acknowledgement;
                }
                return false;
            }
        }

        /// <summary>
        /// Gives the (generated by DSE) (system) alarm number
        /// <para>
        /// Used by service RseAlarm#CreateSystemOrPCAlarm
        /// see  5.6.10.1.1. 
        /// Alarm numbers are unique within each alarm controller or alarm system. In the application 
        /// domain(HiPath 8000) we create a system/PC/Plus alarm for each diagnostic error, so that the 
        /// alarm numbers of these alarms must be unique, too. 
        /// A diagnostic error contains the following information that can be used to generate a unique 
        /// alarm number for the system: 
        /// Controller ID: ID of the PLC lifelist, which n is unique across all PLC 
        /// engineering projects. 
        /// Device id. 
        /// <para> 
        /// System alarm number=Bit 31 to Bit 29--> Internal Value ALARM_SYSTEM_LOCAL | 
        /// Bit 28--> Internal Value ID_Reserved | 
        /// Bit 27 to Bit 16(12 Bits)--> PLC lifelist id | 
        /// Bit 15 to Bit 8(8 Bits)--> error type id | 
        /// Bit 7 to Bit 0(8 Bits)--> error id</para></para>
        /// </summary>
        public override uint AlarmNumber
        {
            // Priority order: plus alarm secondary id, then existing system alarm id, then the
            // constructor number on non-1500 CPUs or the raw id on 1500.
            get
            {
                uint alarmNumber;
                if (SystemAlarm == null)
                {
                    alarmNumber = (uint)AlarmCategory.AlarmId;
                    if(!Is1500CPU)
                    {
                        alarmNumber = m_AlarmNumber;
                        // 0 means no alarm is reported for a non-1500 template that does not
                        // report itself.
                        if (AlarmSendAndAckTemplate != null && AlarmSendAndAckTemplate.Report == false) // this does not report itself?
                            return 0; //no alarm should be reported by the DSE
                    }
                    
                }
                else
                    alarmNumber = ((IAlarm)SystemAlarm).Id;

                // A plus alarm always wins, even over an existing system alarm.
                if (PlusAlarm != null)
                {
                    alarmNumber = PlusAlarm.SecondaryAlarmId;
                }
                    return alarmNumber;
            }
        }
    }
}
