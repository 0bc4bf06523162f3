/*
 * Base class for diagnostic alarms that are turned into controller alarms: each derived alarm
 * supplies its number, texts and write logic, while this class resolves shared metadata, chooses
 * an alarm type and alarm class, and fills or compares the multilingual texts. The constructor
 * fixes the alarm category from the metadata service and records whether the controller subtype is
 * one of a fixed set, which later drives GetAlarmType and the use of text list 254.
 * WriteDataStaticInit must run first, because it stores the alarm service and editing cultures in
 * static fields shared by every instance. WriteDataAlarmsExist then looks up any existing alarm
 * with the same number, keeps it in OldAlarm and OldAlarmCoreObj for the derived WriteData to use,
 * and afterwards replaces OldAlarmCoreObj with whatever WriteData returns.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.AlarmServices.Interfaces.Collections;
using Siemens.Welrator.AlarmServices.Interfaces.Constants;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.AlarmServices.ObjectFrame.Constants;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.AlarmServices.Constants;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    public abstract class DiagnosticAlarm : IDiagnosticAlarm, IStlCodeGenAlarm, Siemens.Welrator.SystemDiagnosis.Alarmhandling.IStlCodeGenAlarm
    {
        /// <summary>
        /// Event class names used as the values of EventClassDict; cNoSendEventClass is the value
        /// that makes NoSendEventClass treat an alarm as not to be sent.
        /// </summary>
        protected const string cInfoEventClass = "Info";
        protected const string cFaultEventClass = "Fault";
        protected const string cMaintenanceRequiredEventClass = "MaintenanceRequired";
        protected const string cMaintenanceDemandedEventClass = "MaintenanceDemanded";
        protected const string cNoSendEventClass = "NoSend";

        #region Static Members
        /// <summary>
        /// Built once when the type is initialised and shared by all instances; keys are category
        /// numbers, and the numbers that are not listed (for example 14 or 39) have no entry at
        /// all.
        /// </summary>
        private static readonly IDictionary<int, string> s_AlCatNames = InternAlCatNames();
        /// <summary>
        /// Keys here include 112 to 118, which AlCatNames does not have, so the two tables cannot
        /// be assumed to share the same key set.
        /// </summary>
        private static readonly IDictionary<int, string> s_EventClassDict = InternEventClassDict();
        #endregion

        #region Private or protected members
        #region Members
        /// <summary>
        /// Starts at 1 and is changed only through AlarmRange or SetAggreatedWith.
        /// </summary>
        int m_AlarmRange = 1;
        string m_EventClass;
        readonly int m_GSDAdditionalORTextListId;
        readonly IAlarmCategory m_AlarmCategory;
        IAlarmDataTemplate m_AlarmTemplate;
        bool m_Is1500CPU;
        ICoreObject m_PlcCoreObject;
        IServiceProvider m_ServiceProvider;
        CultureInfo m_CultureEnglish;
        IAlarmDataTemplate m_AlarmSendAndAckTemplate;
        ITextList m_TextList254;
        /// <summary>
        /// Set and read by derived classes; SetAggreatedWith pushes the range onto it when it is
        /// non-null.
        /// </summary>
        ISimpleControllerAlarm m_SystemAlarm;
        IControllerAlarmPlus m_PlusAlarm;
        int m_Alid;
        int m_AlarmId;
        /// <summary>
        /// Defaults to false, and while it stays false NoSendEventClass always reports delete-only,
        /// so a derived class must set it after a successful event class lookup.
        /// </summary>
        bool m_xEventClassDictValueValid;
        IAlarm m_OldAlarm;
        ICoreObject m_OldAlarmCoreObj;
        /// <summary>
        /// Static, so these two values are shared by every alarm instance and stay null until
        /// WriteDataStaticInit has been called with a non-null settings service.
        /// </summary>
        static IRseAlarmService m_RseAlarmService;
        static IList<CultureInfo> m_Cultures;
        #endregion 
        #region Methods
        #endregion 
        #endregion

        #region Constructors

        /// <summary>
        /// Resolves the alarm category at once, so a null service provider or a category missing
        /// from the metadata fails here rather than later; textList254 is kept only when the
        /// controller subtype matches one of the listed strings, otherwise
        /// GetTextEntryFromTextList254 always returns null.
        /// </summary>
        protected DiagnosticAlarm(AlarmCategoryTypeId categoryId, ICoreObject plcCoreObject, IServiceProvider serviceProvider, int errorTextListID, ITextList textList254)
        {
            m_PlcCoreObject = plcCoreObject;
            m_ServiceProvider = serviceProvider;
            m_AlarmCategory = GetAlarmCategory(categoryId);
            m_GSDAdditionalORTextListId = errorTextListID;
            ICoreAttributes plcAttr = null;
            if (m_PlcCoreObject != null)
            {
                // A null plcCoreObject, a missing attribute set or a null Subtype leaves Is1500CPU
                // false, which makes GetAlarmType return SimpleControllerAlarm.
                plcAttr = (ICoreAttributes)m_PlcCoreObject.GetAttributeSet(typeof(ICoreAttributes));
                if ((plcAttr != null) && (plcAttr.Subtype != null))
                {
                    // The comparison is exact and case-sensitive, so any other subtype string
                    // keeps the flag false.
                    if (plcAttr.Subtype.Equals("S71500.CPU") ||
                        plcAttr.Subtype.Equals("PC.CPU.WinAC1500") ||
                        plcAttr.Subtype.Equals("PC.StationManager") ||
                        plcAttr.Subtype.Equals("ET200SP.CPU") ||
                        plcAttr.Subtype.Equals("S71200G2.CPU")
                        )
                    {
                        m_Is1500CPU = true;
                        m_TextList254 = textList254;
                    }
                }
            }
            // EventClass starts as null, so SetAlarmSendAndAckTemplate does nothing until a
            // derived class has assigned an event class.
            EventClass = null;
        }

        #endregion Constructors

        #region SetAlarmEventsTemplate

        /// <summary>
        /// Sets the text template of the Event
        /// </summary>
        public void SetAlarmSendAndAckTemplate()
        {
            // With no event class the existing template is left unchanged instead of being
            // overwritten.
            if (this.m_EventClass != null)
            {
                // In this base class GetAlarmEventsTemplate returns null, so the template only
                // becomes non-null when a derived class overrides it.
                AlarmSendAndAckTemplate = GetAlarmEventsTemplate(m_EventClass);
            }
        }

        /// <summary>
        /// Hook for derived classes to map an event class name to a send and acknowledge template;
        /// the base version supplies none.
        /// </summary>
        protected virtual IAlarmDataTemplate GetAlarmEventsTemplate(string eventClass)
        {
            return null;
        }
        
        /// <summary>
        /// The base version assigns nothing and still reports success; derived classes override it
        /// to call SetSystemAlarmClass or similar.
        /// </summary>
        protected virtual bool SetAlarmClass(IRseAlarmService rseAlarmService, IAlarm alarm, AlarmType type)
        {
            return true;
        }

        /// <summary>
        /// Checks if the system alarm class should be set in the plusAlarm for
        /// the given ISimpleControllerAlarm
        /// </summary>
        /// <param name="alarm">Alarm for which the alarm class should be checked</param>
        /// <param name="type">Alarm type of the alarm</param>
        /// <returns>true if the system alarm class should be set</returns>
        protected virtual bool ShouldSystemAlarmClassBeSet(IAlarm alarm, AlarmType type)
        {
            return false;
        }
        
        /// <summary>
        /// Ensures that the GUI requets are reflected to the alarm.
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="type"></param>
        protected virtual void EnsureAcknowledgementIsSet(IAlarm alarm, AlarmType type)
        {
        }

        /// <summary>
        /// The base version declines, so nothing is set unless a derived class overrides it.
        /// </summary>
        protected virtual bool ShouldAlarmClassBeSet(IAlarm alarm, AlarmType type)
        {
            return false;
        }

        /// <summary>
        /// Get the system alarm class by evaluating the alarm attribute ACK_REQ. Set it for type
        /// </summary>
        /// <param name="alarm">The alarm for class is to be set.</param>
        /// <param name="type">Alarm type of alarm.</param>
        /// <param name="aAlarmTemplate">Abstract alarm template class.</param>
        /// <returns>true if the alarm class has been set</returns>
        protected bool SetSystemAlarmClass(IRseAlarmService rseAlarmService, IAlarm alarm, AlarmType type, AlarmSendAndAcknowledgeTemplate aAlarmTemplate)
        {
            // Returns false without touching the alarm when any input is missing; in every later
            // path it returns true, even if no class ended up assigned.
            if ((rseAlarmService == null) || (alarm == null)	|| (aAlarmTemplate == null))
            {
                return false;
            }

            // Set Alarm Class

            IAlarmClass[] alarmClassDefinitions = aAlarmTemplate.InternallyCreateAlarmClasses();
            // The internally created definitions are needed only by the fallback branch, but a
            // null result still aborts before the controller classes are looked up.
            if (alarmClassDefinitions == null)
            {
                return false;
            }

            // get AlarmClasses from PLC
            IAlarmClass otherAlarmClassPlc = rseAlarmService.GetAlarmClass(PlcCoreObject, AlarmClassConstants.Names[0]);
            IAlarmClass alarmAlarmClassPlc = rseAlarmService.GetAlarmClass(PlcCoreObject, AlarmClassConstants.Names[1]);

            // The comparisons below read AlarmSendAndAckTemplate, not the aAlarmTemplate
            // parameter, so that property must be non-null for every type except
            // SimpleControllerDischarged.
            if ((otherAlarmClassPlc != null) && (alarmAlarmClassPlc != null))
            {
                // set the system alarm class
                if (type == AlarmType.SimpleControllerDischarged) // no Ack needed
                {
                    // A discharged simple alarm always gets the class looked up by Names[1],
                    // whatever acknowledgement the template asks for.
                    alarm.AlarmClass = alarmAlarmClassPlc;
                }
                else if (AlarmSendAndAckTemplate.Acknowledgement == otherAlarmClassPlc.Acknowledgement)
                {
                    alarm.AlarmClass = otherAlarmClassPlc;
                    if (type == AlarmType.SimpleControllerAlarm)
                    {
                        ISimpleControllerAlarm simpleAlarm = alarm as ISimpleControllerAlarm;
                        if(simpleAlarm != null)
                        {
                            // Only a SimpleControllerAlarm gets its own Acknowledgement flag
                            // copied; other types get just the class.
                            simpleAlarm.Acknowledgement = otherAlarmClassPlc.Acknowledgement;
                        }
                    }
                }
                else if (AlarmSendAndAckTemplate.Acknowledgement == alarmAlarmClassPlc.Acknowledgement)
                {
                    alarm.AlarmClass = alarmAlarmClassPlc;
                    if (type == AlarmType.SimpleControllerAlarm)
                    {
                        ISimpleControllerAlarm simpleAlarm = alarm as ISimpleControllerAlarm;
                        if (simpleAlarm != null)
                        {
                            simpleAlarm.Acknowledgement = alarmAlarmClassPlc.Acknowledgement;
                        }
                    }
                }
            }
            else
            {
                // Alarm without ACK_REQ is not SystemAlarm but Alarm and vice versa
                foreach (IAlarmClass alarmClassDefinition in alarmClassDefinitions)
                {
                    if (type == AlarmType.SimpleControllerDischarged)
                    {
                        // A discharged alarm skips definitions that require acknowledgement; if
                        // all of them require it, no class is assigned.
                        if (alarmClassDefinition.Acknowledgement)
                        {
                            continue;
                        }
                        alarm.AlarmClass = alarmClassDefinition;
                        break;
                    }
                    else if (AlarmSendAndAckTemplate.Acknowledgement == alarmClassDefinition.Acknowledgement)
                    {
                        alarm.AlarmClass = alarmClassDefinition;
                        // Only this path also writes the chosen class back onto the template, so
                        // later readers of AlarmSendAndAckTemplate see it.
                        AlarmSendAndAckTemplate.AlarmClass = alarmClassDefinition;
                        break;
                    }
                }
            }

            return true;
        }

        #endregion SetAlarmEventsTemplate

        #region GetText(s)
        /// <summary>
        /// Builds one text for a culture; callers here pass 0 for the info text and 1 or 2 for the
        /// text collection entries with those indices, and they call ToString on the result, so it
        /// must not return null.
        /// </summary>
        protected abstract StringBuilder GetText(CultureInfo culture, int whichText, IRseAlarmService rseAlarmService, string eventClass);

        /// <summary>
        /// Returns null when no list was kept by the constructor or the list has no entry for the
        /// derived index.
        /// </summary>
        protected string GetTextEntryFromTextList254(CultureInfo culture)
        {
            if (m_TextList254 != null)
            {
                int alarmID = this.AlarmCategory.AlarmId;
                // Numbers from 256 up are shifted down once, e.g. alarm id 300 reads entry 44 and
                // id 100 reads entry 100; a value of 512 or more is still 256 or more after the
                // shift.
                if (alarmID >= 256)
                {
                    alarmID -= 256;
                }
                ITextListEntry entry = m_TextList254.GetEntry(alarmID);
                if (entry == null)
                {
                    return null;
                }
                return GetTextFromTextListEntry(culture, entry);
            }
            return null;
        }

        /// <summary>
        /// Falls back in three steps: the exact culture, then any culture the entry knows with the
        /// same language part before the first hyphen, then English.
        /// </summary>
        private string GetTextFromTextListEntry(CultureInfo culture, ITextListEntry entry)
        {
            string txt = entry.GetText(culture);
            if (string.IsNullOrEmpty(txt) && culture != null)
            {
                      // Maps each language prefix to one known culture; if two known cultures
                      // share a prefix (for example "de-DE" and "de-AT") the one enumerated last
                      // is kept.
                      Dictionary<string, CultureInfo> cultures = new Dictionary<string, CultureInfo>();
            
                      foreach (CultureInfo knownCulture in entry.GetAllCultures())
                      {
                          string[] cultureSplit = knownCulture.Name.Split('-');
                          cultures[cultureSplit[0]] = knownCulture;
                      }
                      
                      string[] splitCultures = culture.Name.Split('-');
                      CultureInfo cultureInfo = null;
                      // Example: asking for "de-CH" with no text, while the entry holds "de-DE",
                      // finds the "de" key and returns the "de-DE" text.
                      if (cultures.TryGetValue(splitCultures[0],out cultureInfo))
                      {
                          txt = entry.GetText(cultureInfo);
                      }
            }
            // Also covers a null culture, which skips the prefix search and goes straight to
            // English; the result can still be null or empty if English has no text either.
            if (string.IsNullOrEmpty(txt))
            {
                txt = entry.GetText(CultureEnglish);
            }
            return txt;
        }
        #endregion



        #region Check texts of alarm
        /// <summary>
        /// Checks the alarm texts of an ISimpleControllerAlarm
        /// </summary>
        /// <param name="oldAlarm">The alarm to be checked</param>
        /// <returns>true if the alarm texts should be overwritten</returns>
        protected bool CheckAlarmTexts(ISimpleControllerAlarm oldAlarm, IList<CultureInfo> cultures, IRseAlarmService rseAlarmService, string eventClass)
        {
            if (oldAlarm == null || rseAlarmService == null || cultures == null)
            {
                return true;
            }

            bool defaultCultureFound = false;
	        StringBuilder txtDefault = null;
            StringBuilder infoTxtDefault = null;
            StringBuilder txtInfo = null;
	        // Read from the existing alarm so that it can be compared against freshly generated
	        // texts.
	        ISimpleControllerAlarmTextCollection texts = oldAlarm.TextCollection;
            
            // if the should not be any text, the alarm of the PLC is not taken into account
            if (texts == null || texts.Count == 0)
            {
                return true;
            }
            
            foreach (CultureInfo culture in cultures)
            {
                txtDefault = GetText(culture, 1, rseAlarmService, eventClass);
                // Each culture is checked in the same order SetAlarmTexts writes: text 1, then the
                // info text, then text 2, so the first difference ends the check.
                if (texts.GetText(1, culture) != txtDefault.ToString())
                {
                    return true;
                }

                infoTxtDefault = GetText(culture, 0, rseAlarmService, eventClass);
                if (texts.GetInfoText(culture) != infoTxtDefault.ToString())
                {
                    return true;
                }
                
                txtInfo = GetText(culture, 2, rseAlarmService, eventClass);
                if (texts.GetText(2, culture) != txtInfo.ToString())
                {
                    return true;
                }

                // Reference comparison: it matches only if the list holds the same CultureInfo
                // instance that CultureEnglish returns.
                if (culture == CultureEnglish)
                {
                    defaultCultureFound = true;
                }
            }
            
            // When English was not among the cultures, the stored default texts are compared with
            // English texts instead; default index 0 holds the info text here.
            if (defaultCultureFound == false)
            {
                txtDefault = GetText(CultureEnglish, 1, rseAlarmService, eventClass);
                if (texts.GetDefaultText(1) != txtDefault.ToString())
                {
                    return true;
                }

                infoTxtDefault = GetText(CultureEnglish, 0, rseAlarmService, eventClass);
                if (texts.GetDefaultText(0) != infoTxtDefault.ToString())
                {
                    return true;
                }
                
                txtInfo = GetText(CultureEnglish, 2, rseAlarmService, eventClass);
                if (texts.GetDefaultText(2) != txtInfo.ToString())
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Sets the text of an alarm
        /// </summary>
        /// <param name="alarm">The alarm for which the text should be set</param>
        /// <returns>True if at least the default text was set</returns>
        protected bool SetAlarmTexts(ISimpleControllerAlarm alarm, IList<CultureInfo> cultures, IRseAlarmService rseAlarmService, string eventClass)
        {
            if (alarm == null || rseAlarmService == null || cultures == null)
            {
                return false;
            }


            bool defaultCultureFount = false;
	        StringBuilder txtDefault = null;
            StringBuilder infoTxtDefault = null;
            StringBuilder txtInfo = null;
            foreach (CultureInfo culture in cultures)
            {
                txtDefault = GetText(culture, 1, rseAlarmService,eventClass);
                infoTxtDefault = GetText(culture, 0, rseAlarmService, eventClass);
                txtInfo = GetText(culture, 2, rseAlarmService, eventClass);

                // Writes the same three texts that CheckAlarmTexts compares, so an alarm written
                // here compares as unchanged with the same inputs.
                alarm.TextCollection.SetText(1, culture, txtDefault.ToString());
                alarm.TextCollection.SetInfoText(culture, infoTxtDefault.ToString());
                alarm.TextCollection.SetText(2, culture, txtInfo.ToString());

                // set default text to English text
                if (culture == CultureEnglish)
                {
                    alarm.TextCollection.SetDefaultText(1, txtDefault.ToString());
                    alarm.TextCollection.SetDefaultText(0, infoTxtDefault.ToString());
                    alarm.TextCollection.SetDefaultText(2, txtInfo.ToString());
                    
                    defaultCultureFount = true;
                }
            }
            
            // Ensures the default texts are always filled, using English, even when English is not
            // an editing language.
            if (defaultCultureFount == false)
            {
                txtDefault = GetText(CultureEnglish, 1, rseAlarmService, eventClass);
                infoTxtDefault = GetText(CultureEnglish, 0, rseAlarmService, eventClass);
                txtInfo = GetText(CultureEnglish, 2, rseAlarmService, eventClass);
                alarm.TextCollection.SetDefaultText(1, txtDefault.ToString());
                alarm.TextCollection.SetDefaultText(0, infoTxtDefault.ToString());
                alarm.TextCollection.SetDefaultText(2, txtInfo.ToString());
            }

            return true;
        }
        #endregion

        #region Init GSD Tables
        /// <summary>
        /// Initilization of the names and values of the alarm types
        /// </summary>
        /// <returns></returns>
        private static IDictionary<int, string> InternAlCatNames()
        {
            IDictionary<int, string> empty = new Dictionary<int, string>()
            {
                {0,     "SDIAG_ALCAT_RESERVED" },
                {1,     "SDIAG_ALCAT_CH_MSG" },
                {2,     "SDIAG_ALCAT_SUBMODUL_MSG" },
                {3,     "SDIAG_ALCAT_MODUL_MSG" },
                {4,     "SDIAG_ALCAT_RACK_MSG" },
                {5,     "SDIAG_ALCAT_DEVICE_MSG" },
                {6,     "SDIAG_ALCAT_IOSYSTEM_MSG" },
                {7,     "SDIAG_ALCAT_DREPEAT_A_MSG" },
                {8,     "SDIAG_ALCAT_DREPEAT_B_MSG" },
                {9,     "SDIAG_ALCAT_DREPEAT_C_MSG" },
                {10,    "SDIAG_ALCAT_DREPEAT_D_MSG" },
                {11,    "SDIAG_ALCAT_DREPEAT_E_MSG" },
                {12,    "SDIAG_ALCAT_CPU_MSG" },
                {13,    "SDIAG_ALCAT_CPU_OST_MSG" },
                {15,    "SDIAG_ALCAT_CPU_INFO_MSG" },
                {16,    "SDIAG_ALCAT_CPU_ERR_MSG" },
                {17,    "SDIAG_ALCAT_CPU_MD_MSG" },
                {18,    "SDIAG_ALCAT_CPU_MR_MSG1" },
                {19,    "SDIAG_ALCAT_CPU_TMPERR_MSG" },
                {20,    "SDIAG_ALCAT_CPU_INTERN_MSG" },
                {21,    "SDIAG_ALCAT_CH_ERR_MSG" },
                {22,    "SDIAG_ALCAT_ECH_ERR_MSG" },
                {23,    "SDIAG_ALCAT_QCH_ERR_MSG" },
                {24,    "SDIAG_ALCAT_CH_MD_MSG" },
                {25,    "SDIAG_ALCAT_ECH_MD_MSG" },
                {26,    "SDIAG_ALCAT_QCH_MDMSG" },
                {27,    "SDIAG_ALCAT_CH_MR_MSG" },
                {28,    "SDIAG_ALCAT_ECH_MR_MSG" },
                {29,    "SDIAG_ALCAT_QCH_MR_MSG" },
                {30,    "SDIAG_ALCAT_SUB_ERR_MSG" },
                {31,    "SDIAG_ALCAT_ESUB_ERR_MSG" },
                {32,    "SDIAG_ALCAT_QSUB_ERR_MSG" },
                {33,    "SDIAG_ALCAT_SUB_MD_MSG" },
                {34,    "SDIAG_ALCAT_ESUB_MD_MSG" },
                {35,    "SDIAG_ALCAT_QSUB_MDMSG" },
                {36,    "SDIAG_ALCAT_SUB_MR_MSG" },
                {37,    "SDIAG_ALCAT_ESUB_MR_MSG" },
                {38,    "SDIAG_ALCAT_QSUB_MR_MSG" },
                {40,    "SDIAG_ALCAT_CONFIG_INFO" },
                {41,    "SDIAG_ALCAT_CONFIG_REPORT" },
                {46,    "SDIAG_ALCAT_MODUL_MAN_SPEC" },
                {47,    "SDIAG_ALCAT_SUBMODUL_MAN_SPEC" },
                {48,    "SDIAG_ALCAT_CONNECT_ERR_MSG" },
                {49,    "SDIAG_ALCAT_CONNECT_MD_MSG" },
                {50,    "SDIAG_ALCAT_CONNECT_MR_MSG" },
                {76,    "SDIAG_ALCAT_CP_LOG_MSG" },
                {94,    "SDIAG_ALCAT_SECU_EV_MSG" },
                {95,    "SDIAG_ALCAT_SECU_EV_INFO" },
                {128,   "SDIAG_ALCAT_USER_MSG" },
                {255,   "SDIAG_ALCAT_PLC_MSG" }
            };

            return empty;
        }

        /// <summary>
        /// Fixed table from category number to one of the five event class constants, exposed
        /// through EventClassDict; several numbers map to cNoSendEventClass, which NoSendEventClass
        /// treats as not to be sent.
        /// </summary>
        private static Dictionary<int, string> InternEventClassDict()
        {
            Dictionary<int, string> eventClassDict = new Dictionary<int, string>()
            {
                    {0,      cNoSendEventClass},
                    {1,      cFaultEventClass},
                    {2,      cFaultEventClass},
                    {3,      cFaultEventClass},
                    {4,      cFaultEventClass},
                    {5,      cFaultEventClass},
                    {6,      cFaultEventClass},
                    {7,      cFaultEventClass},
                    {8,      cFaultEventClass},
                    {9,      cFaultEventClass},
                    {10,     cFaultEventClass},
                    {11,     cFaultEventClass},
                    {12,     cFaultEventClass},
                    {13,     cInfoEventClass},
                    {15,     cInfoEventClass},
                    {16,     cFaultEventClass},
                    {17,     cMaintenanceDemandedEventClass},
                    {18,     cMaintenanceRequiredEventClass},
                    {19,     cFaultEventClass},
                    {20,     cNoSendEventClass},
                    {21,     cFaultEventClass},
                    {22,     cFaultEventClass},
                    {23,     cNoSendEventClass},
                    {24,     cMaintenanceDemandedEventClass},
                    {25,     cMaintenanceDemandedEventClass},
                    {26,     cNoSendEventClass},
                    {27,     cMaintenanceRequiredEventClass},
                    {28,     cMaintenanceRequiredEventClass},
                    {29,     cNoSendEventClass},
                    {30,     cFaultEventClass},
                    {31,     cFaultEventClass},
                    {32,     cNoSendEventClass},
                    {33,     cMaintenanceDemandedEventClass},
                    {34,     cMaintenanceDemandedEventClass},
                    {35,     cNoSendEventClass},
                    {36,     cMaintenanceRequiredEventClass},
                    {37,     cMaintenanceRequiredEventClass},
                    {38,     cNoSendEventClass},
                    {40,     cInfoEventClass},
                    {41,     cInfoEventClass},
                    {46,     cFaultEventClass},
                    {47,     cFaultEventClass},
                    {48,     cFaultEventClass},
                    {49,     cMaintenanceDemandedEventClass},
                    {50,     cMaintenanceRequiredEventClass},
                    {76,     cNoSendEventClass},
                    {112,    cFaultEventClass},
                    {113,    cMaintenanceDemandedEventClass},
                    {114,    cMaintenanceRequiredEventClass},
                    {115,    cInfoEventClass},
                    {116,    cInfoEventClass},
                    {117,    cFaultEventClass},
                    {118,    cFaultEventClass},
                    {94,     cMaintenanceRequiredEventClass},
                    {95,     cInfoEventClass},
                    {128,    cInfoEventClass},
                    {255,    cMaintenanceDemandedEventClass}
            };
            return eventClassDict;
        }
        #endregion

        #region Get Meta data

        /// <summary>
        /// Throws InvalidOperationException when the metadata service has no category for the id;
        /// the service provider must return an IRseMetaDataService, since the cast result is used
        /// unchecked.
        /// </summary>
        private IAlarmCategory GetAlarmCategory(AlarmCategoryTypeId categoryId)
        {
            IAlarmCategory alarmCategory;
            IRseMetaDataService rseMetaService = (IRseMetaDataService)m_ServiceProvider.GetService(typeof(IRseMetaDataService));

            if (rseMetaService.AlarmCategories.TryGetValue((int)categoryId, out alarmCategory))
            {
                alarmCategory = rseMetaService.AlarmCategories[(int)categoryId];
            }
            else
            {
                throw new InvalidOperationException("Inconsistent meta date of RSE. No AlarmCategory defined for " + categoryId);
            }
            return alarmCategory;
        }

        /// <summary>
        /// If several metadata templates carry the matching id, each one is wrapped and the last
        /// match is returned.
        /// </summary>
        private IAlarmDataTemplate GetAlarmDataTemplate(IAlarmCategory category)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            IRseMetaDataService rseMetaService = (IRseMetaDataService)this.ServiceProvider.GetService(typeof(IRseMetaDataService));
            
            IAlarmDataTemplate foundAlarmDataTemplateDefaults = null;
            foreach (IAlarmDataTemplateDefaults template in rseMetaService.AlarmTextTemplates)
            {
                if (template.id == category.AlarmTextTemplateId)
                {
                    foundAlarmDataTemplateDefaults = new AlarmTemplateV12(template ,this.PlcCoreObject, this.ServiceProvider);
                }
            }

            // A category whose template id has no metadata template makes the first read of
            // AlarmTemplate throw.
            if (foundAlarmDataTemplateDefaults == null)
            {
                throw new InvalidOperationException("RSE meta data inconsistent. Not text template for id " + category.AlarmTextTemplateId);
            }

            return foundAlarmDataTemplateDefaults;
        }

        #endregion
        /// <summary>
        /// Returns the textList name
        /// </summary>
        public string TextListName
        {
            // The text list is named by its numeric id in invariant culture, e.g. id 42 gives
            // "42".
            get
            {
                return m_GSDAdditionalORTextListId.ToString(CultureInfo.InvariantCulture);
            }
        }

        public IAlarmDataTemplateDefaults Defaults
        {
            // Reading this triggers the lazy load of AlarmTemplate and can therefore throw if the
            // metadata is inconsistent.
            get
            {
                return AlarmTemplate.Defaults;
            }
        }
        #region Protected members

        #region Properties

        protected string EventClass
        {
            get { return m_EventClass; }
            set { m_EventClass = value; }            
        }
        
        protected int AlarmRange
        {
            get
            {
                return m_AlarmRange;
            }
            set
            {
                m_AlarmRange = value;
            }
        }

        protected static IDictionary<int, string> AlCatNames
        {
            get
            {
                return s_AlCatNames;
            }
        }

        protected static IDictionary<int, string> EventClassDict
        {
            get
            {
                return s_EventClassDict;
            }
        }
        
        protected int GSDAdditionalORTextListId
        {
            get
            {
                return m_GSDAdditionalORTextListId;
            }
        }

        protected IAlarmCategory AlarmCategory
        {
            get
            {
                return m_AlarmCategory;
            }
        }

        /// <summary>
        /// Loaded on first access and then cached; if the load throws nothing is cached, so the
        /// next access tries again.
        /// </summary>
        protected IAlarmDataTemplate AlarmTemplate
        {
            get
            {
                if (m_AlarmTemplate == null)
                {
                    m_AlarmTemplate = GetAlarmDataTemplate(m_AlarmCategory);
                }
                return m_AlarmTemplate;
            }
        }

        protected ICoreObject PlcCoreObject
        {
            get { return m_PlcCoreObject; }
        }

        protected bool Is1500CPU
        {
            get
            {
                return m_Is1500CPU;
            }
        }

        protected IServiceProvider ServiceProvider
        {
            get
            {
                return m_ServiceProvider;
            }
        }

        /// <summary>
        /// Created on first use from locale id 1033 (en-US) and then reused, so comparisons with ==
        /// against this property work only with this same instance.
        /// </summary>
        protected CultureInfo CultureEnglish
        {
            get
            {
                if (m_CultureEnglish == null)
                {
                    m_CultureEnglish = new CultureInfo(1033);
                }
                return m_CultureEnglish;
            }
        }


        protected IAlarmDataTemplate AlarmSendAndAckTemplate
        {
            get { return m_AlarmSendAndAckTemplate; }
            set { m_AlarmSendAndAckTemplate = value; }
        }

        /// <summary>
        /// Simple alarm with ACK_REQ
        /// </summary>
        protected ISimpleControllerAlarm SystemAlarm
        {
            get { return m_SystemAlarm; }
            set { m_SystemAlarm = value; }
        }

        /// <summary>
        /// Plus alarm
        /// </summary>
        protected IControllerAlarmPlus PlusAlarm
        {
            get { return m_PlusAlarm; }
            set { m_PlusAlarm = value; }
        }

        protected int Alid
        {
            get { return m_Alid; }
            set { m_Alid = value; }
        }

        protected int AlarmId
        {
            get { return m_AlarmId; }
            set { m_AlarmId = value; }
        }

        protected bool EventClassDictValueValid
        {
            get { return m_xEventClassDictValueValid; }
            set { m_xEventClassDictValueValid = value; }
        }

        protected IAlarm OldAlarm
        {
            get { return m_OldAlarm; }
            set { m_OldAlarm = value; }
        }

        protected ICoreObject OldAlarmCoreObj
        {
            get { return m_OldAlarmCoreObj; }
            set { m_OldAlarmCoreObj = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns true when the alarm should not be written; as a side effect it deletes the
        /// existing alarm object, so OldAlarmCoreObj must be set first, as WriteDataAlarmsExist
        /// does before calling WriteData.
        /// </summary>
        protected bool NoSendEventClass()
        {
            bool xDelOnly = false;
            // Any one of three cases triggers deletion: the lookup flag is false, the event class
            // is null or empty, or it equals cNoSendEventClass.
            if (!m_xEventClassDictValueValid || string.IsNullOrEmpty(EventClass) || (EventClass == cNoSendEventClass))
            {
                // Not valid event class. Exit or delelte alarm
                if (m_OldAlarmCoreObj != null)
                {
                    m_OldAlarmCoreObj.Delete();
                }
                xDelOnly = true;
            }
            return xDelOnly;
        }

        /// <summary>
        /// Uses the AlarmId property, not the category's alarm id; e.g. on a flagged controller 100
        /// gives SimpleControllerDischarged and 300 gives ControllerPlusDischarged, while an
        /// unflagged controller always gets SimpleControllerAlarm.
        /// </summary>
        protected AlarmType GetAlarmType()
        {
            AlarmType type;
            if (Is1500CPU)
            {
                if (m_AlarmId < 256) // ---- Default Alarm
                {
                    type = AlarmType.SimpleControllerDischarged;
                }
                else // ----- Plus Alarm
                {
                    type = AlarmType.ControllerPlusDischarged;
                }
            }
            else // S7-400
            {
                type = AlarmType.SimpleControllerAlarm;
            }
            return type;
        }

        #endregion Methods

        #endregion Protected members

        #region IActiveAlarm Members

        /// <summary>
        /// Supplied by each derived alarm; AlarmNumber is the key used to find an existing alarm in
        /// WriteDataAlarmsExist.
        /// </summary>
        public abstract bool Acknowledgement { get; }

        public abstract uint AlarmNumber { get; }

        /// <summary>
        /// Needs WriteDataStaticInit to have stored a non-null alarm service first, and the
        /// existing alarm must also be an IBusinessLogicObject because of the cast below.
        /// </summary>
        public ICoreObject WriteDataAlarmsExist(IRseSettingsService rseSettingsService)
        {
            m_OldAlarm = RseAlarmService.GetExistingAlarm(PlcCoreObject, AlarmNumber);
            if(m_OldAlarm != null)
            {
                m_OldAlarmCoreObj = ((IBusinessLogicObject)m_OldAlarm).CoreObject;
            }
            else
            {
                m_OldAlarmCoreObj = null;
            }
            // WriteData runs while OldAlarm and OldAlarmCoreObj still describe the existing alarm;
            // afterwards the field holds the object WriteData returned.
            m_OldAlarmCoreObj = WriteData(rseSettingsService);
            return m_OldAlarmCoreObj;
        }

        /// <summary>
        /// Implemented by derived alarms to create or update the controller alarm and return its
        /// core object.
        /// </summary>
        public abstract ICoreObject WriteData(IRseSettingsService rseSettingsService);

        #endregion

        protected static IRseAlarmService RseAlarmService
        {
            get { return m_RseAlarmService; }
        }

        protected static IList<CultureInfo> Cultures
        {
            get { return m_Cultures; }
        }

        /// <summary>
        /// WriteDataStaticInit Alarm
        /// </summary>
        /// <param name="rseSettingsService"></param>
        public static void WriteDataStaticInit(IRseSettingsService rseSettingsService, IRseAlarmService rseAlarmService)
        {
            if (rseSettingsService != null)
            {
                m_RseAlarmService = rseAlarmService;
                if (rseSettingsService != null)
                {
                    // The returned list becomes Cultures; SetAlarmTexts and CheckAlarmTexts do
                    // nothing useful if it is null.
                    m_Cultures = rseSettingsService.GetAllEditingLanguages();
                }
                else
                {
                    m_Cultures = new List<CultureInfo>();
                }
            }
            else
            {
                    m_RseAlarmService = null;
                    m_Cultures = null;
            }
        }


        /// <summary>
        /// Stores the width as AlarmRange and, only if a system alarm already exists, copies it
        /// onto that alarm's Range; otherwise a derived class must apply AlarmRange when it creates
        /// the alarm.
        /// </summary>
        public void SetAggreatedWith(int aggregatedWidth)
        {
            this.AlarmRange = aggregatedWidth;
            if (SystemAlarm != null)
            {
                this.SystemAlarm.Range = aggregatedWidth;
            }
        }
    }
}
