/*
 * Exposes controller target export to the IPI framework as a loadable component. CanExport accepts
 * only core objects of the controller target type. Export logs an error and returns false for a
 * target whose subtype is unspecific or that fails the device exporter's own validation; otherwise
 * it runs the device export. CreateStation builds a classic station by handing the node attributes
 * to a new HwcnClassicExporter. The only state is the working context, which Attach sets and
 * Detach clears.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
   internal class IpiTargetExporter : IDlc, IIpiItemExporter,IIpiExportClassicStation
   {
      //============================================================================
      // Implementation of IIpiItemExporter
      //============================================================================

      #region IIpiItemExporter Implementation

      public bool CanExport(IBrowsable sourceItem)
      {
         if (sourceItem == null)
         {
            // A null item is an argument error, while an item that is not a core object just
            // cannot be exported.
            throw new ArgumentNullException("sourceItem");
         }

         var exportItem = sourceItem as ICoreObject;
         if (exportItem == null)
         {
            return false;
         }
         // Only objects of the controller target type qualify; any other core object gives false.
         return exportItem.IsTypeOf(ConfigControllerTargetData.FullName);
      }

      /// <summary>
      /// No preparation is needed, because all checks happen in Export.
      /// </summary>
      public void PrepareForExport(IBrowsable selectedObjects)
      {
      }

      public bool Export(IIpiExportContext exportContext, IBrowsable sourceItem)
      {
         if (exportContext == null)
         {
            throw new ArgumentNullException("exportContext");
         }
         if (sourceItem == null)
         {
            throw new ArgumentNullException("sourceItem");
         }

         // The exporter is created before the checks, so its constructor runs even when the export
         // is rejected.
         DeviceExporter exporter = new DeviceExporter(exportContext, sourceItem);
         ICoreObject ipiTargetObject = sourceItem as ICoreObject;
         // A source that is not a core object skips both checks and goes straight to DoExport.
         if (ipiTargetObject != null)
         {
            if(Subtype.Get(ipiTargetObject).Unspecific)
            {
               var ipiTargetCoreAttributes = ipiTargetObject.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
               var itemData = ipiTargetObject.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
               // The CPU name and invariant type name fill the c_InvalidCpu message. Both
               // attribute sets must be present on the target, or this line throws on null.
               WriteLog(exportContext.WriteableLog, "c_InvalidCpu", ipiTargetCoreAttributes.Name, itemData.InvariantTypeName);
               return false;
            }
            else
            {
               MultilingualText exportFeedbackNotAllowedMessage;
               // The explicit cast requires DeviceExporter to implement IExportValidation. When
               // validation fails, the message it supplies is logged as an error.
               if (!((IExportValidation)exporter).CanExport(out exportFeedbackNotAllowedMessage))
               {
                  exportContext.WriteableLog.Log(new LogEntryData(NotificationType.Error, exportFeedbackNotAllowedMessage));
                  return false;
               }
            }
         }
         // True is returned whenever DoExport completes, without any further result check.
         exporter.DoExport();
         return true;
      }

      public IEnumerable<IBrowsable> GetDirectPredecessors(IBrowsable sourceItem)
      {
         // Controller targets declare no items that must be exported before them.
         return new IBrowsable[0];
      }

      #endregion

      //============================================================================
      // Implementation of IDlc
      //============================================================================

      #region IDlc Implementation

      private IWorkingContext m_WorkingContext;

      #region Properties

      public PreDetachResults CanUnload
      {
         // Always allows unloading, since the component holds no resources apart from the context
         // reference.
         get { return PreDetachResults.Okay; }
      }

      public string ClassName
      {
         // Uses the runtime type's full name.
         get { return GetType().FullName; }
      }

      public IWorkingContext WorkingContext
      {
         get { return m_WorkingContext; }
      }

      #endregion

      #region Methods

      public bool Attach(IWorkingContext workingContext)
      {
         // Stores the context and never refuses attachment.
         m_WorkingContext = workingContext;
         return true;
      }

      public IDlc Clone(IWorkingContext workingContext)
      {
         // The clone ignores the given context and has none until it is attached itself.
         return new IpiTargetExporter();
      }

      public void Detach()
      {
         // Clears the reference so the component keeps nothing after detaching.
         m_WorkingContext = null;
      }

      public void PostAttach()
      {
      }

      public void PreDetach()
      {
      }

      private void WriteLog(IWriteableLog writeableLog, string errorText, string cpuName, string cpuType)
      {   
         // The CPU name and type are passed as format arguments to the resource text for
         // errorText.
         var text = MultilingualTextFactory.CreateResourceBased(errorText, typeof(IpiResource), cpuName, cpuType);
         using (writeableLog.Log(new LogEntryData(NotificationType.Error, text)))
         {
            // no additionally needed
         }
      }

      #endregion

      #endregion

      //============================================================================
      // Implementation of IIpiExportClassicStation
      //============================================================================

      #region IIpiExportClassicStation Members

      public ICoreObject CreateStation(ICoreObject ipiProject, string stationFullPath, string typeOfIpiTarget, IEnumerable<IIpiHwcnNodeAttributes> allNodes, IWriteableLog writeableLog)
      {
         // A fresh exporter for each call means no node data or state carries over from one
         // station to the next.
         HwcnClassicExporter exportClassicStation = new HwcnClassicExporter();
         return exportClassicStation.CreateClassicStation(ipiProject, stationFullPath, typeOfIpiTarget, allNodes, writeableLog);
      }

      #endregion
   }
}
