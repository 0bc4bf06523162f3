/*
 * Wraps a folder core object as a group in the load structure. Children are read lazily from the
 * folder's aggregated-elements link: Groups yields subfolders except three system folder subtypes,
 * and Elements yields blocks and tag tables, all wrapped through the shared DAC object factory
 * with the same RID service. GetOrCreateChildGroup searches Groups by name and, when nothing
 * matches, creates a folder through the folder service and names it. EntityId builds a domain
 * identity from the folder's object id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
   internal class Group : IGroup
   {
      private readonly ICoreObject m_Group;

      private readonly ICoreExtensionFacade m_CoreExtensionFacade;

      private readonly IGroupStructureHelper m_GroupStructureHelper;

      private readonly IDacObjectFactory m_DacObjectFactory;

      private readonly IRidService m_RidService;

      private readonly IFolderService m_FolderService;

      private readonly IDomainEntityIdFactory m_DomainEntityIdFactory;

      public string Name
      {
         get { return m_CoreExtensionFacade.GetCoreAttributes(m_Group).Name; }
      }

      /// <summary>
      /// Each enumeration fetches a fresh linked-object collection. The using block disposes it
      /// when the loop ends or when the caller stops early, as FirstOrDefault does in
      /// GetOrCreateChildGroup.
      /// </summary>
      public IEnumerable<IGroup> Groups
      {
         get
         {
            using (ICoreObjectCollection elements = m_Group.GetLinkedObjects(FolderData.AggregatedElements))
            {
               foreach (ICoreObject element in elements)
               {
                  string folderSubtype = m_GroupStructureHelper.GetCoreSubtype(element);
                  // Non-folders and the system blocks, system data type and technological
                  // parameter folders are skipped, so they are never returned here or matched by
                  // name in GetOrCreateChildGroup.
                  if (!m_GroupStructureHelper.IsFolder(element) || folderSubtype == "SystemBlocksFolder"
                     || folderSubtype == "SystemDataTypeFolder"
                     || folderSubtype == "TechnologicalParamFolder")
                  {
                     continue;
                  }
                  yield return m_DacObjectFactory.CreateGroup(element, m_RidService);
               }
            }
         }
      }

      public IEnumerable<IElement> Elements
      {
         get
         {
            using (ICoreObjectCollection elements = m_Group.GetLinkedObjects(FolderData.AggregatedElements))
            {
               foreach (ICoreObject element in elements)
               {
                  // The two type checks are independent, and elements of any other type are
                  // skipped. Blocks get the RID service; tag tables do not.
                  if (element.IsTypeOf(BlockInterfaceBaseData.FullName))
                  {
                     yield return m_DacObjectFactory.CreateBlock(element, m_RidService);
                  }
                  if (element.IsTypeOf(EAMTZTagTableData.FullName))
                  {
                     yield return m_DacObjectFactory.CreateTagTable(element);
                  }
               }
            }
         }
      }

      public DomainEntityId EntityId
      {
         get
         {
            // Without a working context provider on the folder the result is EmptyId. Otherwise
            // the identifier is built from the working context, a fixed provider name and the
            // folder's id bytes.
            IWorkingContextProvider workingContextProv = m_Group.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
            if (workingContextProv != null)
            {
               return m_DomainEntityIdFactory.Create(workingContextProv.WorkingContext, "Siemens.Welrator.Lang.Load.DOL.GroupFolderDomainObj.DomainServiceIdProvider", m_Group.Id.ToByteArray());
            }
            return DomainEntityId.EmptyId;
         }
      }

      public Group(ICoreObject group, ICoreExtensionFacade coreExtensionFacade, IGroupStructureHelper groupStructureHelper, IRidService ridService, IDacObjectFactory dacObjectFactory, IFolderService folderService, IDomainEntityIdFactory domainEntityIdFactory)
      {
         m_Group = group ?? throw new ArgumentNullException(nameof(group));
         m_CoreExtensionFacade = coreExtensionFacade ?? throw new ArgumentNullException(nameof(coreExtensionFacade));
         m_GroupStructureHelper = groupStructureHelper ?? throw new ArgumentNullException(nameof(groupStructureHelper));
         m_RidService = ridService ?? throw new ArgumentNullException(nameof(ridService));
         m_DacObjectFactory = dacObjectFactory ?? throw new ArgumentNullException(nameof(dacObjectFactory));
         m_FolderService = folderService ?? throw new ArgumentNullException(nameof(folderService));
         m_DomainEntityIdFactory = domainEntityIdFactory ?? throw new ArgumentNullException(nameof(domainEntityIdFactory));
      }

      public IGroup GetOrCreateChildGroup(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException(nameof(name));
         }

         // Matching is ordinal and case-insensitive, so a request for "Motors" returns an existing
         // "MOTORS" group instead of creating a second one.
         IGroup existingGroup = Groups.FirstOrDefault(g => g.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
         if (existingGroup != null)
         {
            return existingGroup;
         }

         // The new folder is created under this folder and named afterwards; the returned wrapper
         // comes from the factory, just like those from Groups.
         ICoreObject newGroup = m_FolderService.CreateFolder(m_Group);
         m_CoreExtensionFacade.GetCoreAttributes(newGroup).Name = name;

         return m_DacObjectFactory.CreateGroup(newGroup, m_RidService);
      }
   }
}
