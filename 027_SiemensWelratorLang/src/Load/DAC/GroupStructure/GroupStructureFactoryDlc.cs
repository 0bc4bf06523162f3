/*
 * Turns a software target's domain entity id into its units. GetUnits resolves the controller
 * target core object, gets one RID service from the target's feature set, and lazily yields the
 * built-in unit first, then every unit from the target's unit manager, all sharing that RID
 * service. Object creation is delegated to a DacObjectFactory that the constructor builds from
 * singleton facades plus the injected folder service and entity-id factory.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices.FolderService;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
   internal class GroupStructureFactoryDlc : IGroupStructureFactory
   {
      private readonly ISwTargetCoreObjectSupport m_ControllerTargetCoreObjectSupport;

      private readonly IRidServiceFactory m_RidServiceFactory;

      private readonly IDacObjectFactory m_DacObjectFactory;

      private readonly ICoreExtensionFacade m_CoreExtensionFacade;

      private readonly IIecplFacade m_IecplFacade;


      /// <summary>
      /// Arguments are stored without null checks, unlike the wrappers this factory creates.
      /// </summary>
      internal GroupStructureFactoryDlc(
         ISwTargetCoreObjectSupport controllerTargetCoreObjectSupport,
         IRidServiceFactory ridServiceFactory, IDomainEntityIdFactory domainEntityIdFactory, IFolderService folderService)
      {
         m_ControllerTargetCoreObjectSupport = controllerTargetCoreObjectSupport;
         m_RidServiceFactory = ridServiceFactory;
         IGroupStructureHelper groupStructureHelper = GroupStructureHelper.Instance;
         m_CoreExtensionFacade = CoreExtensionFacade.Instance;
         m_IecplFacade = IecplUtilitiesFacade.Instance;
         
         m_DacObjectFactory = new DacObjectFactory(m_CoreExtensionFacade, groupStructureHelper, folderService, domainEntityIdFactory);
      }

      /// <summary>
      /// Runs only when enumerated. An unresolved target yields nothing, and a target without a
      /// unit manager yields just the built-in unit.
      /// </summary>
      public IEnumerable<IUnit> GetUnits(DomainEntityId splSwTargetEntityId)
      {
         ICoreObject controllerTarget = GetControllerTarget(splSwTargetEntityId);
         if (controllerTarget == null)
         {
            yield break;
         }
         IRidService ridService = GetRidService(controllerTarget);

         yield return m_DacObjectFactory.CreateBuiltInUnit(controllerTarget, ridService);

         ISplSwUnitManager unitManager = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(controllerTarget);
         if (unitManager == null)
         {
            yield break;
         }

         // Each unit is wrapped with the RID service resolved once above, not with a separate one
         // per unit.
         foreach (ISplSwUnit unit in unitManager.GetUnits(true))
         {
            yield return m_DacObjectFactory.CreateUnit(unit, ridService);
         }
      }

      private ICoreObject GetControllerTarget(DomainEntityId swTargetEntityId)
      {
         return m_ControllerTargetCoreObjectSupport.TryGetCoreTarget(swTargetEntityId.GetData());
      }

      /// <summary>
      /// The RID service is chosen from the target's feature set provider, which comes from the
      /// target info of the given core object.
      /// </summary>
      private IRidService GetRidService(ICoreObject softwareTarget)
      {
         IFeatureSetProvider featureSetProv = m_IecplFacade.GetTargetInfo(softwareTarget).FeatureSetProvider;

         return m_RidServiceFactory.GetRidService(featureSetProv);
      }
   }
}
