/*
 * Central factory for the group-structure wrappers: it validates arguments, then builds units,
 * groups, blocks and tag tables, and gives each group the shared facade, helper, folder service
 * and entity-id factory. Units and groups receive the factory itself, so they create their own
 * children through it. The RID service passed in at the top reaches every unit, group and block
 * built from it unchanged. Tag tables are the only products built without a RID service.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
   internal class DacObjectFactory : IDacObjectFactory
   {

      private readonly ICoreExtensionFacade m_CoreExtensionFacade;
      private readonly IGroupStructureHelper m_GroupStructureHelper;
      private readonly IFolderService m_FolderService;
      private readonly IDomainEntityIdFactory m_DomainEntityIdFactory;      

      public DacObjectFactory(ICoreExtensionFacade coreExtensionFacade, IGroupStructureHelper groupStructureHelper, IFolderService folderService, IDomainEntityIdFactory domainEntityIdFactory)
      {
         m_CoreExtensionFacade = coreExtensionFacade ?? throw new ArgumentNullException(nameof(coreExtensionFacade));
         m_GroupStructureHelper = groupStructureHelper ?? throw new ArgumentNullException(nameof(groupStructureHelper));
         m_FolderService = folderService ?? throw new ArgumentNullException(nameof(folderService));
         m_DomainEntityIdFactory = domainEntityIdFactory ?? throw new ArgumentNullException(nameof(domainEntityIdFactory));
      }

      /// <summary>
      /// Builds a named unit backed by a UnitStrategy over the software unit; a null unit or RID
      /// service throws ArgumentNullException before anything is created.
      /// </summary>
      public IUnit CreateUnit(ISplSwUnit unit, IRidService ridService)
      {
         if (unit == null)
         {
            throw new ArgumentNullException(nameof(unit));
         }
         if (ridService == null)
         {
            throw new ArgumentNullException(nameof(ridService));
         }

         UnitStrategy unitStrategy = new UnitStrategy(unit);

         return new Unit(unitStrategy, ridService, this);
      }


      /// <summary>
      /// Builds the controller's built-in unit; unlike CreateUnit, folder access goes to the
      /// controller target itself through BuiltInUnitStrategy.
      /// </summary>
      public IUnit CreateBuiltInUnit(ICoreObject controllerTarget, IRidService ridService)
      {
         if (controllerTarget == null)
         {
            throw new ArgumentNullException(nameof(controllerTarget));
         }
         if (ridService == null)
         {
            throw new ArgumentNullException(nameof(ridService));
         }

         BuiltInUnitStrategy unitStrategy = new BuiltInUnitStrategy(controllerTarget);

         return new Unit(unitStrategy, ridService, this);
      }

      public IGroup CreateGroup(ICoreObject group, IRidService ridService)
      {
         if (group == null)
         {
            throw new ArgumentNullException(nameof(group));
         }
         if (ridService == null)
         {
            throw new ArgumentNullException(nameof(ridService));
         }

         // Passing this factory lets the group create child groups and elements with the same
         // dependencies and the same RID service.
         return new Group(group, m_CoreExtensionFacade, m_GroupStructureHelper, ridService, this, m_FolderService, m_DomainEntityIdFactory);
      }

      public IElement CreateBlock(ICoreObject block, IRidService ridService)
      {
         if (block == null)
         {
            throw new ArgumentNullException(nameof(block));
         }
         if (ridService == null)
         {
            throw new ArgumentNullException(nameof(ridService));
         }

         return new Block(block, ridService);
      }

      /// <summary>
      /// Tag tables take no RID service, so only the tag table object is checked before it is
      /// wrapped.
      /// </summary>
      public IElement CreateTagTable(ICoreObject tagTable)
      {
         if (tagTable == null)
         {
            throw new ArgumentNullException(nameof(tagTable));
         }

         return new TagTable(tagTable);
      }
   }
}
