/*
 * Runs the precondition checks made before a unit download to the PLC. Each check returns true to
 * let the download go on, or false after adding one error message. Each check reads the unit load
 * context cached in the constructor. It compares offline state (units from the offline unit
 * manager, offline content info and PLC entity) with online state (the online PLC entity and
 * content info). Some checks stop at the first conflict they find; the name and number checks
 * collect every conflict into one message grouped by unit. Errors go through the AddErrorMsg
 * overloads to the check-before-download object, and the class keeps no state besides its two
 * readonly fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.SharedServices;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using SwUnitReferenceTargetType = Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
   /// <summary>
   /// Download rule that holds the unit precondition checks. The base rule receives the offline
   /// model, online model and load context, and the LoadContext member used below is read through
   /// it.
   /// </summary>
   internal class UnitPreconditionRuleImplementation : Rule
   {
      /// <summary>
      /// The unit load context is read once from the load context data and kept for the life of the
      /// rule, so every check sees the same instance.
      /// </summary>
      internal UnitPreconditionRuleImplementation(IOfflineModel offlineModel, IOnlineModel onlineModel, IPlusLoadContext loadContext, IPlusCheckBeforeUnitDownload unitCheckBeforeDownload)
         : base(offlineModel, onlineModel, loadContext)
      {
         m_UnitLoadContext = loadContext.LoadContextData.UnitLoadContext;
         m_UnitCheckBeforeDownload = unitCheckBeforeDownload;
      }

      #region Precondition checks

      /// <summary>
      /// Message ids passed to the check-before-download object. The two header ids are not
      /// reported alone; they go with the grouped unit-to-name maps as the extended message id.
      /// </summary>
      internal class FeedbackMessage
      {
         public const string UnitDownloadNotPossible = "BL_UNIT_DOWNLOAD_NOT_POSSIBLE";
         public const string ReferencingUnitsOnlineOnly = "BL_UNIT_REFERENCING_ONLINE_ONLY";
         public const string SameBlockNameDifferentUnit = "BL_BLOCK_IN_DIFFERENT_UNITS";
         public const string SameBlockNameDifferentUnitPLC = "BL_BLOCK_IN_DIFFERENT_UNITS_PLC";
         public const string SameBlockNumberDifferentUnit = "BL_SAME_NUMBER_IN_DIFFERENT_UNITS";
         public const string SameBlockNumberDifferentUnitPLC = "BL_SAME_NUMBER_IN_DIFFERENT_UNITS_PLC";
         public const string ConcurrentUnitChange = "BL_UNIT_CONCURRENT_CHANGE";
         public const string SystemBlocksConflict = "BL_UNIT_SYSTEMBLOCKS_CONFLICT";
         public const string SystemBlocksConflictWithNonUnit = "BL_UNIT_SYSTEMBLOCKS_CONFLICT_WITH_NON_UNIT";
         public const string SystemBlocksConflictWithUnits = "BL_UNIT_SYSTEMBLOCKS_CONFLICT_WITH_UNITS";
         public const string SystemBlocksConflictWithNonUnitAndUnits = "BL_UNIT_SYSTEMBLOCKS_CONFLICT_WITH_NON_UNIT_AND_UNITS";
         public const string SystemConstantsConflict = "BL_UNIT_SYSTEMCONSTANTS_CONFLICT";
         public const string OBCardinality = "BL_UNIT_INSTANCE_EXCEEDED";
         public const string DeleteOnlineOnlyUnit = "BL_UNIT_DELETE_ONLINE_ONLY_UNIT";
         public const string UnitsWithCyclicRelation = "BL_UNIT_CYCLIC_RELATION";
         public const string UnitNameConflictHeader = "SelectiveUnitConflictNames";
         public const string UnitNumberConflictHeader = "SelectiveUnitConflictNumbers";
         public const string UnitDownloadTagUdtConflict = "BL_UNIT_UDT_OF_TAG_CONFLICT";
         public const string MaxUnitCountExceeded = "BL_UNIT_MAXUNITCOUNT_EXCEEDED";
         public const string NotAllUnitsAreCompiled = "BL_UNIT_NOT_ALL_UNITSTODOWNLOAD_ARE_COMPILED";
         public const string UnitInterfaceChanged = "BL_UNIT_INTERFACE_CHANGED";
         public const string AffectedUnitInterfaceChanged = "BL_AFFECTED_UNIT_INTERFACE_CHANGED";
         public const string NotAllUnitsToDownloadAreCompiled = "BL_UNIT_NOT_ALL_UNITSTODOWNLOAD_ARE_COMPILED";
         public const string DownloadModeMismatch = "BL_UNIT_DOWNLOAD_MODE_MISMATCH";
      }

      /// <summary>
      /// Passes at once when there is no online content info. Otherwise every unit to download must
      /// also be in the units to compile. A null download set passes and a null compile set fails.
      /// In every other case the set difference must be empty. Example: download {A, B} and compile
      /// {A} leave {B}, so NotAllUnitsAreCompiled is reported and false is returned.
      /// </summary>
      internal bool PreConditionCheckCompileDownloadConsistency()
      {
         if (null == m_UnitLoadContext.OnlinePlcContentInfo)
         {
            return true;
         }

         bool isCompileDownloadConsistent;
         if (null == m_UnitLoadContext.UnitsToDownload)
         {
            isCompileDownloadConsistent = true;
         }
         else if (null == m_UnitLoadContext.UnitsToCompile)
         {
            isCompileDownloadConsistent = false;
         }
         else
         {
            isCompileDownloadConsistent = !m_UnitLoadContext.UnitsToDownload.Except(m_UnitLoadContext.UnitsToCompile).Any();
         }

         if (!isCompileDownloadConsistent)
         {
            AddErrorMsg(FeedbackMessage.NotAllUnitsAreCompiled);
         }

         return isCompileDownloadConsistent;
      }

      internal bool PreConditionCheckDownloadCommandMatchesUnitDownloadmode()
      {
         HashSet<string> onlineUnitNames;
         // The out sets of unit names are used without checking the return value, so this check
         // relies on the access object always filling them.
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OnlinePlcEntity, out onlineUnitNames);
         HashSet<string> offlineUnitNames;
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OfflinePlcEntity, out offlineUnitNames);
         // Passes without looking at the command when online holds at most one unit name and
         // offline holds exactly one.
         if ((onlineUnitNames.Count <= 1) && (offlineUnitNames.Count == 1))
            return true;

         // In every other case only the Load command is blocked; any other command passes.
         if (LoadContext.LoadContextData.Command == PlusDownloadCommand.Load)
         {
            // online plc and offline unit differs, but download contains whole units -> download should be blocked
            AddErrorMsg(FeedbackMessage.DownloadModeMismatch);
            return false;
         }
         else
         {
            return true;
         }
      }

      /// <summary>
      /// An upgrade download is always refused here with the same mode-mismatch message. Every
      /// other download passes.
      /// </summary>
      internal bool PreConditionCheckUpgradeDownloadNeeded()
      {
         if (LoadContext.IsUpgradeDownload)
         {
            AddErrorMsg(FeedbackMessage.DownloadModeMismatch);
            return false;
         }
         else
         {
            return true;
         }
      }

      /// <summary>
      /// Finds name conflicts between the blocks and tag tables of the units to download and those
      /// already on the PLC. Duplicate block numbers are checked first and end the check. After
      /// that, tag table names, tag names and block names are compared with their online owners
      /// through CheckForDuplicateName. All conflicts are collected and reported together.
      /// </summary>
      internal bool PreConditionCheckBlocksAndTagsInUnit()
      {
         // Block numbers that are already known to be duplicated are grouped by the name of the
         // owning offline unit. Example: blocks FB1 and FB2 in unit A give {A: [FB1, FB2]}. A map
         // of this kind goes out as one message with the number header.
         if (null != m_UnitLoadContext.BlocksWithDuplicateNumber && m_UnitLoadContext.BlocksWithDuplicateNumber.Count > 0)
         {
            var unitToNumberMap = new Dictionary<string, List<string>>();
            foreach (var entry in m_UnitLoadContext.BlocksWithDuplicateNumber.Keys)
            {
               var splSwUnitCodeElement = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(entry.CoreObject);
               string unitName = splSwUnitCodeElement.Unit.Name;
               if (!unitToNumberMap.ContainsKey(unitName))
               {
                  unitToNumberMap[unitName] = new List<string>();
               }
               unitToNumberMap[unitName].Add(splSwUnitCodeElement.Name);
            }

            // Unit downloads and non-unit downloads use different message texts for the same
            // conflict.
            string message = (m_UnitLoadContext.IsUnitDownload) ? FeedbackMessage.SameBlockNumberDifferentUnit : FeedbackMessage.SameBlockNumberDifferentUnitPLC;
            AddErrorMsg(message, FeedbackMessage.UnitNumberConflictHeader, unitToNumberMap);
            return false;
         }

         // now analyze introduced blocks

         Dictionary<string, VelvoTroEntityInfo> offlinePlcEntityBlocks = GetOnlineBlockPlcEntityInfos();
         // Copy of the online block infos, keyed by block name; entries for blocks that belong to
         // a downloaded unit are removed from it in the block loop.
         Dictionary<string, VelvoTroEntityInfo> downloadPlcEntityBlocks = new Dictionary<string, VelvoTroEntityInfo>(offlinePlcEntityBlocks);

         // With no online content or no tag table entity the online tag snapshot stays null, and
         // the tag part of the loop below is skipped for every unit.
         var onlineTagTablesEntity = GetAllTagTablesEntity(m_UnitLoadContext.OnlinePlcContentInfo);
         var onlineTags = (onlineTagTablesEntity == null) ? null : onlineTagTablesEntity.GetTagSnapshot();

         var duplicateNamesInUnit = new Dictionary<string, List<string>>();
         // Units that the offline unit manager cannot find, or finds without a manager at all, are
         // skipped without error.
         foreach (string unitName in m_UnitLoadContext.UnitNamesToDownload)
         {
            var offlineUnit = GetOfflineUnit(unitName);
            if (null == offlineUnit)
            {
               continue;
            }

            // tags
            foreach (ISplSwUnitCodeElement splSwUnitCodeElement in offlineUnit.GetUnitElementsByTypes(SplUnitCodeElementType.TagTable))
            {
               if (null == onlineTags)
               {
                  continue;
               }

               string name = splSwUnitCodeElement.Name;
               // The offline tag table entity is looked up again for each tag table of the unit. A
               // tag table that is not found offline is skipped.
               var offlineTagTablesEntity = GetAllTagTablesEntity(m_UnitLoadContext.OfflinePlcContentInfo);

               // check if tag table exists offline
               var offlineTagTable = offlineTagTablesEntity.FindTagTable(name);
               if (null != offlineTagTable)
               {
                  // check if tag table name exists also in another unit
                  VelvoTroTagTable onlineTagTable = onlineTagTablesEntity.FindTagTable(name);
                  if (null != onlineTagTable)
                  {
                     // A tag table with the same name online is a conflict only under the rules in
                     // CheckForDuplicateName, which compare the downloading unit with the table's
                     // online owner.
                     CheckForDuplicateName(unitName, name, onlineTagTable.TagTablesContainer.UnitName, duplicateNamesInUnit);
                  }

                  // check if any of the tag names already exists in another unit
                  var tags = offlineTagTable.Tags.Values.SelectMany(x => x.Values).ToList();
                  foreach (VelvoTroTag tag in tags)
                  {
                     VelvoTroTag onlineTag = onlineTags.FindTag(tag.Name);
                     if (null != onlineTag)
                     {
                        // For tags the offline unit name is taken from the tag's own table
                        // container, not from the loop variable.
                        CheckForDuplicateName(tag.TagTable.TagTablesContainer.UnitName, tag.Name, onlineTag.TagTable.TagTablesContainer.UnitName, duplicateNamesInUnit);
                     }
                  }
               }
            }

            // blocks
            foreach (ISplSwUnitCodeElement splSwUnitCodeElement in offlineUnit.GetUnitElementsByTypes(SplUnitCodeElementType.LogicalBlock))
            {
               string name = splSwUnitCodeElement.Name;
               VelvoTroEntityInfo entityInfo;
               // Only blocks that already exist online are checked. ReadBlockEntityProperties
               // provides the name of the unit the block is bound to online, and a failed read
               // skips the block.
               if (offlinePlcEntityBlocks.TryGetValue(name, out entityInfo))
               {
                  downloadPlcEntityBlocks.Remove(name);   // remove blocks in unit for compare later on

                  string onlineBoundToUnit;
                  UnitElementAccess onlineElementAccess;
                  string currentName;
                  if (m_UnitLoadContext.UnitPlcEntityAccess.ReadBlockEntityProperties(entityInfo, out onlineBoundToUnit, out onlineElementAccess, out currentName))
                  {
                     CheckForDuplicateName(unitName, name, onlineBoundToUnit, duplicateNamesInUnit);
                  }
               }
            }
         }

         // Every conflict found above is reported in one message. The map is keyed by offline unit
         // name and holds the names of the conflicting elements.
         if (duplicateNamesInUnit.Count > 0)
         {
            string key = m_UnitLoadContext.IsUnitDownload ? FeedbackMessage.SameBlockNameDifferentUnit : FeedbackMessage.SameBlockNameDifferentUnitPLC;
            AddErrorMsg(key, FeedbackMessage.UnitNameConflictHeader, duplicateNamesInUnit);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Checks that the instance count of each OB type, offline plus online, does not exceed the
      /// maximum in the target's MDD. OB types linked through MaxInstRefs share one limit. The
      /// first type found over its limit is reported and ends the check.
      /// </summary>
      internal bool PreConditionCheckOBCardinality()
      {
         Dictionary<string, int> offlineOBCardinalityMap;
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitOBCardinality(m_UnitLoadContext.UnitNamesToDownload.ToList(),
            m_UnitLoadContext.OfflinePlcEntity, out offlineOBCardinalityMap);

         Dictionary<string, int> onlineOBCardinalityMap;

         // Compare with online cardinalities
         HashSet<string> onlineUnitNames;
         // If the online unit names cannot be read, the check passes, even though the offline
         // counts have already been read.
         if (!m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OnlinePlcEntity, out onlineUnitNames))
         {
            return true;
         }

         List<string> unitsToReadFromOnline = new List<string>();

         // In a partial download the downloaded units are counted from offline, so only the online
         // units that are not being downloaded are read from online. This counts each unit once.
         // Example: online {A, B, C} and download {B} read A and C online.
         if (!m_UnitLoadContext.IsDownloadWholeUnits)
         {
            // download some modified units only           
            foreach (string unitName in m_UnitLoadContext.UnitNamesToDownload)
            {
               if (onlineUnitNames.Contains(unitName))
               {
                  onlineUnitNames.Remove(unitName);
               }
            }
            unitsToReadFromOnline = onlineUnitNames.ToList();

         }
         else
         {
            // download whole plc/units
            unitsToReadFromOnline.Add("");
         }

         // In a whole-unit download the list holds a single empty unit name, which is the name
         // treated elsewhere in this class as the part of the program outside any unit.
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitOBCardinality(unitsToReadFromOnline, m_UnitLoadContext.OnlinePlcEntity, out onlineOBCardinalityMap);

         // sum up with offline OB cardinality
         Dictionary<string, int> overallOBCardinalityMap = offlineOBCardinalityMap;
         // The overall map is the same object as the offline map, so the online counts are added
         // into the offline map itself. Example: offline {X: 1} and online {X: 2, Y: 1} give {X:
         // 3, Y: 1}.
         foreach (string key in onlineOBCardinalityMap.Keys)
         {
            if (!overallOBCardinalityMap.ContainsKey(key))
            {
               overallOBCardinalityMap[key] = onlineOBCardinalityMap[key];
            }
            else
            {
               overallOBCardinalityMap[key] += onlineOBCardinalityMap[key];
            }
         }

         // Compare with  MDD
         IMDDService mdd = LoadContext.LoadConnection.OfflineTarget.GetTargetInfo().MDD;
         {
            // Types that were already added into an earlier type's shared count are recorded here,
            // so that a group of linked types is compared against one limit only once.
            HashSet<string> alreadyProcessed = new HashSet<string>();
            foreach (var key in overallOBCardinalityMap.Keys)
            {
               if (!alreadyProcessed.Contains(key))
               {
                  // The type is looked up through the MDD indexer, and types that yield null are
                  // skipped.
                  var obType = mdd.OBTypes[key];
                  if (null != obType)
                  {
                     var completeCount = overallOBCardinalityMap[key];
                     if (obType.MaxInstRefs.Count > 0)
                     {
                        // sum up all mddGroup.MaxInstRef
                        foreach (var maxInstRef in obType.MaxInstRefs)
                        {
                           int count;
                           // Every MaxInstRef that has a count is added to this type's count.
                           // Example: X = 2 with MaxInstRefs [Y] and Y = 3 gives 5.
                           if (overallOBCardinalityMap.TryGetValue(maxInstRef, out count))
                           {
                              completeCount = completeCount + count;
                              alreadyProcessed.Add(maxInstRef);
                           }
                        }
                     }

                     // Continuing the example, a MaximumInstances of 4 fails. The message then
                     // gets "4" and the display names of X and Y joined with " / ".
                     if (completeCount > obType.MaximumInstances)
                     {
                        var referenced = obType.DisplayName;
                        if (obType.MaxInstRefs.Count > 0)
                        {
                           // collect all mddGroup.DisplayName
                           foreach (var maxInstRef in obType.MaxInstRefs)
                           {
                              var mddBlockType = mdd.OBTypes[maxInstRef];
                              if (null != mddBlockType)
                              {
                                 referenced = referenced + " / " + mddBlockType.DisplayName;
                              }
                           }
                        }
                        // The first parameter is the limit and the second is the list of display
                        // names; the loop ends at the first type over its limit.
                        AddErrorMsg(FeedbackMessage.OBCardinality, new string[] { obType.MaximumInstances.ToString(), referenced });
                        return false;
                     }
                  }
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Checks that a download does not break unit references in either direction. The first loop
      /// handles online units that reference a downloaded unit whose interface changed. The second
      /// loop handles downloaded units that reference a changed unit which is not being downloaded.
      /// Any fragment of a referenced interface that is missing or changed fails the check.
      /// </summary>
      internal bool PreConditionCheckReferencing()
      {
         // missing online content
         if (null == m_UnitLoadContext.OnlinePlcContentInfo)
         {
            // PC connection, no references
            return true;
         }

         // check referencing correctness of the downloaded units (only changed ones)
         foreach (string unitName in m_UnitLoadContext.InterfaceChangedUnits)
         {
            // Only units that both have a changed interface and are being downloaded are checked
            // here.
            if (!m_UnitLoadContext.UnitNamesToDownload.Contains(unitName))
            {
               // ignore all units that won't get downloaded since their referencing units should also not get downloaded
               continue;
            }

            List<(string, IEnumerable<int>)> ownReferencedElements;
            List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> referencingElements;

            // ReadOnlineUnitEntity gives, for this unit, the online units that reference it
            // together with the fragment indices they use. A unit that is not found online is
            // skipped.
            if (!m_UnitLoadContext.UnitPlcEntityAccess.ReadOnlineUnitEntity(unitName, out referencingElements, out ownReferencedElements))
            {
               // if it doesn't exist do nothing
               continue;
            }

            // A legacy interface change ends the check with the general download-not-possible
            // message, before any single reference is looked at.
            if (m_UnitLoadContext.UnitPlcEntityAccess.IsInterfaceFingerprintOfflineOnlineEqual(unitName, m_UnitLoadContext.OfflinePlcEntity, m_UnitLoadContext.OnlinePlcEntity) == UnitInterfaceCompareResult.InterfaceChangedLegacy)
            {
               AddErrorMsg(FeedbackMessage.UnitDownloadNotPossible);
               return false;
            }

            foreach (var pair in ownReferencedElements)
            {
               string referencingUnitName = pair.Item1;
               IEnumerable<int> referencedElements = pair.Item2;

               // References from units that are downloaded in the same run are not checked,
               // because those units are replaced together with this one.
               if (m_UnitLoadContext.UnitNamesToDownload.Contains(referencingUnitName))
               {
                  // all units that are to be downloaded are fine
                  continue;
               }

               // A null index list means the reference does not go through the header, so any
               // interface change counts as breaking it.
               if (referencedElements == null)
               {
                  // null indicates a source file and not a header file
                  ReportUnitInterfaceChanged();
                  return false;
               }

               // get all referenced unit update fragments
               var changedReferencedElements = m_UnitLoadContext.UnitPlcEntityAccess.GetUnitInterfaceFingerprintFragments(unitName, m_UnitLoadContext.OfflinePlcEntity, m_UnitLoadContext.OnlinePlcEntity);
               // Every fragment that the online unit uses must appear in the offline/online
               // fingerprint comparison with NoInterfaceChange. A fragment that is missing from
               // the comparison fails the same way as one that changed.
               foreach (int referencedFragment in referencedElements)
               {
                  UnitInterfaceCompareResult compareResult;
                  if (!changedReferencedElements.TryGetValue(referencedFragment, out compareResult))
                  {
                     ReportUnitInterfaceChanged();
                     return false;
                  }

                  // if any fragment changed, we would need to update the referencing unit
                  if (compareResult != UnitInterfaceCompareResult.NoInterfaceChange)
                  {
                     ReportUnitInterfaceChanged();
                     return false;
                  }
               }
            }
         }

         // check references of the downloaded units
         foreach (string unitName in m_UnitLoadContext.UnitNamesToDownload)
         {
            // Unlike the online read above, failing to read a downloaded unit offline ends the
            // whole check with an error.
            List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> referencedElements;
            List<(string, IEnumerable<int>)> ownReferencedElements;
            if (!m_UnitLoadContext.UnitPlcEntityAccess.ReadOfflineUnitEntity(unitName, out referencedElements, out ownReferencedElements))
            {
               AddErrorMsg(FeedbackMessage.UnitDownloadNotPossible);
               return false;
            }

            // referencing must be a header file
            foreach (var element in referencedElements.Where(x => x.Item2 == SwUnitReferenceTargetType.Header).Select(x => new Tuple<string, IEnumerable<int>>(x.Item1, x.Item3)))
            {
               // Only header references are looked at. Each one gives the referenced unit and the
               // fragment indices this downloaded unit uses from it.
               string ownReferencedUnit = element.Item1;
               IEnumerable<int> ownReferencedIndices = element.Item2;

               // other unit is not being downloaded, but local unit is (no reason to check if local isn't downloaded)
               if (m_UnitLoadContext.UnitNamesToDownload.Contains(ownReferencedUnit) ||
                     !m_UnitLoadContext.InterfaceChangedUnits.Contains(ownReferencedUnit))
               {
                  // A reference is skipped when the referenced unit is downloaded as well, or when
                  // its interface did not change.
                  continue;
               }

               // The pair keeps the downloading unit together with the fragment indices it uses. A
               // null index list here throws instead of being reported.
               var offlineReferencingUnit = new Tuple<string, IEnumerable<int>>(unitName, ownReferencedIndices);

               // if unit is not to be downloaded, check interfaces of the elements it references
               if (offlineReferencingUnit.Item2 == null)
               {
                  // null indicates a source file and not a header file
                  throw new InvalidOperationException("ReferencedElements is null in offlineReferencingUnit");
               }

               // get all referenced unit update fragments
               var changedReferencedElements = m_UnitLoadContext.UnitPlcEntityAccess.GetUnitInterfaceFingerprintFragments(ownReferencedUnit, m_UnitLoadContext.OfflinePlcEntity, m_UnitLoadContext.OnlinePlcEntity);
               // Same fragment rule as above, but a failure is reported as a change to an affected
               // unit's interface.
               foreach (int referencedFragment in offlineReferencingUnit.Item2)
               {
                  UnitInterfaceCompareResult compareResult;
                  if (!changedReferencedElements.TryGetValue(referencedFragment, out compareResult))
                  {
                     ReportAffectedUnitInterfaceChanged();
                     return false;
                  }

                  // if any fragment changed, we would need to update the referencing unit (which isn't happening)
                  if (compareResult != UnitInterfaceCompareResult.NoInterfaceChange)
                  {
                     ReportAffectedUnitInterfaceChanged();
                     return false;
                  }
               }
            }
         }
         // references are OK
         return true;
      }

      /// <summary>
      /// In UnitDependency mode an interface conflict is reported with the general
      /// download-not-possible message; other modes get the more specific message.
      /// </summary>
      private void ReportUnitInterfaceChanged()
      {
         if (m_UnitLoadContext.DownloadMode == UnitDownloadMode.UnitDependency)
         {
            AddErrorMsg(FeedbackMessage.UnitDownloadNotPossible);
         }
         else
         {
            AddErrorMsg(FeedbackMessage.UnitInterfaceChanged);
         }
      }

      /// <summary>
      /// Same choice of message as ReportUnitInterfaceChanged, but for a unit that is referenced by
      /// a downloaded unit.
      /// </summary>
      private void ReportAffectedUnitInterfaceChanged()
      {
         if (m_UnitLoadContext.DownloadMode == UnitDownloadMode.UnitDependency)
         {
            AddErrorMsg(FeedbackMessage.UnitDownloadNotPossible);
         }
         else
         {
            AddErrorMsg(FeedbackMessage.AffectedUnitInterfaceChanged);
         }
      }

      /// <summary>
      /// Runs only in UnitAll mode and fails when any unit exists only online. The message gets
      /// every such unit name in list order. Example: [A, B] becomes "A, B".
      /// </summary>
      internal bool PreConditionCheckDeleteOnlineOnlyUnit()
      {
         // the check is only executed for PLC Loads
         if (m_UnitLoadContext.DownloadMode != UnitDownloadMode.UnitAll)
         {
            return true;
         }

         int onlineOnlyUnitCount = m_UnitLoadContext.OnlineOnlyUnits.Count;
         if (onlineOnlyUnitCount > 0)
         {
            string builder = "";

            // create name list
            for (int i = 0; i < onlineOnlyUnitCount; i++)
            {
               // The separator is left out after the last name, so there is no trailing comma.
               builder += m_UnitLoadContext.OnlineOnlyUnits[i];
               if (i < onlineOnlyUnitCount - 1)
               {
                  builder += ", ";
               }
            }

            // error messages
            AddErrorMsg(FeedbackMessage.DeleteOnlineOnlyUnit, new string[] { builder });
            return false;
         }
         else
         {
            return true;
         }
      }

      /// <summary>
      /// Fails when system blocks conflict, or, with the named-value-types feature on, when system
      /// named value types conflict. With the feature off, only the plain message is reported and
      /// no unit list is built.
      /// </summary>
      internal bool PreConditionCheckSystemBlocks()
      {
         if (HasSystemBlocksConflict() || HasSystemNamedValueTypesConflict())
         {
            // the FeedbackMessage.SystemBlocksConflict error message must be added when the NamedValueTypesPlcLibraryOnline feature is not active
            if (!FeatureToggles.FeatureNamedValueTypesPlcLibraryOnline.IsFeatureEnabled())
            {
               AddErrorMsg(FeedbackMessage.SystemBlocksConflict);
               return false;
            }

            // report the units that have to be downloaded to resolve the conflicts
            var unitNames = GetUnitsToBeDownloadedToResolveConflicts();
            // With the feature on, the message names the units that must be downloaded to resolve
            // the conflicts, or falls back as handled in AddSystemBlocksConflictErrorMsg.
            AddSystemBlocksConflictErrorMsg(unitNames);
            return false;
         }

         return true;
      }

      /// <summary>
      /// A null collection counts as no conflict.
      /// </summary>
      private bool HasSystemBlocksConflict()
      {
          return m_UnitLoadContext.ConflictSystemBlocks != null
              && m_UnitLoadContext.ConflictSystemBlocks.Count > 0;
      }

      /// <summary>
      /// Named value type conflicts are ignored completely while the feature is off, even when the
      /// context holds some.
      /// </summary>
      private bool HasSystemNamedValueTypesConflict()
      {
          if (!FeatureToggles.FeatureNamedValueTypesPlcLibraryOnline.IsFeatureEnabled())
          {
              return false;
          }

          return m_UnitLoadContext.ConflictSystemNamedValueTypes != null
              && m_UnitLoadContext.ConflictSystemNamedValueTypes.Count > 0;
      }

      /// <summary>
      /// Gets a list of all units that are required to resolve the known system block conflicts.
      /// </summary>
      /// <returns>A list of unit names.</returns>
      private HashSet<string> GetUnitsToBeDownloadedToResolveConflicts()
      {
          // A set, so a unit that appears in both source collections is named once. Null or empty
          // sources add nothing.
          var unitNames = new HashSet<string>();

          if (m_UnitLoadContext.UnitsToBeDownloadedToResolveSystemBlockConflicts?.Count > 0)
          {
              unitNames.AddRange(m_UnitLoadContext.UnitsToBeDownloadedToResolveSystemBlockConflicts);
          }

          if (m_UnitLoadContext.UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts?.Count > 0)
          {
              unitNames.AddRange(m_UnitLoadContext.UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts);
          }

          return unitNames;
      }

      /// <summary>
      /// Adds the feedback message for the system block conflict.
      /// </summary>
      /// <param name="unitNames">The units which contain the blocks to resolve the conflict.</param>
      private void AddSystemBlocksConflictErrorMsg(HashSet<string> unitNames)
      {
         // if the unitNames is empty the system blocks need to be downloaded w/o a unit
         if (unitNames.Count == 0)
         {
            // Plain conflict message, with no unit list.
            AddErrorMsg(FeedbackMessage.SystemBlocksConflict);
            return;
         }

         string messageKey;

         // handle the special case of an empty unit name
         if (unitNames.Remove(string.Empty))
         {
            // the empty unit name stands for the blocks that belong to no unit

            // the empty unit is the only name, so the program without units has to be downloaded
            if (unitNames.Count == 0)
            {
               // Only the part outside any unit has to be downloaded.
               AddErrorMsg(FeedbackMessage.SystemBlocksConflictWithNonUnit);
               return;
            }

            // there are more units and the empty/nonunit, it's distinguished for the text representation
            messageKey = FeedbackMessage.SystemBlocksConflictWithNonUnitAndUnits;
         }
         else
         {
            // Only real units are listed; no non-unit part is involved.
            messageKey = FeedbackMessage.SystemBlocksConflictWithUnits;
         }

         // Names are sorted with the invariant culture so the list is the same in every UI
         // language.
         var listOfUnits = unitNames
                  .OrderBy(unit => unit, System.StringComparer.InvariantCulture);

         string commaSeparatedListOfUnits = string.Join(", ", listOfUnits);

         // The single parameter is the sorted, comma-separated list of units. Example: {"B", "",
         // "A"} gives the non-unit-and-units key with "A, B".
         AddErrorMsg(messageKey, new string[] { commaSeparatedListOfUnits });
      }

      /// <summary>
      /// The conflict flag is set in the unit load context, and this check only turns it into a
      /// message.
      /// </summary>
      internal bool PreConditionCheckSystemConstants()
      {
         if (m_UnitLoadContext.FoundConflictingSystemConstants)
         {
            AddErrorMsg(FeedbackMessage.SystemConstantsConflict);
            return false;
         }
         else
         {
            return true;
         }
      }

      /// <summary>
      /// Fails when a tag in an online unit that is not being downloaded uses a UDT whose block
      /// would differ after the download. The UDT must exist offline and match the online block in
      /// both LastModified and Rid.
      /// </summary>
      internal bool PreConditionCheckTagsCanBeMerged()
      {
         HashSet<string> onlineUnitNames;
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OnlinePlcEntity, out onlineUnitNames);
         HashSet<string> offlineUnitNames;
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OfflinePlcEntity, out offlineUnitNames);

         // skip check when starting with empty PLC or by downloading one unit only
         if ((onlineUnitNames.Count == 1) && (offlineUnitNames.Count == 1))
            return true;

         // Maps each UDT name to the first online unit, outside the download, that has a tag of
         // that type. Later units that use the same UDT are not recorded.
         var conflictedOnlineUnitsMap = new Dictionary<string, string>();// <udt name, unitname online>
         VelvoTroEntityAllTagTables onlineTagTablesEntity = GetAllTagTablesEntity(m_UnitLoadContext.OnlinePlcContentInfo);

         // check online tag tables
         if (null != onlineTagTablesEntity)
         {
            foreach (VelvoTroTagTable tagTable in onlineTagTablesEntity.AllTagTables)
            {
               string onlineUnitName = tagTable.TagTablesContainer.UnitName;
               // skip units to download
               if (m_UnitLoadContext.UnitNamesToDownload.Contains(onlineUnitName))
                  continue;

               if (null != tagTable.Tags)
               {
                  var tags = tagTable.Tags.Values.SelectMany(x => x.Values).ToList();

                  // find only the first occurrence 
                  foreach (VelvoTroTag tag in tags)
                  {
                     // Tags with no UDT name are ignored.
                     string udt = tag.UserDefinedTypeName;
                     if (null != udt && !conflictedOnlineUnitsMap.ContainsKey(udt))
                     {
                        // remember the relevant tag table
                        conflictedOnlineUnitsMap.Add(udt, onlineUnitName);
                     }
                  }
               }
            }
         }

         // Only the number of conflicting units is used below; the set keeps each unit name once.
         var conflictedUnitsNames = new HashSet<string>();
         var onlineBlockEntities = GetOnlineBlockEntities();
         var offlineBlockEntities = GetOfflineBlockEntities();

         // check if online udt has the same datestamp as offline udt
         foreach (string udt in conflictedOnlineUnitsMap.Keys)
         {
            // found the online udt in unit to be downloaded
            PlcEntityBlock offlineEntity;
            // A UDT that is missing offline is a conflict, because the download would leave online
            // tags without their type.
            offlineBlockEntities.TryGetValue(udt, out offlineEntity);
            if (null == offlineEntity)
            {
               // is only in online udt, that is not allowed
               conflictedUnitsNames.Add(conflictedOnlineUnitsMap[udt]);
            }
            else
            {
               PlcEntityBlock onlineEntity;
               onlineBlockEntities.TryGetValue(udt, out onlineEntity);
               // The UDT is also a conflict if it is missing from the online blocks, or if its
               // modification stamp or Rid differs. Example: the same name with an equal Rid but a
               // different LastModified still fails.
               if ((null == onlineEntity) || (onlineEntity.LastModified != offlineEntity.LastModified) || (onlineEntity.Rid != offlineEntity.Rid))
               {
                  // has different datestamp, that is not allowed
                  conflictedUnitsNames.Add(conflictedOnlineUnitsMap[udt]);
               }
            }
         }

         // error when conflicts.
         if (conflictedUnitsNames.Count > 0)
         {
            AddErrorMsg(FeedbackMessage.UnitDownloadTagUdtConflict); // The Unit Download can't be executed because tags will have a UDT Conflict on the PLC.
            return false;
         }

         return true;
      }

      /// <summary>
      /// Counts the units the PLC would hold after the download: the online unit names combined
      /// with the names to download, without the empty name. The count is compared with the offline
      /// unit manager's MaximumUnitCount.
      /// </summary>
      internal bool PreConditionCheckMaxUnitCount()
      {
         HashSet<string> onlineUnitNames;
         m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OnlinePlcEntity, out onlineUnitNames);

         // The union writes into the set that was returned for the online entity.
         onlineUnitNames.UnionWith(m_UnitLoadContext.UnitNamesToDownload);

         // remove all empty entries (because "" not counts as unit)
         onlineUnitNames.Remove("");

         int countOfOnlineUnits = onlineUnitNames.Count;
         ISplSwUnitManager unitManager = GetOfflineUnitManager();
         // Like the other callers, this passes when no offline manager exists.
         if (null == unitManager)
         {
            // With no offline unit manager there is no limit to compare with, so the check passes.
            return true;
         }
         int maximumUnitCount = unitManager.MaximumUnitCount;

         if (countOfOnlineUnits > maximumUnitCount)
         {
            // Parameters are the limit and the number of units over it. Example: online {"", A, B}
            // and download {B, C} give {A, B, C}. With a limit of 2 the parameters are "2" and
            // "1".
            AddErrorMsg(FeedbackMessage.MaxUnitCountExceeded, new string[] { maximumUnitCount.ToString(), (countOfOnlineUnits - maximumUnitCount).ToString() });
            return false;
         }

         return true;
      }

      /// <summary>
      /// Depth-first search that returns true when a name repeats on the current path. Each branch
      /// gets its own copy of the visited set, so two paths that meet at the same unit without a
      /// loop are not reported. Example: A→B and B→A give the path A, B, A, which returns true.
      /// </summary>
      private bool ContainsSelfReference(string unitName, Dictionary<string, List<string>> allUnitReferences, HashSet<string> alreadyCheckedUnits)
      {
         if (alreadyCheckedUnits.Contains(unitName))
         {
            // cyclic dependency detected
            return true;
         }
         // The unit is marked as visited before its references are followed, so a unit that
         // references itself is found one step later.
         alreadyCheckedUnits.Add(unitName);

         // go one step within unit reference analysis
         List<string> referencingUnits;
         if (allUnitReferences.TryGetValue(unitName, out referencingUnits))
         {
            // repeat for all referencing units
            foreach (string referencingUnitName in referencingUnits)
            {
               // The copy keeps sibling branches from seeing each other's visits.
               if (ContainsSelfReference(referencingUnitName, allUnitReferences, new HashSet<string>(alreadyCheckedUnits)))
               {
                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Builds one dependency graph from the header references of the online units. The offline
      /// references of the units to download replace their online entries, because after the
      /// download those units have their offline state. The graph is then searched for a cycle
      /// starting from every unit.
      /// </summary>
      internal bool PreConditionCheckPossibleCircularReferenceInOnline()
      {
         ISplSwUnitManager offlineUnitManager = GetOfflineUnitManager();
         if (null == offlineUnitManager)
         {
            return true;
         }

         // Maps each unit name to the names of the units it references through the header.
         var unitDependencyGraph = new Dictionary<string, List<string>>();

         // combine all dependencies of the online deployed units
         HashSet<string> onlineUnitNames;
         if (m_UnitLoadContext.UnitPlcEntityAccess.GetUnitNamesFromEntity(m_UnitLoadContext.OnlinePlcEntity, out onlineUnitNames))
         {
            foreach (string unitName in onlineUnitNames)
            {
               List<string> onlineReferencedUnitNames = new List<string>();

               List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> referencedElements;
               List<(string, IEnumerable<int>)> ownReferencedElements;

               // An online unit whose entity cannot be read still gets an entry, with an empty
               // reference list.
               if (m_UnitLoadContext.UnitPlcEntityAccess.ReadOnlineUnitEntity(unitName, out referencedElements, out ownReferencedElements))
               {
                  foreach (var onlineReferencedElement in referencedElements)
                  {
                     if (onlineReferencedElement.Item2 == SwUnitReferenceTargetType.Header)
                     {
                        onlineReferencedUnitNames.Add(onlineReferencedElement.Item1);
                     }
                  }
               }

               // Add throws if a unit name occurs twice, so the online names are expected to be
               // unique.
               unitDependencyGraph.Add(unitName, onlineReferencedUnitNames);
            }
         }

         // overwrite online dependencies with the (more up to date) offline values
         foreach (string unitName in m_UnitLoadContext.UnitNamesToDownload)
         {
            // Units to download that are not found offline keep their online entry.
            ISplSwUnit offlineUnit = offlineUnitManager.FindUnit(unitName);
            if (null != offlineUnit)
            {
               // get referenced units
               List<string> offlineReferencedNames = new List<string>();

               // get header referencing units of a unit
               var referencedElements = offlineUnit.ReferenceManager.GetReferences(SwUnitReferenceTargetType.Header, SplUnitReferenceFilterFlags.ExceptActiveRevisions);
               foreach (var target in referencedElements)
               {
                  offlineReferencedNames.Add(target.Name);
               }

               // The indexer replaces an existing online entry or adds a new one for a unit that
               // exists only offline.
               unitDependencyGraph[offlineUnit.Name] = offlineReferencedNames;
            }
         }

         // analyze if dependencies contain any cyclic dependencies
         foreach (string currentUnitName in unitDependencyGraph.Keys)
         {
            // A fresh visited set for each start unit; the first cycle found reports one message
            // and ends the check.
            var alreadyCheckedUnits = new HashSet<string>();
            if (ContainsSelfReference(currentUnitName, unitDependencyGraph, alreadyCheckedUnits))
            {
               AddErrorMsg(FeedbackMessage.UnitsWithCyclicRelation);
               return false;
            }
         }

         return true;
      }

      #endregion

      #region Helper functions

      /// <summary>
      /// Returns null when there is no offline unit manager or the unit does not exist.
      /// </summary>
      private ISplSwUnit GetOfflineUnit(string unitName)
      {
         ISplSwUnitManager unitManager = GetOfflineUnitManager();
         if (null == unitManager)
         {
            return null;
         }

         return unitManager.FindUnit(unitName);
      }

      private ISplSwUnitManager GetOfflineUnitManager()
      {
         // The unit manager is a service of the offline target, so this may be null when the
         // target provides no unit support.
         return LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(LoadContext.LoadConnection.OfflineTarget);
      }

      private void AddErrorMsg(string msgId)
      {
         // The overloads only forward the message to the check-before-download object. This one
         // passes null as its parameter list.
         m_UnitCheckBeforeDownload.AddErrorMsg(msgId, null);
      }

      private void AddErrorMsg(string msgId, string[] parameter)
      {
         m_UnitCheckBeforeDownload.AddErrorMsg(msgId, parameter);
      }

      private void AddErrorMsg(string msgId, string msgExtId, Dictionary<string, List<string>> duplicatedNamesInUnit)
      {
         // Extended form: the message id, a header id, and a map of unit names to element names
         // that is shown as a grouped list.
         m_UnitCheckBeforeDownload.AddErrorMsgExt(msgId, msgExtId, duplicatedNamesInUnit);
      }

      /// <summary>
      /// Records a conflict only when the unit that owns the element online is not being
      /// downloaded. Two exceptions apply. A non-unit download ignores an online owner of "". A
      /// whole-unit download ignores any non-empty online owner. Example: downloading unit A,
      /// partial, element owned online by B, gives {A: [element]}.
      /// </summary>
      private void CheckForDuplicateName(string offlineUnitName, string offlineCodeElementName, string onlineUnitName, Dictionary<string, List<string>> duplicateNames)
      {
         if (!m_UnitLoadContext.UnitNamesToDownload.Contains(onlineUnitName))
         {
            // downloading things w/o unit and found some in the plc
            if (!m_UnitLoadContext.IsUnitDownload && onlineUnitName == "")
            {
               return;
            }

            if (m_UnitLoadContext.IsDownloadWholeUnits && onlineUnitName != "")
            {
               return;
            }

            AddDuplicateName(duplicateNames, offlineUnitName, offlineCodeElementName);
         }
      }

      private void AddDuplicateName(Dictionary<string, List<string>> duplicateNames, string unitName, string blockName)
      {
         // Each unit's list keeps each element name once, even if the same name is found as a tag
         // and as a block.
         if (!duplicateNames.ContainsKey(unitName))
         {
            duplicateNames[unitName] = new List<string>() { blockName };
         }
         else
         {
            if (!duplicateNames[unitName].Contains(blockName))
            {
               duplicateNames[unitName].Add(blockName);
            }
         }
      }

      /// <summary>
      /// Returns null when no content is given or there is no entity under the target id. Callers
      /// treat null as having no tag tables.
      /// </summary>
      private VelvoTroEntityAllTagTables GetAllTagTablesEntity(VelvoTroContentInfo plcContent)
      {
         if (null == plcContent)
         {
            return null;
         }

         // there is only one entity containing tag tables
         VelvoTroEntityInfo entityInfo = plcContent.GetEntity(EntityInstanceRid.TargetId);
         if (null == entityInfo)
         {
            return null;
         }

         return PlcContentFactory.GetEntityProvider<VelvoTroEntityAllTagTables>(entityInfo);
      }

      /// <summary>
      /// Maps the name of each online block entity to its entity info. Entities that do not provide
      /// a PlcEntityBlock are skipped, and no online content gives an empty map. Add throws on a
      /// repeated block name.
      /// </summary>
      private Dictionary<string, VelvoTroEntityInfo> GetOnlineBlockPlcEntityInfos()
      {
         var result = new Dictionary<string, VelvoTroEntityInfo>();
         if (null != m_UnitLoadContext.OnlinePlcContentInfo)
         {
            foreach (VelvoTroEntityInfo entityInfo in m_UnitLoadContext.OnlinePlcContentInfo.GetEntities())
            {
               PlcEntityBlock entityBlock = PlcContentFactory.GetEntityProvider<PlcEntityBlock>(entityInfo);
               if (null != entityBlock)
               {
                  result.Add(entityBlock.Name, entityInfo);
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Same walk as GetOnlineBlockPlcEntityInfos, but it keeps the block entity itself so that
      /// LastModified and Rid can be compared.
      /// </summary>
      private Dictionary<string, PlcEntityBlock> GetOnlineBlockEntities()
      {
         var result = new Dictionary<string, PlcEntityBlock>();
         if (null != m_UnitLoadContext.OnlinePlcContentInfo)
         {
            foreach (VelvoTroEntityInfo entityInfo in m_UnitLoadContext.OnlinePlcContentInfo.GetEntities())
            {
               PlcEntityBlock entityBlock = PlcContentFactory.GetEntityProvider<PlcEntityBlock>(entityInfo);
               if (null != entityBlock)
               {
                  result.Add(entityBlock.Name, entityBlock);
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Offline counterpart of GetOnlineBlockEntities, built from the offline content info.
      /// </summary>
      private Dictionary<string, PlcEntityBlock> GetOfflineBlockEntities()
      {
         var result = new Dictionary<string, PlcEntityBlock>();
         if (null != m_UnitLoadContext.OfflinePlcContentInfo)
         {
            foreach (VelvoTroEntityInfo entityInfo in m_UnitLoadContext.OfflinePlcContentInfo.GetEntities())
            {
               PlcEntityBlock entityBlock = PlcContentFactory.GetEntityProvider<PlcEntityBlock>(entityInfo);
               if (null != entityBlock)
               {
                  result.Add(entityBlock.Name, entityBlock);
               }
            }
         }
         return result;
      }

      #endregion

      #region Fields

      /// <summary>
      /// Unit part of the load context data, taken once in the constructor; each check reads it.
      /// </summary>
      private readonly IUnitLoadContext m_UnitLoadContext;
      /// <summary>
      /// Receives every error message added by the checks.
      /// </summary>
      private readonly IPlusCheckBeforeUnitDownload m_UnitCheckBeforeDownload;

      #endregion
   }
}
