/*
 * Prepares a unit-aware software download. It decides which folders and units must be compiled,
 * brings unit online IDs in line with the units already on the target, and renumbers blocks whose
 * numbers clash with online blocks. It also runs ordered precondition and postcondition rule
 * chains that stop at the first failing rule. LoadContext must be set before any other member is
 * used, because the setter caches the offline target and every other member reads the context
 * through it. The UnitLoadContext getter installs DetectUnitsToDownload on the unit context; in
 * dependency mode that callback grows the selected units into the closure of units whose
 * referenced blocks or interface fingerprints differ between offline and online.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.FolderService;
    using Siemens.Automation.DomainServices.ProgUnit;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Model;
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.ProgUnit;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.AdvPr;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    internal class PlusCheckBeforeUnitDownload : IPlusCheckBeforeUnitDownload
    {
        private IPlusLoadContext m_LoadContext;
        /// <summary>
        /// Offline target cached by the LoadContext setter. It is the lookup key for the unit
        /// manager and for the target info used when renumbering blocks.
        /// </summary>
        private ICoreObject      m_OfflineTarget;

        /// <summary>
        /// Assigning null throws, because the setter dereferences value.LoadConnection to fill
        /// m_OfflineTarget.
        /// </summary>
        public IPlusLoadContext LoadContext
        {
            get { return m_LoadContext; }
            set
            {
                this.m_LoadContext = value;
                this.m_OfflineTarget = value.LoadConnection.OfflineTarget;
            }
        }

        /// <summary>
        /// Each read assigns DetectUnitsToDownload as GetUnitsToDownloadFunc on the shared unit
        /// context, so any use of this property also wires that callback. Reading it before
        /// LoadContext is set throws, because m_LoadContext is still null.
        /// </summary>
        public IUnitLoadContext UnitLoadContext
        {
            get
            {
                IUnitLoadContext loadContextUnit = m_LoadContext.LoadContextData.UnitLoadContext;
                loadContextUnit.GetUnitsToDownloadFunc = DetectUnitsToDownload;
                return loadContextUnit;
            }
        }

        public PlusCheckBeforeUnitDownload()
        {
        }

        /// <summary>
        /// Appends compile requests to objectsToCompileList and returns true on every path that
        /// does not throw. A first switch chooses the units; a second switch turns the mode and
        /// those units into NeedCompile entries. Conflict resolution runs last. Without unit
        /// support, one S7BLOCK request for the code block folder is added and the method returns
        /// early. In Unsupported mode it returns before any entry is added and before conflicts are
        /// resolved. A mode that is not listed throws InvalidOperationException.
        /// </summary>
        public bool CheckForNeedCompile(IFolderService folderService, IList<NeedCompile> objectsToCompileList)
        {
            if (!this.UnitLoadContext.IsSupportUnit) // Download SW without units but maybe UDTs has been changed (added, deleted) or datatype has been changed to UDT type.
            {
                ICoreObject      folder     = folderService.GetAppropriateFolder(LoadContext.LoadConnection.OfflineTarget, CodeBlockData.FullName, false, true);
                NeedCompile      needCompile = new NeedCompile(folder, "S7BLOCK");
                objectsToCompileList.Add(needCompile);
                return true;
            }
    
            // Filled in place by BuildCompileDependencyCloud in dependency mode; replaced by the
            // context's own list reference in the other listed modes.
            List<ISplSwUnit> unitsToCompile = new List<ISplSwUnit>();
            switch (this.UnitLoadContext.DownloadMode)
            {
                case UnitDownloadMode.UnitDependency:
                    // Dependency mode compiles the requested units plus every unit they pull in
                    // through their compile dependencies.
                    BuildCompileDependencyCloud(this.UnitLoadContext.UnitsToCompile, ref unitsToCompile);
                    break;
                case UnitDownloadMode.SoftwareAllOverwrite: // for backward compatibility
                case UnitDownloadMode.SoftwareAllDelta: // for backward compatibility
                case UnitDownloadMode.PLCConsistency:
                case UnitDownloadMode.UnitAll:
                case UnitDownloadMode.UnitSelective:
                    unitsToCompile = this.UnitLoadContext.UnitsToCompile;
                    break;
                case UnitDownloadMode.Unsupported:
                {
                    return true;
                }
                default:
                {
                    throw new InvalidOperationException("unknown download mode: " + this.UnitLoadContext.DownloadMode);
                }
            }

            // Only modes that passed the first switch reach here. Those two switches list the same
            // modes, so there is no default case.
            switch (this.UnitLoadContext.DownloadMode)
            {
                case UnitDownloadMode.UnitAll:
                    // UnitAll requests both the consistency check and the block compile for the
                    // shared unit folder, rather than one pair per unit.
                    ICoreObject progunitFolder = folderService.GetAppropriateFolder(LoadContext.LoadConnection.OfflineTarget, UnitData.FullName, false, true);
                    //Add NeedCompile for folder ProgUnit to updated the unit documents
                    objectsToCompileList.Add(new NeedCompile(progunitFolder, "PROG_UNIT_CONSISTENCYCHECK"));
                    //Add NeedCompile for folder PlcBlocks to updated the _mc_ files
                    objectsToCompileList.Add(new NeedCompile(progunitFolder, "S7BLOCK"));
                    break;
                case UnitDownloadMode.SoftwareAllOverwrite: //for backward compatibility
                case UnitDownloadMode.SoftwareAllDelta: //for backward compatibility
                    //Add NeedCompile for loadcontext to updated the unit documents
                    objectsToCompileList.Add(new NeedCompile(LoadContext.LoadConnection.OfflineTarget, "PROG_UNIT_CONSISTENCYCHECK"));
                    //Add NeedCompile for folder PlcBlocks to updated the _mc_ files
                    objectsToCompileList.Add(new NeedCompile(LoadContext.LoadConnection.OfflineTarget, "S7BLOCK"));
                    break;
                case UnitDownloadMode.PLCConsistency:
                case UnitDownloadMode.UnitSelective:
                case UnitDownloadMode.UnitDependency:
                    // Add NeedCompile for units
                    foreach (ISplSwUnit u in unitsToCompile)
                    {
                        // A default unit only gets a block compile of the code block folder below
                        // its core object. Every other unit gets a consistency check followed by a
                        // block compile on the unit object.
                        if (u.IsDefaultUnit)
                        {
                            ICoreObject folder = folderService.GetAppropriateFolder(u.CoreObject, CodeBlockData.FullName, false, true);
                            NeedCompile     needCompile = new NeedCompile(folder, "S7BLOCK");
                            objectsToCompileList.Add(needCompile);
                        }
                        else
                        {
                            objectsToCompileList.Add(new NeedCompile(u.CoreObject, "PROG_UNIT_CONSISTENCYCHECK"));
                            objectsToCompileList.Add(new NeedCompile(u.CoreObject, "S7BLOCK"));
                        }
                    }
                    break;
            }

            // download a common SPL program and a Unit is not compatible
            ResolveConflictsBeforeDownload(unitsToCompile);
            return true;
        }

        /// <summary>
        /// Order matters here. The online entity is handed to the entity access first, then unit
        /// IDs are adapted, and only for partial downloads are duplicate block numbers resolved.
        /// Without unit support nothing happens at all.
        /// </summary>
        public void ResolveConflictsBeforeDownload(List<ISplSwUnit> unitsToCheckForDownload)
        {
            if (!this.UnitLoadContext.IsSupportUnit)
                return;
            this.UnitLoadContext.UnitPlcEntityAccess.OnlinePlcEntityInfo = this.UnitLoadContext.OnlinePlcEntity;
            AdaptUnitOnlineIDs();

            if (this.UnitLoadContext.IsDownloadWholeSW) // for downloadWholeSW not needed since overwrite whole PLC
            {
                return;
            }

            // Unit Instances are checked in in DOL load for blocks
            AdaptBlockNumberBeforeDownload(unitsToCheckForDownload);
        }
        
        /// <summary>
        /// Returns true without running any rule when units are unsupported or the whole software
        /// is downloaded. Stage 2 runs only after every stage 1 rule has passed.
        /// </summary>
        public bool CheckConditions(IPlusLoadContext loadContext,IModelDiff diff)
        {
            if(!this.UnitLoadContext.IsSupportUnit || this.UnitLoadContext.IsDownloadWholeSW)
                return true;
            if (!ConditionCheck_Stage1(loadContext)) return false;
            if (!ConditionCheck_Stage2(loadContext, diff)) return false;
            
            return true;
        }
        
        private bool ConditionCheck_Stage1(IPlusLoadContext loadContext)
        {
            // Each rule object receives both models, the load context and this checker.
            UnitPreconditionRuleImplementation unitPreconditionsRules = new UnitPreconditionRuleImplementation(loadContext.LoadContextData.OfflineModel, loadContext.LoadContextData.OnlineModel, loadContext, this);
            // Combined into one multicast delegate, so the order of the += lines below is the
            // order in which the rules are evaluated.
            PreconditionRuleDelegate           rules = null;
            rules += unitPreconditionsRules.PreConditionCheckCompileDownloadConsistency;
            rules += unitPreconditionsRules.PreConditionCheckDownloadCommandMatchesUnitDownloadmode;
            rules += unitPreconditionsRules.PreConditionCheckUpgradeDownloadNeeded;
            rules += unitPreconditionsRules.PreConditionCheckDeleteOnlineOnlyUnit;
            rules += unitPreconditionsRules.PreConditionCheckBlocksAndTagsInUnit;
            rules += unitPreconditionsRules.PreConditionCheckOBCardinality;
            rules += unitPreconditionsRules.PreConditionCheckReferencing;
            rules += unitPreconditionsRules.PreConditionCheckSystemBlocks;
            rules += unitPreconditionsRules.PreConditionCheckSystemConstants;
            rules += unitPreconditionsRules.PreConditionCheckTagsCanBeMerged;
            rules += unitPreconditionsRules.PreConditionCheckMaxUnitCount;
            rules += unitPreconditionsRules.PreConditionCheckPossibleCircularReferenceInOnline;

            // Invoking the multicast delegate directly would run every rule and return only the
            // last result. Walking the invocation list instead stops at the first rule that
            // returns false, so the rules after it never run.
            foreach (PreconditionRuleDelegate rule in rules.GetInvocationList().Cast<PreconditionRuleDelegate>().ToList())
            {
                if (!rule())
                {
                    return false;
                }
            }

            return true;
        }
        
        private bool ConditionCheck_Stage2(IPlusLoadContext loadContext,IModelDiff diff)
        {
            PostconditionRuleDelegate           rules2 = null;
            UnitPostconditionRuleImplementation unitPostconditionRules = new UnitPostconditionRuleImplementation(loadContext.LoadContextData.OfflineModel, loadContext.LoadContextData.OnlineModel, loadContext, this);
            rules2 += unitPostconditionRules.PostConditionCheckPlcRelations;
            rules2 += unitPostconditionRules.PostConditionCheckEvent;
            // Same first-failure walk as stage 1, with the model diff passed to each postcondition
            // rule.
            foreach (PostconditionRuleDelegate rule in rules2.GetInvocationList().Cast<PostconditionRuleDelegate>().ToList())
            {
                if (!rule(diff))
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Adds a message without a target object to the category line of the current download
        /// category, creating that line on first use.
        /// </summary>
        public void AddErrorMsg(string msgId, string[] parameter)
        {
            string msgSource = "FeedbackBlocklogic";
            ILoadMessageCategoryLine targetHeadline = this.GetErrorMsgCategoryLine();
            targetHeadline.AddMessage(null, msgSource, msgId, parameter);

        }

        /// <summary>
        /// Adds the headline message without parameters, then a disabled sub-line identified by
        /// msgExtId. Under that sub-line each key of nameInUnits gets its own unit sub-line holding
        /// one read-only, no-action entry per name. For example, {"U1": ["A","B"], "": ["C"]} gives
        /// a U1 line with entries A and B, and puts C directly under the msgExtId line.
        /// </summary>
        public void AddErrorMsgExt(string msgId, string msgExtId, Dictionary<string, List<string>> nameInUnits)
        {
            string msgSource = "FeedbackBlocklogic";
            ILoadMessageCategoryLine targetHeadline = this.GetErrorMsgCategoryLine();
            targetHeadline.AddMessage(null, msgSource, msgId, null);
            ILoadMessageCategoryLine targetHeadlineMsgExt = targetHeadline.AddSubCategoryLine(msgSource, msgExtId);
            targetHeadlineMsgExt.Enabled = false;
            
            foreach (string unitName in nameInUnits.Keys)
            {
                ILoadMessageCategoryLine column = this.GetOrCreateSubCategoryLineUnit(targetHeadlineMsgExt, unitName);
                foreach (string deleteName in nameInUnits[unitName])
                {
                    ILoadMessage addMessage = column.AddMessage(null, msgSource, "PreviewTargetColumnText", new[] {deleteName});
                    addMessage.ReadOnly = true;
                    addMessage.ReadyForLoad = LoadMessageStatus.NoAction;
                }
            }
        }
        
        /// <summary>
        /// The headline indexer returning null means no line exists yet for this category. The new
        /// line is then added with the category string passed as both its first and third argument.
        /// </summary>
        private ILoadMessageCategoryLine GetErrorMsgCategoryLine()
        {
            const string msgSource = "FeedbackBlocklogic";
            IUnitLoadContext unitLoadContext = LoadContext.LoadContextData.UnitLoadContext;
            string category = unitLoadContext.DownloadCategoryString;
            ILoadMessageCategoryLine categoryLine = LoadContext.LoadMessageHeadline[category];
            if (categoryLine != null)
            {
                return categoryLine;
            }

            // Add new category line
            categoryLine = LoadContext.LoadMessageHeadline.AddCategoryLine(category, msgSource, category);

            return categoryLine;
        }
        
        private ILoadMessageCategoryLine GetOrCreateSubCategoryLineUnit(ILoadMessageCategoryLine parentCategoryLine, string unitName)
        {
            const string msgSource = "FeedbackBlocklogic";
            // An empty unit name puts messages straight onto the parent line. A null name throws
            // here, because Equals is called on it.
            if (unitName.Equals(string.Empty))
            {
                return parentCategoryLine;
            }

            List<ILoadMessage> loadMessagesList = parentCategoryLine.LoadMessageList;
            // Reuses the first message whose TargetText equals the unit name, but only if that
            // message is a category line. If the first match is a plain message, the as cast
            // yields null and a new unit sub-line is added.
            ILoadMessageCategoryLine categoryLine = loadMessagesList.FirstOrDefault(message => message.TargetText == unitName) as ILoadMessageCategoryLine ??
                                                    parentCategoryLine.AddSubCategoryLine(msgSource, "SubCategoryUnits", unitName);
            return categoryLine;
        }



        /// <summary>
        /// Null entries are skipped. Each unit is added once, then asked to add its own compile
        /// dependencies into the same list that is being built.
        /// </summary>
        private void BuildCompileDependencyCloud(List<ISplSwUnit> unitsToBeDownload, ref List<ISplSwUnit> unitsToCompileWithDependencies)
        {
            foreach (ISplSwUnit unit in unitsToBeDownload)
            {
                if (unit != null)
                {
                    if (!unitsToCompileWithDependencies.Contains(unit))
                    {
                        unitsToCompileWithDependencies.Add(unit);
                    }

                    unit.BuildCompileDependencyCloud(unitsToCompileWithDependencies);
                }
            }
        }

        private void AdaptUnitOnlineIDs()
        {
            ISplSwUnitManager         swUnitManager = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(m_OfflineTarget);
            IReadOnlyList<ISplSwUnit> offlineUnits  = swUnitManager?.GetUnits(true);
            // Returns when no unit manager exists or no offline units are found.
            if (offlineUnits == null || offlineUnits.Count == 0)
                return;
            IUnitLoadContext unitLoadContext = this.UnitLoadContext;

            // if unit(s) are not downloaded they don't have any online ids
            IReadOnlyDictionary<string, int> fixedUnitNamesWithId = new Dictionary<string, int>();
            // For a whole-software download the fixed map stays empty, so offline IDs only need to
            // be unique among the offline units themselves.
            if (!unitLoadContext.IsDownloadWholeSW)
            {
                fixedUnitNamesWithId = unitLoadContext.UnitPlcEntityAccess.GetAllUnitOnlineIDs(unitLoadContext.OnlinePlcEntity);
            }

            AdaptUnitOnlineIdToBeConsistent(offlineUnits, fixedUnitNamesWithId);
        }

        /// <summary>
        /// Online IDs of units already on the target are reserved first. An offline unit whose name
        /// exists online takes that unit's ID. Any other offline unit keeps its ID if it is still
        /// free and reserves it; otherwise it is queued for a new ID. Example: online {A:3, B:5};
        /// offline A(1), C(5), D(7), E(7). A becomes 3. C is queued because 5 is taken. D reserves
        /// 7. E is queued because 7 is now taken. C and E then receive free IDs.
        /// </summary>
        private void AdaptUnitOnlineIdToBeConsistent(IEnumerable<ISplSwUnit> offlineUnits, IReadOnlyDictionary<string, int> fixedUnitNamesWithId)
        {
            HashSet<int>      fixedOnlineIds        = new HashSet<int>();
            IList<ISplSwUnit> unitsNeedsNewOnlineId = new List<ISplSwUnit>();

            //gather the online ids of fixed units, so that the offline units don't use an online id of an online existing unit
            foreach (KeyValuePair<string, int> nameWithId in fixedUnitNamesWithId)
            {
                fixedOnlineIds.Add(nameWithId.Value);
            }

            //sets the online ids of the unit which are also existing online with the same name as in the offline intermediate code,
            //gathers all units which are not existing online, but the offline target has that online id
            foreach (ISplSwUnit currentUnit in offlineUnits)
            {
                if (fixedUnitNamesWithId.TryGetValue(currentUnit.Name, out int fixedId))
                {
                    currentUnit.Id = fixedId;
                }
                else
                {
                    int id = currentUnit.Id;
                    if (fixedOnlineIds.Contains(id))
                    {
                        unitsNeedsNewOnlineId.Add(currentUnit);
                    }
                    else
                    {
                        fixedOnlineIds.Add(id);
                    }
                }
            }

            // create new online IDs in the range for new units which has the same online id as an existing online unit
            foreach (ISplSwUnit unit in unitsNeedsNewOnlineId)
            {
                // Each new ID is added to the set before the next queued unit asks for one.
                var newOnlineId = fixedOnlineIds.GetNextFreeUnitOnlineID();
                unit.Id = newOnlineId;
                fixedOnlineIds.Add(newOnlineId);
            }
        }

        /// <summary>
        /// The entity access reports the blocks of the given units whose numbers clash, together
        /// with the highest online number per block class. If there are no clashes, the method
        /// returns before BlocksWithDuplicateNumber is touched, so a value left from an earlier
        /// call stays.
        /// </summary>
        private void AdaptBlockNumberBeforeDownload(List<ISplSwUnit> unitsToCheckForDownload)
        {
            // renumbering of blocks insert-file block-changed error
            this.UnitLoadContext.UnitPlcEntityAccess.GetBlocksForRenumbering(unitsToCheckForDownload, this.UnitLoadContext.OnlinePlcContentInfo, out List<IIECPLObject> allDuplicateNumberIecObjects,
                out Dictionary<BlockClass, int> maximumOnlineBlockNumbers);
            if (allDuplicateNumberIecObjects.Count == 0)
            {
                return;
            }

            // Replaced on each call that finds duplicates; it maps each duplicate block to its
            // number before resolving.
            this.UnitLoadContext.BlocksWithDuplicateNumber = new Dictionary<IIECPLObject, int>();
            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(m_OfflineTarget);
            IMakeInternal        makeInternal = WorkingContextExtensionFacade.Instance.GetCommonService<IMakeInternal>(LoadContext.WorkingContext);
            IDuplicateResolverBeforeDownload duplicateBlockResolverForDownload = makeInternal.GetDuplicateResolverForCheckBeforeDownload(targetInfo, allDuplicateNumberIecObjects.Count);

            foreach (IIECPLObject duplicateIecObject in allDuplicateNumberIecObjects) // save old object number, needed to find blocks for revert, store duplicates
            {
                // Dictionary.Add throws if the same block object appears twice in the duplicate
                // list.
                this.UnitLoadContext.BlocksWithDuplicateNumber.Add(duplicateIecObject, duplicateIecObject.Number);
                duplicateBlockResolverForDownload.AddDuplicate(duplicateIecObject);
            }

            // Telling the resolver the highest number already used online for each block class
            // keeps any new numbers above those online blocks.
            foreach (BlockClass blockClass in maximumOnlineBlockNumbers.Keys) // save objects already in the system
            {
                duplicateBlockResolverForDownload.SetMaximalAllocatedNumber(blockClass, maximumOnlineBlockNumbers[blockClass]);
            }

            duplicateBlockResolverForDownload.PostProcessing(LoadContext.MessagePathFactory.FeedbackContext);
            // After resolving, blocks whose number was changed are removed; only blocks that
            // still share their number stay in BlocksWithDuplicateNumber, and the unit
            // precondition check reports them.
            foreach (IIECPLObject duplicateIecObject in allDuplicateNumberIecObjects)
            {
                if (duplicateIecObject.Number != this.UnitLoadContext.BlocksWithDuplicateNumber[duplicateIecObject])
                    this.UnitLoadContext.BlocksWithDuplicateNumber.Remove(duplicateIecObject);
            }
        }

         /// <summary>
         /// Reads the unit context from the loadContext argument, not from the stored field.
         /// </summary>
         private IList<ISplSwUnit> DetectUnitsToDownload(IPlusLoadContext loadContext,IModelDiff diff)
        {
            IUnitLoadContext loadContextUnit = loadContext.LoadContextData.UnitLoadContext;
            if (loadContextUnit.DownloadMode != UnitDownloadMode.UnitDependency) // all other modes return their units
            {
                return new List<ISplSwUnit>();
            }

            IList<ISplSwUnit> unitsToDownload = GatherOfflineOnlineDifferentUnits(loadContextUnit, diff);
            return unitsToDownload;
        }

        /// <summary>
        /// Expands the selected units in rounds until nothing new appears. Each round asks for the
        /// units directly related to the previous round's new units and keeps only those not yet
        /// collected. Example: selected [U1]; U1 yields U2 and U3; U2 yields U1, which is dropped;
        /// U3 yields U4; U4 yields nothing new, so the result is U1 to U4. An empty selection still
        /// runs one round and returns an empty list.
        /// </summary>
        private IList<ISplSwUnit> GatherOfflineOnlineDifferentUnits(IUnitLoadContext unitLoadCtx, IModelDiff diff)
        {
            IList<ISplSwUnit> unitsToStartFrom = unitLoadCtx.SelectedUnits;

            IList<ISplSwUnit> resultUnits = new List<ISplSwUnit>();
            IList<ISplSwUnit>               units        = unitsToStartFrom;
            do
            {
                resultUnits.AddRange(units);
                var partialResult = GetDirectRelatedOfflineOnlineDifferentUnits(unitLoadCtx, diff, units);
                units = partialResult.Except(resultUnits).ToList();
            } while (units.Count > 0);

            // Distinct removes repeats that were already present in the selected units.
            IList<ISplSwUnit> result = resultUnits.Distinct().ToList();
            return result;
        }

        /// <summary>
        /// Unions the direct relations of every start unit; the HashSet keeps each unit once.
        /// </summary>
        private IEnumerable<ISplSwUnit> GetDirectRelatedOfflineOnlineDifferentUnits(IUnitLoadContext unitLoadCtx, IModelDiff diff, IList<ISplSwUnit> unitsToStartFrom)
        {
            HashSet<ISplSwUnit> resultUnits = new HashSet<ISplSwUnit>();
            foreach (ISplSwUnit unit in unitsToStartFrom)
            {
                resultUnits.AddRange(GetDirectRelatedOfflineOnlineDifferentUnits(unitLoadCtx, diff, unit));
            }

            return resultUnits;
        }

        /// <summary>
        /// Collects the units directly tied to one unit in up to three parts. The online part runs
        /// for a default unit, or for a unit whose interface fingerprint differs online. The
        /// offline part always follows and checks the unit's references. Names that the offline
        /// unit manager cannot find never add anything.
        /// </summary>
        private IEnumerable<ISplSwUnit> GetDirectRelatedOfflineOnlineDifferentUnits(IUnitLoadContext unitLoadCtx, IModelDiff diff, ISplSwUnit unit)
        {
            HashSet<ISplSwUnit> resultUnits   = new HashSet<ISplSwUnit>();
            ISplSwUnitManager   swUnitManager = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(m_OfflineTarget);
            if (unit.IsDefaultUnit)
            {
                // check if default unit has some changes, if some blocks was changed, added or deleted, then default unit should be downloaded
                IEnumerable<int> differentCodeBlocks = diff.DifferentBlocks.Union(diff.OnlyOfflineBlocks).Where(d => d.Type == BlockClass.Fc).Select(d => d.Id.GetHashCode());
                IEnumerable<int> deletedCodeBlocks   = unitLoadCtx.FilteredOutBlocks.Where(x => x.Item1 == BlockClass.Fc).Select(x => x.Item2.GetHashCode());
                var              differentCodes      = differentCodeBlocks.Union(deletedCodeBlocks);

                unitLoadCtx.UnitPlcEntityAccess.ReadOnlineUnitEntity(unit.Name, out List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> _, out List<(string, IEnumerable<int>)> onlineCodeBlocks);
                foreach ((string unitName, IEnumerable<int> onlineCodes) in onlineCodeBlocks)
                {
                    // A unit listed online without block IDs is added whenever it exists offline.
                    if (onlineCodes is null)
                    {
                        ISplSwUnit onlineUnit = swUnitManager.FindUnit(unitName);
                        if (onlineUnit != null)
                        {
                            resultUnits.Add(swUnitManager.FindUnit(unitName));
                        }
                    }
                    else
                    {
                        foreach (int onlineBlockId in onlineCodes)
                        {
                            if (differentCodes.Contains(onlineBlockId))
                            {
                                ISplSwUnit unitToDownload = swUnitManager.FindUnit(unitName);
                                if (unitToDownload != null)
                                {
                                    resultUnits.Add(unitToDownload);
                                }
                            }
                        }
                    }
                }
            }
            else if (unitLoadCtx.UnitPlcEntityAccess.IsInterfaceFingerprintOfflineOnlineEqual(unit.Name, unitLoadCtx.OfflinePlcEntity, unitLoadCtx.OnlinePlcEntity) != UnitInterfaceCompareResult.Equal)
            {
                unitLoadCtx.UnitPlcEntityAccess.ReadOnlineUnitEntity(unit.Name, out List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> _, out List<(string, IEnumerable<int>)> onlineCodeBlocks);

                // unit itself download, if some blocks was changed, added or deleted, then the unit should be downloaded
                IDictionary<int, UnitInterfaceCompareResult> fragments = unitLoadCtx.UnitPlcEntityAccess.GetUnitInterfaceFingerprintFragments(unit.Name, unitLoadCtx.OfflinePlcEntity, unitLoadCtx.OnlinePlcEntity);
                // A unit listed online without fingerprints is added outright. Otherwise it is
                // added at the first fragment that is missing from the comparison or not Equal.
                foreach ((string unitName, IEnumerable<int> onlineFingerprints) in onlineCodeBlocks)
                {
                    if (onlineFingerprints is null)
                    {
                        ISplSwUnit unitToDownload = swUnitManager.FindUnit(unitName);
                        if (unitToDownload != null)
                        {
                            resultUnits.Add(unitToDownload);
                        }

                        continue;
                    }

                    foreach (int fragment in onlineFingerprints)
                    {
                        if (fragments.TryGetValue(fragment, out UnitInterfaceCompareResult result))
                        {
                            if (result == UnitInterfaceCompareResult.Equal) // will be checked in precondion check of online download
                            {
                                continue;
                            }
                        }

                        ISplSwUnit unitToDownload = swUnitManager.FindUnit(unitName);
                        if (unitToDownload == null)
                        {
                            // Stops scanning this unit's fragments, because it cannot be added
                            // anyway.
                            break;
                        }

                        resultUnits.Add(unitToDownload);
                        break;
                    }
                }
            }

            // Offline references of the unit, grouped by referenced unit name and reference kind,
            // each with the list of referenced items.
            unitLoadCtx.UnitPlcEntityAccess.ReadOfflineUnitEntity(unit.Name, out List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> callTypes, out List<(string, IEnumerable<int>)> _);
            foreach ((string unitName, SwUnitReferenceTargetType callType, IEnumerable<int> currentItems) in callTypes)
            {
                if (currentItems is null)
                {
                    // As in the online branches above, a name that is unknown offline adds
                    // nothing to the result.
                    ISplSwUnit referencedUnit = swUnitManager.FindUnit(unitName);
                    if (referencedUnit != null)
                    {
                        resultUnits.Add(referencedUnit);
                    }

                    continue;
                }

                switch (callType)
                {
                    case SwUnitReferenceTargetType.Fb:
                        // An FB reference matters only if the referenced unit's interface differs.
                        // A referenced fragment that is missing from the comparison counts as
                        // changed.
                        if (unitLoadCtx.UnitPlcEntityAccess.IsInterfaceFingerprintOfflineOnlineEqual(unitName, unitLoadCtx.OfflinePlcEntity, unitLoadCtx.OnlinePlcEntity) == UnitInterfaceCompareResult.Equal)
                        {
                            continue;
                        }

                        IDictionary<int, UnitInterfaceCompareResult> fragments = unitLoadCtx.UnitPlcEntityAccess.GetUnitInterfaceFingerprintFragments(unitName, unitLoadCtx.OfflinePlcEntity, unitLoadCtx.OnlinePlcEntity);
                        foreach (int fragment in currentItems)
                        {
                            if (!fragments.TryGetValue(fragment, out UnitInterfaceCompareResult result) || result != UnitInterfaceCompareResult.Equal) // interface is changed
                            {
                                ISplSwUnit referencedUnit = swUnitManager.FindUnit(unitName);
                                if (referencedUnit != null)
                                {
                                    resultUnits.Add(referencedUnit);
                                }

                                break;
                            }
                        }

                        break;
                    default:
                        foreach (int referencedElement in currentItems)
                        {
                            // Matching compares hash codes of block IDs with the stored ints
                            // across every block class, unlike the FC-only filter used for the
                            // default unit.
                            bool hasBlockChanged = diff.DifferentBlocks.Any(d => d.Id.GetHashCode() == referencedElement) || diff.OnlyOfflineBlocks.Any(d => d.Id.GetHashCode() == referencedElement) ||
                                                   unitLoadCtx.FilteredOutBlocks.Any(x => x.Item2.GetHashCode() == referencedElement);
                            if (!hasBlockChanged)
                            {
                                continue;
                            }

                            ISplSwUnit referencedUnit = swUnitManager.FindUnit(unitName);
                            if (referencedUnit != null)
                            {
                                resultUnits.Add(referencedUnit);
                            }
                            break; // no more search needed for this unit
                        }

                        break;
                }
            }

            return resultUnits;
        }

        /// <summary>
        /// Precondition rules take no arguments and return false to stop the chain.
        /// </summary>
        private delegate bool PreconditionRuleDelegate();

        /// <summary>
        /// Postcondition rules receive the offline and online model diff.
        /// </summary>
        private delegate bool PostconditionRuleDelegate(IModelDiff diff);

    }
}
