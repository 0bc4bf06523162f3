using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{

#pragma warning disable S3881 // "IDisposable" should be implemented correctly. IHierarchyProvider already defines "IDisposable". Nothing needs to be disposed
   /// <summary>
   /// Finds every function-block type that derives, directly or transitively, from a given type,
   /// using base-type links read from the PLC library for the controller's family.
   /// </summary>
   internal class FbtHierarchyProvider : DlcBase, IResponsibleHierarchyProvider
#pragma warning restore S3881 // "IDisposable" should be implemented correctly
   {
      private LcsResourceManager m_LibraryContent;
      private VELVOTROLibraryServiceInternal m_PlcLibraryService;

      protected FbtHierarchyProvider()
      {
      }

      protected sealed override void Attach()
      {
         base.Attach();

         var dlcLocator = new DlcLocater(WorkingContext);
         // The cast to the concrete LibraryVersionService is needed to reach its LCS resource
         // manager.
         LibraryVersionService versionService = (LibraryVersionService)dlcLocator.GetCommonService<ILibraryVersionService>();
         m_LibraryContent = versionService.LCSResourceManager;
         m_PlcLibraryService = (VELVOTROLibraryServiceInternal)WorkingContext.DlcResolver.Get<VELVOTROLibraryService>();
      }

      protected sealed override void Detach()
      {
         m_LibraryContent = null;
         m_PlcLibraryService = null;

         base.Detach();
      }

      public IEnumerable<ISplSwType> GetAllDerivationsOfType(VELVOTROInfo plcInfo, ISplSwType type)
      {
         // This is a mapping from, for instance, %FB191 to FBBase and to FBClass29

         IDictionary<ISplSwType, List<ISplSwType>> derivationMap = GetFbtToBaseTypeMapping(plcInfo);

         var res = new List<ISplSwType>();

         var typeDerivationsStack = new Stack<ISplSwType>();

         // Unfortunately, swTarget caches the core objects, so I can't use the PlcInfo
         // that the blockinterface has. I can't just say type == keyValuePair.Key, as SplElementCoreObject
         // "equals" overrides don't work. Use the RId instead.
         var fbtRid = type.Rid;
         // Types are compared by Rid because the keys come from library lookups and are not equal
         // by reference to the given type.
         var theFb = derivationMap.FirstOrDefault(x => x.Key.Rid == fbtRid).Key;

         if (theFb is null)
         {
            return res;
         }

         List<ISplSwType> foundDerivations = null;

         // Depth-first walk: each popped type's direct derivations are collected and then
         // expanded; a type with no entry in the map is a leaf.
         typeDerivationsStack.Push(theFb);

         while (typeDerivationsStack.Count > 0)
         {
            var currentType = typeDerivationsStack.Pop();
            if (derivationMap.TryGetValue(currentType, out foundDerivations))
            {
               var lastCreatedDerivation = foundDerivations;
               res.AddRange(lastCreatedDerivation);

               foreach (var derivation in lastCreatedDerivation)
               {
                  typeDerivationsStack.Push(derivation);
               }
            }
         }

         return res;
      }

      /// <summary>
      /// Only FBT types are handled by this provider.
      /// </summary>
      public bool IsResponsible(ISplSwType type)
      {
         return type.TypeClass == TypeClass.Fbt;
      }

      /// <summary>
      ///  For every fbt, the base type (if it is not user-defined) and FBClasss9x provide a list of all types.
      /// This must be done for every supported versions as the base types/classes are PLC version dependent.
      /// So we do
      /// * TypeFBeaseKey -> FBtA | FBtB
      /// * FBClassKey -> FBtA | FBtB
      /// </summary>
      /// <returns></returns>
      private IDictionary<ISplSwType, List<ISplSwType>> GetFbtToBaseTypeMapping(VELVOTROInfo plcInfo)
      {
         PlcLibServiceProvider provider = new(plcInfo, m_PlcLibraryService, new DlcLocater(WorkingContext));
         var contentMap = m_LibraryContent.GetPlcInfo(provider.LibraryPLCFamily);

         // shortcut access to associated type id
         var kindToElementTypeMap = contentMap.FBTNumHtTypeGuidHt;

         // To build the map
         var mapping = new Dictionary<ISplSwType, List<ISplSwType>>();

         // Will be used to load library variants
         VelvoTroLibTargetAccess plcLibTargetAccess = plcInfo.PlcLibrary;

         // Each FBT type id is loaded from the library and, when it has a base member, recorded as
         // a derivation of that base, giving base -> [derived types].
         foreach (var typeId in kindToElementTypeMap.Values)
         {
            var plcLibElementTypeId = new PlcLibElementTypeId(typeId);

            var plcLibElement = plcLibTargetAccess.LookupInLibrary(plcLibElementTypeId,
                            LookupContext.DataTypedImplementation);

            // We can get a null member or a value that doesn't derive from a base. In that case we simply bail out
            if (plcLibElement is not null)
            {
               // A type already recorded as a derivation of its base is not recorded again.
               if (!mapping.Values.Any(derived => derived.Contains(plcLibElement.ConcretePart.SwType)))
               {
#pragma warning disable SI04601 // explicit error when invalid component state exists
                  var concretepart = plcLibElement.ConcretePart;
                  var structView = concretepart.BlockInterface.CreateStructuralView(ViewElements.AllDynamic);
#pragma warning restore SI04601

                  var fbMember = ((IMemberContainer)structView).Base;

                  if (fbMember is not null)
                  {
                     if (!mapping.ContainsKey(fbMember.SplType))
                     {
                        mapping.Add(fbMember.SplType, new List<ISplSwType>());
                     }
                     mapping[fbMember.SplType].Add(concretepart.SwType);
                  }
               }
            }
         }

         return mapping;
      }
   }
}
