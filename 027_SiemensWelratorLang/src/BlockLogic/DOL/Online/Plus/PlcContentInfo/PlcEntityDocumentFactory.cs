/*
 * Plug-in factory that supplies PlcEntityDocuments providers for the documents of a PLC. For a
 * project object it accepts only S7 controller targets whose target info exists and reports
 * program unit support. It then builds the provider and reads the current document data from the
 * controller before returning it. For an XML element it returns an unfilled provider without any
 * checks. Both paths wire the provider to the document provider factory, the library type helper
 * facade and the document utilities.
 */
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
   internal class PlcEntityDocumentFactory : AbstractDlc, VelvoTroEntityProviderFactory
   {
      #region VelvoTroEntityProviderFactory Members

      public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
      {
         // Project objects are tested first; only when the destination is not an ICoreObject is
         // the XElement case tried, and other types give null.
         ICoreObject cobj = destination as ICoreObject;
         if (cobj != null)
            return CreatePlcEntityProviderImpl(plcEntity, cobj);
         else if (destination is XElement)
            return new PlcEntityDocuments(
               PlcDocumentProviderFactory.Instance.Create<XElement>(null, null) as VelvoTroEntityProvider<XElement>,
               LibraryTypeHelperFacade.Instance,
               DocumentUtilities.Instance
               );

         return null;
      }

      private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
      {
         // Any object that is not an S7 controller target yields no provider.
         if (!coreObject.IsTypeOf(HwConfiguration.Model.S7ControllerTargetData.FullName))
            return null;

         // Controllers without target info yield no provider rather than failing.
         ITargetInfoContainer targetInfo = coreObject.GetTargetInfo();
         if (targetInfo == null)
            return null;

         if (!targetInfo.GetFeatureSet<IExternalFeatureSet>().IsProgUnitSupported())
         {
            // Accept the target only if it supports program units
            return null;
         }

         // The document factory is called with null arguments; whatever it returns that is not an
         // XElement provider is passed on as null.
         PlcEntityDocuments entity = new PlcEntityDocuments(
            PlcDocumentProviderFactory.Instance.Create<XElement>(null, null) as VelvoTroEntityProvider<XElement>,
            LibraryTypeHelperFacade.Instance,
            DocumentUtilities.Instance
            );

         // Reads the controller's document data up front so the returned provider carries the
         // source state; the read result is not checked.
         entity.ReadDestinationData(plcEntity, coreObject);

         return entity;
      }

      #endregion
   }
}
