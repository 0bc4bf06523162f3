/*
 * Builds and maintains the controller alarm object for one diagnostic alarm category, and decides
 * from the category's event class whether that alarm should exist at all. The constructor and the
 * members that look up the event class map any ID at or above 256 down by 256 for the event-class
 * and category-name lookups. Acknowledgement and WriteData resolve AlarmSendAndAckTemplate through
 * GetAlarmEventsTemplate on first use and cache it. AlarmNumber reads that template's Report flag,
 * so the number it gives depends on whether a template is already cached. WriteData compares the
 * previously found alarm (OldAlarm) with the template and then deletes it, updates its class and
 * texts in place, or deletes and recreates it through the alarm service, with recreation as the
 * fallback when an update fails.
 */
using System;
using System.Globalization;
using System.Text;

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.AlarmServices.Constants;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    public class DiagnosticAlarmV12 : DiagnosticAlarm
    {
        /// <summary>
        /// IDs at or above this value are treated as offset copies of a base ID. For example, 260
        /// normalizes to 4 for the event-class and name lookups, while AlarmId keeps 260.
        /// </summary>
        private const int cModuleDiagnosticsAlarmBoundary = 256;
        /// <summary>
        /// Added to the raw category ID in AlarmNumber when Is1500CPU is false.
        /// </summary>
        private const uint cClassicAlarmNumberOffset = 0x60001B58;

        /// <summary>
        /// Caches the resolved template in AlarmSendAndAckTemplate. While nothing is cached and the
        /// normalized ID has no usable event class, it returns false without caching anything, so
        /// the dictionary lookup repeats on every read.
        /// </summary>
        public override Boolean Acknowledgement
        {
            get
            {
                if (AlarmSendAndAckTemplate == null)
                {
                    String alEventClass = null;
                    int alarmIdNormalized = AlarmCategory.AlarmId;
                    if (alarmIdNormalized >= cModuleDiagnosticsAlarmBoundary)
                        alarmIdNormalized = alarmIdNormalized - cModuleDiagnosticsAlarmBoundary;

                    // alarms without an event class are not acknowledged
                    if ((EventClassDict.TryGetValue(alarmIdNormalized, out alEventClass) == false)
                            || String.IsNullOrEmpty(alEventClass)
                            || (alEventClass == cNoSendEventClass))
                    {
                        return false;
                    }
                    // Throws InvalidOperationException when the meta data lists no template with
                    // this event class ID, so an inconsistent configuration surfaces here instead
                    // of as a false result.
                    AlarmSendAndAckTemplate = this.GetAlarmEventsTemplate(alEventClass);
                }
                if (AlarmSendAndAckTemplate == null)
                    return false;

                return AlarmSendAndAckTemplate.Acknowledgement;
            }
        }

        /// <summary>
        /// Precedence runs as follows: PlusAlarm's secondary ID overrides everything, then
        /// SystemAlarm.Id, then the category ID. Example: category 5 on a controller where
        /// Is1500CPU is false and no system alarm exists gives 5 + 0x60001B58 = 0x60001B5D, or 0 if
        /// the cached template has Report false.
        /// </summary>
        public override uint AlarmNumber
        {
            get
            {
                uint val;
                if (SystemAlarm == null)
                {
                    val = (uint)AlarmCategory.AlarmId;
                    if (this.Is1500CPU == false)
                    {
                        val += cClassicAlarmNumberOffset;
                        // The zero result only appears once a template is cached; before that, the
                        // offset number is returned even for a non-reporting class. Returning here
                        // also skips the PlusAlarm override below.
                        if ((AlarmSendAndAckTemplate != null) && (AlarmSendAndAckTemplate.Report == false))
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    val = SystemAlarm.Id;
                }
                if (PlusAlarm != null)
                {
                    val = PlusAlarm.SecondaryAlarmId;
                }
                return val;
            }
        }

        /// <summary>
        /// Stores the raw category ID in AlarmId and the normalized one in Alid, then records
        /// whether Alid has an event class entry. EventClass stays null when that entry is missing,
        /// empty or equal to cNoSendEventClass. These are the same three cases that make
        /// Acknowledgement false and make WriteData delete the alarm.
        /// </summary>
        public DiagnosticAlarmV12(Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId categoryId, ICoreObject plcCoreObject, System.IServiceProvider serviceProvider, int errorTextListID, ITextList textList254)
                : base(categoryId, plcCoreObject, serviceProvider, errorTextListID, textList254)
        {
            String eventClass = null;

            this.AlarmId = AlarmCategory.AlarmId;

            if (this.AlarmId >= cModuleDiagnosticsAlarmBoundary)
            {
                // module diagnostics alarms are normalized to the base alarm ID
                this.Alid = this.AlarmId - cModuleDiagnosticsAlarmBoundary;
            }
            else
            {
                this.Alid = this.AlarmId;
            }

            EventClassDictValueValid = EventClassDict.TryGetValue(Alid, out eventClass);

            if ((EventClassDictValueValid) &&
                !String.IsNullOrEmpty(eventClass) &&
                (eventClass != cNoSendEventClass))
                EventClass = eventClass;
            else
                EventClass = null;
        }

        /// <summary>
        /// A whichText of 1 selects the main text; any other value selects the info text. For
        /// Is1500CPU controllers, a non-empty entry from GetTextEntryFromTextList254 is returned as
        /// the main text without placeholder conversion. Otherwise the template text is appended
        /// and the service replaces its placeholders with alarm operands.
        /// </summary>
        protected override StringBuilder GetText(CultureInfo culture, int whichText, IRseAlarmService rseAlarmService, String eventClass)
        {
            StringBuilder sb = new StringBuilder();

            //check if GSD file was provided 
            if (Is1500CPU && (whichText == 1))
            {
                //get the alarm text from GSD-file
                String returnString = GetTextEntryFromTextList254(culture);
                if (String.IsNullOrEmpty(returnString) == false)
                {
                    sb.Append(returnString);
                    return sb;
                }
            }

            // Without a service nothing is appended, so the caller gets an empty builder rather
            // than unconverted template text.
            if (rseAlarmService == null)
                return sb;

            if (whichText == 1)
                sb.Append(AlarmTemplate.GetText(culture));
            else
                sb.Append(AlarmTemplate.GetInfoText(culture));

            rseAlarmService.ConvertPlaceHoldersToAlarmOperands(sb, Defaults.PlaceholderList, PlcCoreObject, GSDAdditionalORTextListId, eventClass, culture);

            return sb;
        }

        /// <summary>
        /// Searches the meta data templates linearly by ID; the first match is wrapped, has its
        /// events enabled and is returned. No match throws, so this method never hands null back to
        /// its callers.
        /// </summary>
        protected override IAlarmDataTemplate GetAlarmEventsTemplate(string eventClass)
        {
            IRseMetaDataService rseMetaDataService = (IRseMetaDataService)ServiceProvider.GetService(typeof(IRseMetaDataService));
            IAlarmDataTemplate alarmSendAndAckTemplate = null;
            foreach (IAlarmDataTemplateDefaults alarmEvent in rseMetaDataService.AlarmSendAndAckTemplates)
            {
                if (alarmEvent.id == eventClass)
                {
                    alarmSendAndAckTemplate = new AlarmSendAndAcknowledgeTemplateV12(alarmEvent, PlcCoreObject, ServiceProvider);
                    if (alarmSendAndAckTemplate == null)
                        break;
                    alarmSendAndAckTemplate.EnableEvents();
                    break;
                }
            }

            if (alarmSendAndAckTemplate == null)
                throw new System.InvalidOperationException("RSE meta data inconsistent. No alarm send and acknowledgement template for id " + eventClass);

            return alarmSendAndAckTemplate;
        }

        /// <summary>
        /// Returns false without changes when the service, the alarm, or a template of type
        /// AlarmSendAndAcknowledgeTemplate is missing; otherwise it delegates to
        /// SetSystemAlarmClass with that template. In the update branch of WriteData, false leads
        /// to deleting and recreating the alarm.
        /// </summary>
        protected override bool SetAlarmClass(IRseAlarmService rseAlarmService, IAlarm alarm, AlarmType type)
        {
            // This method can't be called for system alarms, since it is not possible to define an own acknowledgement behavior for 
            // these alarms. For this reason all calls to this method in DiagnosticAlarmV12 are preceded by a ShouldAlarmClassBeSet
            // call which only returns true for non-system alarms
            if ((rseAlarmService == null) || (alarm == null))
                return false;

            AlarmSendAndAcknowledgeTemplate t = AlarmSendAndAckTemplate as AlarmSendAndAcknowledgeTemplate;
            if (t == null)
                return false;

            return this.SetSystemAlarmClass(rseAlarmService, alarm, type, t);
        }

        /// <summary>
        /// True only when the alarm has a class whose name matches neither of the first two entries
        /// of AlarmClassConstants.Names; a null alarm or a null class gives false. The alarm type
        /// is not consulted.
        /// </summary>
        protected override bool ShouldSystemAlarmClassBeSet(IAlarm alarm, AlarmType type)
        {
            if ((alarm != null) && // Before writing check if the alarm is up to date to avoid unnecessary GAP ID consumption
                (alarm.AlarmClass != null) &&
                (alarm.AlarmClass.Name != Siemens.Welrator.AlarmServices.Constants.AlarmClassConstants.Names[0]) &&
                (alarm.AlarmClass.Name != Siemens.Welrator.AlarmServices.Constants.AlarmClassConstants.Names[1]))
                return true;

            return false;
        }

        /// <summary>
        /// Empty override, so the call WriteData makes right after SetAlarmClass has no effect in
        /// this class.
        /// </summary>
        protected override void EnsureAcknowledgementIsSet(IAlarm alarm, AlarmType type)
        {
            // No acknowledgement
        }

        /// <summary>
        /// True for a non-null alarm that has no class, is a ProviderError, differs from the
        /// template's acknowledgement, or has a class name outside the first two Names entries. The
        /// conditions are checked in that order, so the template is read only when the alarm has a
        /// class and is not a ProviderError. WriteData resolves the template before it calls this.
        /// </summary>
        protected override bool ShouldAlarmClassBeSet(IAlarm alarm, AlarmType type)
        {
            if ((alarm != null) && // Before writing check if the alarm is up to date to avoid unnecessary GAP ID consumption
                ((alarm.AlarmClass == null) || // set alarm class for plus alarms even if the category was modified after the import
                 (type == AlarmType.ProviderError) ||
                 (alarm.AlarmClass.Acknowledgement != AlarmSendAndAckTemplate.Acknowledgement) ||
                 ((alarm.AlarmClass.Name != Siemens.Welrator.AlarmServices.Constants.AlarmClassConstants.Names[0]) &&
                  (alarm.AlarmClass.Name != Siemens.Welrator.AlarmServices.Constants.AlarmClassConstants.Names[1]))
                 ))
                return true;

            return false;
        }

        /// <summary>
        /// Returns OldAlarmCoreObj on every path except the early exit for a missing event class.
        /// That exit deletes the alarm found through AlarmNumber and returns that alarm's core
        /// object instead.
        /// </summary>
        public override ICoreObject WriteData(Siemens.Welrator.Rse.Interfaces.Logic.Services.IRseSettingsService rseSettingsService)
        {
            IRseAlarmService rseAlarmService = (IRseAlarmService)ServiceProvider.GetService(typeof(IRseAlarmService));

            int alarmId = this.AlarmCategory.AlarmId;
            int alarmIdNormalized = alarmId;
            if (alarmIdNormalized >= cModuleDiagnosticsAlarmBoundary)
            {
                alarmIdNormalized = alarmIdNormalized - cModuleDiagnosticsAlarmBoundary;
            }

            ICoreObject alarmCoreObj = null;
            // This lookup runs before the template is resolved below. So for controllers where
            // Is1500CPU is false, the Report check inside AlarmNumber only takes effect here if a
            // template was cached earlier.
            IAlarm alarm = rseAlarmService.GetExistingAlarm(PlcCoreObject, this.AlarmNumber);
            if (alarm != null)
                alarmCoreObj = ((IBusinessLogicObject)alarm).CoreObject;

            Boolean recreate = false;
            Boolean updateAlarmClass = false;
            Boolean updateAlarmTexts = false;
            string eventClass = null;

            // alarms without an event class are removed
            if ((EventClassDict.TryGetValue(alarmIdNormalized, out eventClass) == false)
                    || String.IsNullOrEmpty(eventClass)
                    || (eventClass == cNoSendEventClass))
            {
                if (alarmCoreObj != null)
                    alarmCoreObj.Delete();
                return alarmCoreObj;
            }

            // Resolved only after the event class check, so GetAlarmEventsTemplate is never asked
            // for an empty or no-send class, and any exception it throws points to inconsistent
            // meta data.
            if (AlarmSendAndAckTemplate == null)
                this.AlarmSendAndAckTemplate = GetAlarmEventsTemplate(eventClass);

            // For Is1500CPU controllers, an ID below 256 gives ProviderError and 256 or above
            // gives ExtendedSimatinicProviderError; other controllers keep
            // SimatinicOrIxsaLorBasedError. Example: ID 300 on an Is1500CPU controller is
            // extended.
            AlarmType alarmType = AlarmType.SimatinicOrIxsaLorBasedError;
            if (this.Is1500CPU == true)
            {
                if (alarmId < cModuleDiagnosticsAlarmBoundary)
                {
                    alarmType = AlarmType.ProviderError;
                }
                else if (alarmId >= cModuleDiagnosticsAlarmBoundary)
                {
                    alarmType = AlarmType.ExtendedSimatinicProviderError;
                }
            }

            // A missing or non-reporting template removes the old alarm for every type except
            // ProviderError, which continues so its alarm is kept and updated.
            if ((this.AlarmSendAndAckTemplate == null) || (this.AlarmSendAndAckTemplate.Report == false))
            {
                if (alarmType != AlarmType.ProviderError)
                {
                    if (this.OldAlarmCoreObj != null)
                        this.OldAlarmCoreObj.Delete();
                    return this.OldAlarmCoreObj;
                }
            }

            ISimpleControllerAlarm alarmSimple = null;

            if (OldAlarm == null)
                recreate = true;

            // we found an alarm, but:
            //  #) cpu version 1200/1500
            //  #) or the type is not an more artificial alarm
            //  #) or it uses the system alarm mechanism,
            // so I will delete the alarm found, because
            //  #) cpu version 1200/1500 => ArtificialAlarm is a ControllerAlarm (E460 OB 100) or a PlusControllerAlarm
            //  #) the alarm is obsolete and the CPU doesn't know this alarm, so I will delete it
            //  #) the alarm is old and the CPU knows it - but a new one will generated
            if (this.OldAlarmCoreObj != null)
            {
                /* E460 OB 100 is an alarm type for not fully supported alarms in Welrator +
                 * must be deleted every time when the alarmId doesn't match or the alarmtype was changed */
                alarmSimple = OldAlarm as ISimpleControllerAlarm;
                if (alarmSimple == null)
                {
                    /* OldAlarmCoreObj is the alarm coreobj for OldAlarm. So if "alarmSimple" is null and OldAlarm is non-null then 
                       OldAlarmCoreObj cannot be null */
                    this.OldAlarmCoreObj.Delete();
                    recreate = true;
                }

                // Is1500CPU controllers compare the Id of an IControllerAlarmPlus, and an old
                // alarm of any other kind is deleted and the method returns. Other controllers
                // compare OldAlarm.Id. Any mismatch with AlarmNumber forces recreation.
                uint plcAlarmId = 0;
                if (this.Is1500CPU == true)
                {
                    IControllerAlarmPlus alarmElement = alarmSimple as IControllerAlarmPlus;
                    if (alarmElement != null)
                    {
                        plcAlarmId = alarmElement.Id;
                    }
                    else
                    {
                        if (alarmSimple != null)
                            this.OldAlarmCoreObj.Delete();
                        return this.OldAlarmCoreObj;
                    }
                }
                else
                {
                    if (OldAlarm != null)
                    {
                        plcAlarmId = OldAlarm.Id;
                    }
                }

                if (plcAlarmId != AlarmNumber)
                {
                    recreate = true;
                }

                if (recreate == false)
                {
                    if ((OldAlarm == null) || (OldAlarm.AlarmClass != this.AlarmSendAndAckTemplate.AlarmClass))
                    {
                        // At the moment this if block only applies to non-system alarms. Due to this updating the alarm class is done via
                        // "SetAlarmClass" method for non-system alarms.
                        if (alarmType != AlarmType.ProviderError)
                        {
                            updateAlarmClass = true;
                        }
                    }
                }

                // An acknowledgement mismatch requests a class update only when the class itself
                // already matched, and never for ProviderError.
                if ((recreate == false) && (updateAlarmClass == false))
                {
                    if ((alarmSimple.Acknowledgement != this.AlarmSendAndAckTemplate.Acknowledgement) &&
                        (alarmType != AlarmType.ProviderError))
                    {
                        updateAlarmClass = true;
                    }
                }

                if (recreate == false)
                {
                    // Texts are compared only for an alarm that will be kept, because the
                    // recreation path writes texts through SetAlarmTexts anyway.
                    updateAlarmTexts = CheckAlarmTexts(alarmSimple, Cultures, RseAlarmService, eventClass);
                }
            }
            else
            {
                // this block is entered when this DiagnosticAlarm was created during copy paste for which no system alarm was created
                recreate = true;
            }

            // Applies to kept alarms only: a missing class, or a class name outside the first two
            // Names entries, still requests an update.
            if ((recreate == false) && (updateAlarmClass == false))
            {
                if ((this.OldAlarm == null) || (this.OldAlarm.AlarmClass == null) || ShouldSystemAlarmClassBeSet(this.OldAlarm, alarmType))
                {
                    updateAlarmClass = true;
                }
            }

            // Deletes a simple alarm that is being replaced. A non-simple old alarm was already
            // deleted above, and requiring alarmSimple here keeps it from being deleted twice.
            if ((OldAlarmCoreObj != null) && (alarmSimple != null) && (recreate == true))
            {
                OldAlarmCoreObj.Delete();
            }


            if ((recreate == false) && (updateAlarmClass == true || updateAlarmTexts == true))
            {
                Boolean res = true;
                // The class update runs first, and texts are written only if it succeeded. When
                // only texts changed, res stays true, so the text branch runs.
                if (updateAlarmClass == true)
                {
                    res = SetAlarmClass(DiagnosticAlarm.RseAlarmService, this.OldAlarm, alarmType);
                    this.EnsureAcknowledgementIsSet(this.OldAlarm, alarmType);
                }

                // A failed class or text update falls back to recreation; the old object is
                // deleted on this path before a new one is requested.
                if (res == false)
                {
                    OldAlarmCoreObj.Delete();
                    recreate = true;
                }
                else if (updateAlarmTexts == true)
                {
                    res = this.SetAlarmTexts(OldAlarm as ISimpleControllerAlarm, DiagnosticAlarm.Cultures, DiagnosticAlarm.RseAlarmService, eventClass);
                    if (res == false)
                    {
                        OldAlarmCoreObj.Delete();
                        recreate = true;
                    }
                }
            }

            if (recreate == true)
            {
                // New alarms get a name built from the category name for the normalized Alid, or
                // from Defaults.id when there is none, suffixed with the raw ID in hex. Example:
                // AlarmId 0x0105 with no name entry gives Defaults.id + "_0105". The Is1500CPU
                // path passes this raw number, while the other path passes AlarmNumber.
                uint alarmNumber = (uint)AlarmId;
                string nuggetName = null;
                if (!AlCatNames.TryGetValue(Alid, out nuggetName) || String.IsNullOrEmpty(nuggetName))
                {
                    nuggetName = Defaults.id + "_" + AlarmId.ToString("X4", CultureInfo.InvariantCulture);
                }
                else
                {
                    nuggetName = nuggetName + "_" + AlarmId.ToString("X4", CultureInfo.InvariantCulture);
                }

                IAlarm alarmObj = null;
                if (this.Is1500CPU == true)
                {
                    // The result is stored in PlusAlarm, which from then on overrides AlarmNumber
                    // through its SecondaryAlarmId.
                    PlusAlarm = DiagnosticAlarm.RseAlarmService.GetOrCreateAlarm(PlcCoreObject, nuggetName, alarmType, alarmNumber);

                    if (PlusAlarm != null)
                    {
                        this.SetAlarmTexts(PlusAlarm, DiagnosticAlarm.Cultures, DiagnosticAlarm.RseAlarmService, eventClass);

                        alarmObj = PlusAlarm;
                    }
                    else
                    {
                        // A creation failure is asserted and the method leaves without setting
                        // acknowledgement group, report, priority or class.
                        RseHelper.Assert(false, "plusAlarm couln't be created : " + AlarmId.ToString());
                        return this.OldAlarmCoreObj;
                    }
                }
                else
                {
                    SystemAlarm = DiagnosticAlarm.RseAlarmService.GetOrCreateAlarm(PlcCoreObject, nuggetName, AlarmNumber);

                    if (SystemAlarm != null)
                    {
                        // Only the system alarm path copies acknowledgement, display class and
                        // range explicitly.
                        SystemAlarm.Acknowledgement = AlarmSendAndAckTemplate.Acknowledgement;
                        SystemAlarm.DisplayClass = this.AlarmTemplate.DisplayClass;
                        SystemAlarm.Range = this.AlarmRange;
                        this.SetAlarmTexts(SystemAlarm, DiagnosticAlarm.Cultures, DiagnosticAlarm.RseAlarmService, eventClass);

                        alarmObj = SystemAlarm;
                    }
                    else
                    {
                        RseHelper.Assert(false, "Alarm_s couln't be created : " + AlarmId.ToString());
                        return this.OldAlarmCoreObj;
                    }
                }

                if (alarmObj != null)
                {
                    alarmObj.AcknowledgementGroup = this.AlarmTemplate.AcknowledgementGroup;

                    alarmObj.Report = this.AlarmTemplate.Report;

                    alarmObj.Priority = this.AlarmTemplate.Priority;
                }

                // The class is set last, after texts and report settings, and only when
                // ShouldAlarmClassBeSet asks for it; the result of SetAlarmClass is not checked on
                // this path.
                if (ShouldAlarmClassBeSet(alarmObj, alarmType))
                {
                    SetAlarmClass(DiagnosticAlarm.RseAlarmService, alarmObj, alarmType);
                }
            }

            return this.OldAlarmCoreObj;
        }
    }
}
