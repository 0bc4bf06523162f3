using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.XMLSerializer;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Automation.UserProjectManagement.DataAbstraction;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.AlarmServices.Exceptions;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.Adapters.Dnn;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates;
using Siemens.Welrator.Rse.Logic.DataAbstraction;
using Siemens.Welrator.Rse.Logic.Engineering;
using Siemens.Welrator.Rse.Logic.__res;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Rse.Logic.Services
{
   public class RseAlarmService : IRseAlarmService
   {
      /// <summary>
      /// The service provider.
      /// </summary>
      private IServiceProvider m_ServiceProvider;

      /// <summary>
      /// The alarm services.
      /// </summary>
      private IAlarmServices m_AlarmServicesLazyLoaded;

      /// <summary>
      /// Gets the object <see cref="Siemens.Simatic.AlarmServices.Interfaces.IAlarmServices"/>.
      /// </summary>
      /// <value>
      /// The de service and DNN.
      /// </value>
      private IAlarmServices AlarmServices
      {
         get
         {
            // Resolved on first use; this needs Init to have been called first. If the service is
            // not registered, this stays null and the lookup is retried on every access.
            if (this.m_AlarmServicesLazyLoaded == null)
            {
               this.m_AlarmServicesLazyLoaded = (IAlarmServices)this.m_ServiceProvider.GetService(typeof(IAlarmServices));
            }
            return this.m_AlarmServicesLazyLoaded;
         }
      }

      /// <summary>
      /// The Meta Data DNN Service
      /// </summary>
      private IRseMetaDataService m_RseMetaDataServiceLazyLoaded;

      /// <summary>
      /// Gets the Meta Data DNN Service
      /// </summary>
      /// <value>
      /// The rse meta data service.
      /// </value>
      private IRseMetaDataService RseMetaDataService
      {
         get
         {
            if (this.m_RseMetaDataServiceLazyLoaded == null)
            {
               this.m_RseMetaDataServiceLazyLoaded = (IRseMetaDataService)this.m_ServiceProvider.GetService(typeof(IRseMetaDataService));
            }

            return this.m_RseMetaDataServiceLazyLoaded;
         }
      }

      private const string c_AlarmEventForFaultResourceId = "AlarmEventForFaultTitle";
      private const string c_AlarmEventForMaintenanceRequiredResourceId = "AlarmEventForMaintenanceRequiredTitle";
      private const string c_AlarmEventForMaintenanceDemandedResourceId = "AlarmEventForMaintenanceDemandedTitle";
      private const string c_AlarmEventForInfoResourceId = "AlarmEventForInfoTitle";
      private const string c_TemplateIdInfo = "Info";
      private const string c_TemplateIdFault = "Fault";
      private const string c_TemplateIdMaintenanceRequired = "MaintenanceRequired";
      private const string c_TemplateIdMaintenanceDemandeds = "MaintenanceDemanded";


      /// <summary>
      /// Initializes the specified service provider.
      /// </summary>
      /// <param name="serviceProvider">The service provider.</param>
      public void Init(IServiceProvider serviceProvider)
      {
         this.m_ServiceProvider = serviceProvider;
      }

      #region IRseAlarmService Members

      /// <summary>
      /// Gets the or create alarm.
      /// </summary>
      /// <param name="plcCoreObject">The PLC core object.</param>
      /// <param name="name">The name.</param>
      /// <param name="alarmNumber">The alarm number.</param>
      /// <returns>The alarm.</returns>
      /// <exception cref="Siemens.Simatic.Rse.Interfaces.Exceptions.RseException">Unexpected exception during creation of Alarm_S</exception>
      public ISimpleControllerAlarm GetOrCreateAlarm(ICoreObject plcCoreObject, string name, uint alarmNumber)
      {
         ISimpleControllerAlarm alarm = null;
         // An existing alarm with this number is reused only if it is an Alarm_S; any other kind
         // makes the call throw and is left unchanged.
         IAlarm existingAlarm = this.AlarmServices.AlarmManager.GetAlarm(plcCoreObject, alarmNumber);
         if (existingAlarm == null)
         {
            // create
            int reserveEventMessageSlots = 1;
            try
            {
               alarm = this.AlarmServices.AlarmManager.CreateSmallControllerAlarm(plcCoreObject, name, alarmNumber, reserveEventMessageSlots);
            }
            catch (AlarmServicesException e)
            {
               // Only AlarmServicesException is wrapped. Other exceptions pass through unchanged,
               // and the original exception is not kept as inner exception here.
               throw new RseException("Unexpected exception during creation of alarm with number:" + alarmNumber + " " + e.Message);
            }
         }
         else
         {
            // reuse
            alarm = existingAlarm as ISimpleControllerAlarm;
            if (alarm == null)
            {
               throw new RseException("Alarm with the given number is not a Alarm_S. " + alarmNumber);
            }
         }

         return alarm;
      }

      /// <summary>
      /// Gets the or create alarm.
      /// </summary>
      /// <param name="plcCoreObject">The PLC core object.</param>
      /// <param name="name">The name.</param>
      /// <param name="type">The type.</param>
      /// <param name="alarmNumber">The alarm number.</param>
      /// <returns>The alarm.</returns>
      /// <exception cref="Siemens.Simatic.Rse.Interfaces.Exceptions.RseException">Unexpected exception during creation of PlusAlarm</exception>
      public IControllerAlarmPlus GetOrCreateAlarm(ICoreObject plcCoreObject, string name, AlarmType type, uint alarmNumber)
      {
         IControllerAlarmPlus alarm = null;
         
         uint plusAlarmNumber = alarmNumber;
         if(type == AlarmType.WarningAsDowntime || type == AlarmType.MessageAsDowntime)
         {
            // Downtime types set bit 8, so the same number used as a warning and as a downtime
            // alarm yields two different alarms. Example: 5 becomes 0x105 = 261.
            plusAlarmNumber |= (UInt32)0x0100;
         }
         
         // changed for TIA V13 make the corresponding 2 Byte alarm number unique
         int messageLength = 4;
         // Only numbers 94 and 95, checked after the downtime bit is set, get a message length of
         // 6; all others use 4.
         if(plusAlarmNumber == 94 || plusAlarmNumber == 95)
         {
            messageLength = 6;
         }

         // The alarm id is the fixed 0x0A7E high prefix OR'd with the number shifted into bits 16
         // and up. Example: number 0x5E with the 0x0100 flag gives 0x15E, so the id is
         // 0x0A7E000000000000 | 0x015E0000 = 0x0A7E0000015E0000. The shift runs in 32 bits before
         // widening, so bits that pass bit 31 are lost.
         UInt64 alarmUID = (UInt64)0x0A7E000000000000 | (plusAlarmNumber << 16);

         IAlarm existingAlarm = this.AlarmServices.AlarmManager.GetAlarm(plcCoreObject, alarmUID);
         if (existingAlarm == null)
         {
            // create
            try
            {
               alarm = this.AlarmServices.AlarmManager.CreateSystemDiagnosticsAlarm(plcCoreObject, name, type, plusAlarmNumber, messageLength);
            }
            catch (AlarmServicesException e)
            {
               // Here the original exception is kept as the inner exception.
               throw new RseException("Unexpected exception during creation of alarm with number:" + alarmNumber + " " + e.Message, e);
            }
         }
         else
         {
            // reuse
            alarm = existingAlarm as IControllerAlarmPlus;
            if (alarm == null)
            {
               throw new RseException("Alarm with the given number is not a PlusAlarm. " + alarmNumber);
            }
         }

         return alarm;
      }

      /// <summary>
      /// Gets the existing alarm.
      /// </summary>
      /// <param name="plcCoreObject">The PLC core object.</param>
      /// <param name="alarmNumber">The alarm number.</param>
      /// <returns></returns>
      public IAlarm GetExistingAlarm(ICoreObject plcCoreObject, uint alarmNumber)
      {
         IAlarm existingAlarm = null;

         // Numbers above 0x60000000 are first tried as a full alarm id. If nothing is found there,
         // the lookup falls back to the shifted id built below.
         if (alarmNumber > 0x60000000)
         {
            // If the number already contains the UID, we have an alarm that is not from an AWL-Pattern, 
            // the alarm uid is transferred in the alarmNumber  
            existingAlarm = this.AlarmServices.AlarmManager.GetAlarm(plcCoreObject, alarmNumber);
            if (existingAlarm != null)
            {
               return existingAlarm; // alarm is found
            }
         }
         // Built the same way as in the plus-alarm overload, but from the raw number, with no
         // downtime bit. The 32-bit shift drops the high bits of numbers at or above 0x10000.
         UInt64 alarmUID = (UInt64)0x0A7E000000000000 | (alarmNumber << 16);

         existingAlarm = this.AlarmServices.AlarmManager.GetAlarm(plcCoreObject, alarmUID);

         return existingAlarm;
      }

      /// <summary>
      /// Deletes the alarm.
      /// </summary>
      /// <param name="cpuCoreObject">The cpu core object.</param>
      /// <param name="alarmNumber">The alarm number.</param>
      public void DeleteAlarm(ICoreObject cpuCoreObject, uint alarmNumber)
      {
         // A number with no alarm is ignored silently.
         IAlarm alarm = this.AlarmServices.AlarmManager.GetAlarm(cpuCoreObject, alarmNumber);

         if (alarm != null)
         {
            IBusinessLogicObject blObject = (IBusinessLogicObject)alarm;
            if (blObject.CoreObject != null)
            {
               // Deleting an object that is already deleted, or still being deleted, is skipped,
               // so repeated calls are harmless.
               if (blObject.CoreObject.IsDeleted == false &&
                  blObject.CoreObject.IsDeleting == false)
               {
                  blObject.CoreObject.Delete();
               }
            }
         }
      }

      /// <summary>
      /// Gets the project data core object.
      /// </summary>
      /// <param name="cpuCoreObject">The cpu core object.</param>
      /// <returns></returns>
      public static ICoreObject GetProjectDataCoreObject(ICoreObject cpuCoreObject)
      {
         ICoreObject parentObj = null;
         bool found = false;

         parentObj = null;
         if (cpuCoreObject != null)
         {
            parentObj = cpuCoreObject.GetParent();
            if (parentObj != null)
            {
               // The CPU's direct parent is never tested: the search starts at the grandparent. It
               // walks upward until a ProjectData object is found, and returns null if the root is
               // reached first.
               do
               {
                  parentObj = parentObj.GetParent();
                  if (parentObj != null)
                  {
                     found = parentObj.IsTypeOf("Siemens.Automation.DomainModel.ProjectData");
                  }

               } while ((parentObj != null) && (found == false));
            }
         }
         return parentObj;
      }

      /// <summary>
      /// Gets the alarm class.
      /// </summary>
      /// <param name="cpuCoreObject">The cpu core object.</param>
      /// <param name="alarmId">The alarm id.</param>
      /// <returns></returns>
      public IAlarmClass GetAlarmClass(ICoreObject cpuCoreObject, int alarmId)
      {
         if (cpuCoreObject == null)
         {
            throw new ArgumentNullException("cpuCoreObject");
         }
         ICoreObject coreProject = RseAlarmService.GetProjectDataCoreObject(cpuCoreObject);
         IAlarmClass alarmClass = null;
         if (coreProject != null)
         {
            // Alarm classes are stored at project level, so all of these lookups go through the
            // project found from the CPU. They return null when there is no project.
            alarmClass = this.AlarmServices.AlarmClassManager.GetAlarmClass(coreProject, alarmId, IdType.NortaVelUnifiedTag);
         }
         return alarmClass;
      }

      /// <summary>
      /// Gets the alarm class.
      /// </summary>
      /// <param name="cpuCoreObject">The cpu core object.</param>
      /// <param name="name">The name.</param>
      /// <returns></returns>
      public IAlarmClass GetAlarmClass(ICoreObject cpuCoreObject, string name)
      {
         if (cpuCoreObject == null)
         {
            throw new ArgumentNullException("cpuCoreObject");
         }
         // An empty or null name returns null without any lookup.
         if (string.IsNullOrEmpty(name))
         {
            return null;
         }
         ICoreObject coreProject = RseAlarmService.GetProjectDataCoreObject(cpuCoreObject);
         IAlarmClass alarmClass = null;
         if (coreProject != null)
         {
            alarmClass = this.AlarmServices.AlarmClassManager.GetAlarmClass(coreProject, name);
         }
         return alarmClass;
      }

      /// <summary>
      /// Gets all alarm classes.
      /// </summary>
      /// <param name="cpuCoreObject">The cpu core object.</param>
      /// <returns></returns>
      public IAlarmClass[] GetAllAlarmClasses(ICoreObject cpuCoreObject)
      {
         if (cpuCoreObject == null)
         {
            throw new ArgumentNullException("cpuCoreObject");
         }
         IAlarmClass[] alarmClassList = null;
         ICoreObject coreProject = RseAlarmService.GetProjectDataCoreObject(cpuCoreObject);
         if (coreProject != null)
         {
            alarmClassList = this.AlarmServices.AlarmClassManager.GetAlarmClasses(coreProject);
         }
         return alarmClassList;
      }

      /// <summary>
      /// Creates the alarm class.
      /// </summary>
      /// <param name="parent">The parent core object.</param>
      /// <param name="sAlarmClassName">Name of the alarm class.</param>
      /// <param name="xAcknowledgement">if set to <c>true</c> [x acknowledgement].</param>
      /// <returns></returns>
      public IAlarmClass CreateAlarmClass(ICoreObject parent, string sAlarmClassName, bool xAcknowledgement)
      {
         ICoreObject coreProject;
         IAlarmClass[] newAlarmClassList;
         IAlarmClass newAlarmClass = null;
         string[] alarmClassNameList = new string[] { sAlarmClassName };

         coreProject = RseAlarmService.GetProjectDataCoreObject(parent);
         if (coreProject != null)
         {
            // Create AlarmClass
            newAlarmClassList = this.AlarmServices.AlarmClassManager.CreateAlarmClasses(coreProject, alarmClassNameList, null);

            // A class is accepted only if exactly one comes back. Otherwise null is returned and
            // no attribute is set.
            if ((newAlarmClassList != null) && (newAlarmClassList.Length == 1))
            {
               newAlarmClass = newAlarmClassList[0];
            }

            // Set Alarm Class Attributes
            if (newAlarmClass != null)
            {
               newAlarmClass.Acknowledgement = xAcknowledgement;
            }
         }

         return newAlarmClass;
      }

      /// <summary>
      /// Gets all <see cref="ICoreObject"/> objects of group <see cref="AlarmGroup.SystemDiagnostics"/> or <see cref="AlarmGroup.SystemDiagnosticsPlus"/> depending on the CPU 
      /// generation.
      /// </summary>
      /// <param name="cpuCoreObject">The cpu core object.</param>
      /// <returns>The Alarms.</returns>
      public ICoreObjectCollection GetAllSysDiagAlarms(ICoreObject cpuCoreObject)
      {
         if (cpuCoreObject == null)
         {
            throw new ArgumentNullException("cpuCoreObject");
         }

         ICoreObjectCollection alarms = null;

         IRSECoreObject cpuRseCoreObject = new RSECoreObject(cpuCoreObject);

         // Innovation CPUs keep their diagnostic alarms in the SystemDiagnosticsPlus group, while
         // classic CPUs use SystemDiagnostics.
         if (cpuRseCoreObject.IsInnovationPLC)
         {
            alarms = this.AlarmServices.AlarmManager.GetAlarmsByParent(cpuCoreObject, AlarmGroup.SystemDiagnosticsPlus, null, (CollectionFlag)0);
         }
         else
         {
            alarms = this.AlarmServices.AlarmManager.GetAlarmsByParent(cpuCoreObject, AlarmGroup.SystemDiagnostics, null, (CollectionFlag)0);
         }

         return alarms;
      }

      /// <summary>
      /// Deletes all RSE alarms.
      /// </summary>
      /// <param name="plcCoreObject">The PLC core object.</param>
      /// <returns>true, if any alarms were found for deletion</returns>
      public bool DeleteAllRseAlarms(ICoreObject plcCoreObject)
      {
         // Only the classic SystemDiagnostics group is deleted here; SystemDiagnosticsPlus alarms
         // are kept.
         ICoreObjectCollection alarms = this.AlarmServices.AlarmManager.GetAlarmsByParent(plcCoreObject, AlarmGroup.SystemDiagnostics, null, (CollectionFlag)0);

         bool res = false;

         if (alarms != null)
         {
            foreach (ICoreObject alarm in alarms)
            {
               alarm.Delete();
            }
            // Returns true when the collection was non-empty, based on Count after the deletes.
            res = (alarms.Count > 0 ? true : false);
         }
         
         return res;
      }
      public void ConvertPlaceHoldersToAlarmOperands(System.Text.StringBuilder text, IList<PlaceholderBase> supportedPlaceHolders, ICoreObject plcCoreObject,
         int textListId, string eventClass, CultureInfo culture)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }
         if (supportedPlaceHolders == null)
         {
            throw new ArgumentNullException("supportedPlaceHolders");
         }
         if (plcCoreObject == null)
         {
            throw new ArgumentNullException("plcCoreObject");
         }

         // The cast to Placeholder throws InvalidCastException if the list holds any other
         // PlaceholderBase type.
         foreach (Placeholder placeholder in supportedPlaceHolders)
         {
            string replaceVal;
            IRSECoreObject rseCoreObject = new RSECoreObject(plcCoreObject);
            // Placeholder ids are compared with invariant culture, so the result does not depend
            // on the current UI language.
            if (DnnModule.EqualWithInvariantCulture(placeholder.id, "CPUNAME"))  // prj maybe localized 
            {
               replaceVal = rseCoreObject.ICoreAttributesName;
            }
            else if (DnnModule.EqualWithInvariantCulture(placeholder.id, "SIMATICSTATIONSNAME"))   // prj maybe localized 
            {
               // Throws if the CPU has no parent, because GetParent() is dereferenced without a
               // null check.
               replaceVal = rseCoreObject.GetParent().ICoreAttributesName;
            }
            else if (DnnModule.EqualWithInvariantCulture(placeholder.id, "SEVERITY"))
            {
               replaceVal = GetSeverity(eventClass, culture);
            }
            else if (DnnModule.EqualWithInvariantCulture(placeholder.id, "BG_LOGADDRESS"))
            {
               // Logical address and channel identifier use opposite hard-coded forms. 1500 and
               // 1200 G2 CPUs get a literal logical address but the mapped channel identifier; all
               // other CPUs get the reverse.
               if (Is1500CPU(plcCoreObject) || Is1200G2CPU(plcCoreObject))
               {
                  replaceVal = "@6W%d@";
               }
               else
               {
                  replaceVal = GetMappingFromId(placeholder.id);
               }
            }
            else if (DnnModule.EqualWithInvariantCulture(placeholder.id, "BG_CHANNELIDENTIFIER"))
            {
               if (!Is1500CPU(plcCoreObject) && !Is1200G2CPU(plcCoreObject))
               {
                  replaceVal = "@2W%1d@";
               }
               else
               {
                  replaceVal = GetMappingFromId(placeholder.id);
               }
            }
            else
            {
               replaceVal = GetMappingFromId(placeholder.id);
            }


            // Each placeholder is replaced as "[id]" everywhere in the text. StringBuilder.Replace
            // edits the builder in place, so the caller's builder receives the result.
            text = text.Replace("[" + placeholder.id + "]", replaceVal);
         }
         // Help text lists are addressed at the list id plus 0x8000. checked makes an overflow
         // near int.MaxValue throw OverflowException rather than wrap. It is computed even when
         // the 1500/1200 G2 branch below does not use it.
         int textListCmpt = checked(textListId + 0x8000);
         if (Is1500CPU(plcCoreObject) || Is1200G2CPU(plcCoreObject))
         {
            // 1500 and 1200 G2 CPUs use the fixed "7W" text-list reference for both help and alarm
            // text. Other CPUs use the numeric ids with a "K" suffix, for example id 3 gives
            // "32771K" for help and "3K" for alarm text.
            text = text.Replace("[HLPTEXTLIB]", "7W");
            text = text.Replace("[TEXTLIB]", "7W");
         }
         else
         {
            text = text.Replace("[HLPTEXTLIB]", textListCmpt.ToString(CultureInfo.InvariantCulture) + "K");
            text = text.Replace("[TEXTLIB]", textListId.ToString(CultureInfo.InvariantCulture) + "K");
         }
      }
      /// <summary>
      /// Determines whether the specified PLC core object is a classic CPU, that is based on the old OS
      /// or an innovation CPU, that is based on the new OS and supports FBs and OBs like the SIMATIC 1500.
      /// </summary>
      /// <param name="plcCoreObject">The PLC core object.</param>
      /// <returns>
      /// true, if the specified PLC core object is a classic CPU, otherwise false.
      /// </returns>
      private bool IsClassicCPU(ICoreObject plcCoreObject)
      {
         bool result = true;
         if (plcCoreObject != null)
         {
            IRSECoreObject rseCoreObject = new RSECoreObject(plcCoreObject);
            if (rseCoreObject.IsInnovationPLC)
            {
               result = false;
            }
         }

         return result;
      }

      private bool Is1200G2CPU(ICoreObject plcCoreObject)
      {
         if (plcCoreObject != null)
         {
            IRSECoreObject rseCoreObject = new RSECoreObject(plcCoreObject);
            if (rseCoreObject.Is1200G2erCPU)
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Determines whether the specified core object is 1500CPU.
      /// </summary>
      /// <param name="plcCoreObject">The PLC core object.</param>
      /// <returns>
      ///   <c>true</c> if the specified core object is 1500CPU; otherwise, <c>false</c>.
      /// </returns>
      private bool Is1500CPU(ICoreObject plcCoreObject)
      {
         if (plcCoreObject != null)
         {
            IRSECoreObject rseCoreObject = new RSECoreObject(plcCoreObject);
            if (rseCoreObject.Is1500erCPU)
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Gets the a mapping string for the specified DNN meta data id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>a mapping of a known id.</returns>
      private string GetMappingFromId(string id)
      {
         IDictionary<string, IPlaceholderMapping> idToMappingPlaceholderMap = this.RseMetaDataService.Placeholders;
         string result;
         if (idToMappingPlaceholderMap.Keys.Contains(id))
         {
            result = idToMappingPlaceholderMap[id].Mapping;
         }
            //only expression arguments known in the BL without meta data
         else
         {
            result = id;
            // For an unknown id the id itself is returned as the text, after an assertion is
            // raised.
            RseHelper.Assert(false, "unexpected placeholder id: " + id);
         }
         return result;
      }

      private string GetSeverity(string id, CultureInfo culture)
      {
         IList<IAlarmDataTemplateDefaults> mList = this.RseMetaDataService.AlarmSendAndAckTemplates;
         bool foundMappingElem = false;
         // The event class must first appear among the send-and-ack templates. Only then is it
         // mapped to a localized title from the resource file.
         foreach (IAlarmDataTemplateDefaults placeholder in mList)
         {
            //If there is an entry in the List with the given id, it exists in the placeholders list. 
            if (placeholder.id == id)
            {
               foundMappingElem = true;
               break;
            }
         }
         string resString = null;
         string result = null;
         if (foundMappingElem)
         {
            switch (id)
            {
               case c_TemplateIdFault:
                  resString = c_AlarmEventForFaultResourceId;
                  break;
               case c_TemplateIdMaintenanceRequired:
                  resString = c_AlarmEventForMaintenanceRequiredResourceId;
                  break;
               case c_TemplateIdMaintenanceDemandeds:
                  resString = c_AlarmEventForMaintenanceDemandedResourceId;
                  break;
               case c_TemplateIdInfo:
                  resString = c_AlarmEventForInfoResourceId;
                  break;
            }
            if (!string.IsNullOrEmpty(resString))
            {
               MultiLanguageString alarmName = new MultiLanguageString(resString, Path.GetFileNameWithoutExtension(typeof(RseAlarmService).Assembly.CodeBase), General.ResourceManager.BaseName);
               result = alarmName.ToString(culture);
            }
         }
         // Unknown or unmapped event classes fall back to the raw id and raise an assertion.
         if (string.IsNullOrEmpty(result))
         {
            result = id;
            RseHelper.Assert(false, "unexpected alarm event class: " + id);
         }
         return result;
      }
      #endregion
   }
}
