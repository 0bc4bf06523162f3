/*
 * Supplies data-block, code-block, tag and constant sources limited to what one software unit can
 * reach. Each Get...Source override returns a nested source that holds the unit and a reference
 * back to this provider. The block sources replace browsing with GetAccessibleBlocksByUnit, which
 * collects blocks over named relations and removes duplicates. The tag and constant sources browse
 * from the core object's target and then narrow the result with FilterTagsBelongsToUnit.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.DomainServices.Interfaces;

using Siemens.Welrator.Lang.Infrastructure.Impl.Base;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.Data.Interfaces.Extensions;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   /// <summary>
   /// Implements the access to all CodeBlocks and DataBlocks which are accessible by a StructuredTextUnit
   /// </summary>
   internal class UnitDataProvider : DataProvider
   {
      /// <summary>
      /// Used to read the unit service of a tag table; it defaults to the shared
      /// CoreExtensionFacade instance.
      /// </summary>
      private ICoreExtensionFacade CoreExtension { get; set; } = CoreExtensionFacade.Instance;

      private ISplSwUnit m_SplUnit;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="splUnit">the StructuredTextUnit for which the blocks are retrieved</param>
      public UnitDataProvider(ISplSwUnit splUnit)
         : base(((IBusinessLogicObject)splUnit).CoreObject)
      {
         // The base initializer reaches the CoreObject through a cast to IBusinessLogicObject,
         // which throws InvalidCastException if the unit does not implement it. The unit itself is
         // kept for the sources and for tag scoping.
         m_SplUnit = splUnit;
      }

      /// <summary>
      /// It and UnitCodeBlockSource issue the same unit-aware block query and differ only in their
      /// base class.
      /// </summary>
      private class UnitDataBlockSource : DataBlockSource
      {
         private UnitDataProvider m_unitDataProvider;

         public UnitDataBlockSource(ISplSwUnit splUnit, UnitDataProvider unitDataProvider)
            : base(splUnit)
         {
            m_unitDataProvider = unitDataProvider;
         }

         protected override IBrowsableCollection GetCollection(IBrowsable browsable, IBrowsingFilter filter, IBrowsingSorter sorter)
         {
            return m_unitDataProvider.GetAccessibleBlocksByUnit(browsable, filter, sorter, BrowsableCollectionBehavior.None);
         }
      }
      private class UnitCodeBlockSource : CodeBlockSource
      {
         private UnitDataProvider m_unitDataProvider;

         public UnitCodeBlockSource(ISplSwUnit splUnit, UnitDataProvider unitDataProvider)
            : base(splUnit)
         {
            m_unitDataProvider = unitDataProvider;
         }

         protected override IBrowsableCollection GetCollection(IBrowsable browsable, IBrowsingFilter filter, IBrowsingSorter sorter)
         {
            return m_unitDataProvider.GetAccessibleBlocksByUnit(browsable, filter, sorter, BrowsableCollectionBehavior.None);
         }
      }

      /// <summary>
      /// Resolves the browsable before the base lookup and keeps only the tags the unit may see.
      /// </summary>
      private class UnitTagSource : TagSource
      {
         private UnitDataProvider m_unitDataProvider;

         public UnitTagSource(ISplSwUnit splUnit, UnitDataProvider unitDataProvider)
            : base(splUnit)
         {
            m_unitDataProvider = unitDataProvider;
         }

         protected override IBrowsableCollection GetCollection(IBrowsable browsable, IBrowsingFilter filter, IBrowsingSorter sorter)
         {
            // When no core object is found, no collection is returned at all.
            var coreObject = IecplUtilitiesFacade.Instance.GetCoreObjectFromBrowsable(browsable, true);

            if (coreObject == null)
            {
               return null;
            }

            // Browsing starts at the core object's target; if that target is not an IBrowsable,
            // the base receives null.
            return base.GetCollection(coreObject.GetTarget() as IBrowsable, filter, sorter);
         }

         /// <summary>
         /// Replaces the base conversion with the unit filter, so tags outside the unit's scope
         /// never reach the result.
         /// </summary>
         protected override IDataCollection<IBLTag> GetCollection(IBrowsableCollection collection)
         {
            return m_unitDataProvider.FilterTagsBelongsToUnit(collection);
         }
      }

      /// <summary>
      /// Same resolution and filtering as UnitTagSource; constants are also returned as IBLTag
      /// items.
      /// </summary>
      private class UnitConstantSource : ConstantSource
      {
         private UnitDataProvider m_unitDataProvider;

         public UnitConstantSource(ISplSwUnit splUnit, UnitDataProvider unitDataProvider)
            : base(splUnit)
         {
            m_unitDataProvider = unitDataProvider;
         }

         protected override IBrowsableCollection GetCollection(IBrowsable browsable, IBrowsingFilter filter, IBrowsingSorter sorter)
         {
            var coreObject = IecplUtilitiesFacade.Instance.GetCoreObjectFromBrowsable(browsable, true);

            if (coreObject == null)
            {
               return null;
            }

            return base.GetCollection(coreObject.GetTarget() as IBrowsable, filter, sorter);
         }

         protected override IDataCollection<IBLTag> GetCollection(IBrowsableCollection collection)
         {
            return m_unitDataProvider.FilterTagsBelongsToUnit(collection);
         }
      }
      protected override IDataSource<IDataBlock> GetDataBlockSource()
      {
         return new UnitDataBlockSource(m_SplUnit, this);
      }

      protected override IDataSource<IBlock> GetCodeBlockSource()
      {
         return new UnitCodeBlockSource(m_SplUnit, this);
      }


      protected override IDataSource<IBLTag> GetTagSource()
      {
         return new UnitTagSource(m_SplUnit, this);
      }

      protected override IDataSource<IBLTag> GetConstantsSource()
      {
         return new UnitConstantSource(m_SplUnit, this);
      }

      /// <summary>
      /// A tag is kept when its tag table belongs to a unit and one of three cases holds. Either
      /// that unit has this unit's name, or it is the default unit and the tag is system-defined,
      /// or this unit references it and the table's effective access is ReadAccess. Example: unit A
      /// referencing unit B keeps a B tag with ReadAccess and drops it under any other access. A
      /// tag of an unreferenced unit C is dropped.
      /// </summary>
      private IDataCollection<IBLTag> FilterTagsBelongsToUnit(IBrowsableCollection collection)
      {
         var tagsBelongsToUnit = new List<IBLTag>(collection.Count);

         foreach (IBrowsable browsable in collection)
         {
            var tag = DlcExtensions.GetService<IBLTag>(browsable);
            //Get unit service from core object for correct unit scoping
            var accessibleElement = CoreExtension.GetUnitService<ISplSwUnitAccessibleElement>(tag.TagTable);
            // Tags whose table has no unit service, or no unit, match none of the cases and are
            // dropped.
            var tagUnit = accessibleElement?.Unit;
            if (tagUnit != null)
            {
               if (tagUnit.Name.Equals(m_SplUnit.Name))
               {
                  tagsBelongsToUnit.Add(tag);
               }
               else if (tagUnit.IsDefaultUnit && tag.IsSystemDefined)
               {
                  tagsBelongsToUnit.Add(tag);
               }
               else
               {
                  // Both conditions must hold: a reference alone admits the tag only if its
                  // effective access is ReadAccess.
                  var isExternalReference = m_SplUnit.ReferenceManager.FindReference(tagUnit.Name, SwUnitReferenceTargetType.Unit) != null &&
                                                 accessibleElement.EffectiveAccessQualifier == SplSwUnitElementAccess.ReadAccess;
                  if (isExternalReference)
                  {
                     tagsBelongsToUnit.Add(tag);
                  }
               }
            }
         }

         return DataCollection.List(tagsBelongsToUnit);
      }
      /// <summary>
      /// The filter is not passed to GetRelatedObjects; it is applied, together with the sorter,
      /// which may be null, to the new collection built at the end.
      /// </summary>
      private IBrowsableCollection GetAccessibleBlocksByUnit(IBrowsable browsable, IBrowsingFilter filter, IBrowsingSorter sorter = null,
                                                                  BrowsableCollectionBehavior behaviour = BrowsableCollectionBehavior.None)
      {
         // there is nothing to search
         if (filter == null)
         {
            return null;
         }

         // default unit => load blocks of this unit
         var splUnit = browsable as ISplSwUnit;
         string[] relationNames;
         // A default unit reads only its own CodeElements. Any other browsable, including one that
         // is not an ISplSwUnit, also reads the related non-unit and unit blocks.
         if (splUnit != null && splUnit.IsDefaultUnit)
         {
            relationNames = new string[] { "CodeElements" };
         }
         // otherwise load the blocks of current unit and related non-unit and unit codeblocks
         else
         {
            relationNames = new string[] { "CodeElements",
                                                "RelatedNonUnitsAccessibleBlocks",
                                                "RelatedUnitsAccessibleBlocks" };
         }

         IBrowsableCollection accessibleBlocks = browsable.GetRelatedObjects(relationNames, null, null, null, behaviour);

         var relatedBrowsables = new List<IBrowsable>();
         foreach (var block in accessibleBlocks)
         {
            // Each related object is mapped to the IBrowsable service of its code element's core
            // object.
            var browsableBlock = (block as ISplSwUnitCodeElement)?.CoreObject.GetService<IBrowsable>();

            // The Contains check adds a block reached over more than one relation only once, in
            // first-seen order, at the cost of a linear search per item.
            if (!relatedBrowsables.Contains(browsableBlock))
            {
               relatedBrowsables.Add(browsableBlock);
            }
         }

         BrowsableCollection collection = new BrowsableCollection();
         collection.ApplyFilter(filter);
         collection.ApplySorter(sorter);
         collection.Add(relatedBrowsables, false);

         return collection;
      }
   }

}
