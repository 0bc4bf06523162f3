/*
 * Compares, for one compile unit, the cross-reference locations derived from its source with the
 * locations each ident records for that unit. It logs every mismatch, and when
 * Configuration.Repair is set it adds or deletes locations on the idents so the two sides agree. A
 * subclass fills a dictionary keyed by ident RefId through AddXRefLocationsOfSourceNet, and
 * StoreXRefLocations helps it do so by also recording locations for related idents.
 * DoCheckAndRepair sorts both sides by UId, walks them as a merge of two sorted lists, and then
 * reports source entries whose ident was never checked. Messages are gathered by a MessageCreator
 * and attached as a delegate to the returned XRefCheckResult.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base
{
    /// <summary>
    /// Subclasses supply LanguageName and the source-side locations. The comparison, the repair and
    /// the reporting are shared here.
    /// </summary>
    internal abstract class XRefCheckBase
    {

        protected IIdentManager IdentManager { get; }

        protected ICompileUnit CompileUnit { get; }

        /// <summary>
        /// Cached from CompileUnit.RefID at construction. It filters ident locations by NetId and
        /// is the NetId of every location built from source.
        /// </summary>
        protected int CompileUnitRefId { get; }

        protected abstract string LanguageName { get; }

        protected BaseXRefCheckConfiguration Configuration { get; }

        /// <summary>
        /// All three arguments are required. A null throws ArgumentNullException, with config
        /// checked first.
        /// </summary>
        protected XRefCheckBase(ICompileUnit compileUnit, IIdentManager identManager, BaseXRefCheckConfiguration config)
        {
            Configuration = config ?? throw new ArgumentNullException(nameof(config));

            CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            CompileUnitRefId = CompileUnit.RefID;
            IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
        }

        /// <summary>
        /// Delegates straight to DoCheckAndRepair, so with Repair set a run changes the idents
        /// themselves.
        /// </summary>
        public IXRefCheckResult Run()
        {
            return DoCheckAndRepair();
        }

        /// <summary>
        /// Copies the Exception, InfoBox and Question bits one by one, and any other bit in the
        /// input is dropped. For example, Exception|Question maps to Exception|Question, and None
        /// maps to None.
        /// </summary>
        public static XRefCheckNotifyTypeEnum GetNotifyTypeFlag(NotifyTypeFlag notifyTypeFlag)
        {
            XRefCheckNotifyTypeEnum retVal = XRefCheckNotifyTypeEnum.None;
            if (notifyTypeFlag != NotifyTypeFlag.None)
            {
                if ((notifyTypeFlag & NotifyTypeFlag.Exception) != 0)
                {
                    retVal |= XRefCheckNotifyTypeEnum.Exception;
                }

                if ((notifyTypeFlag & NotifyTypeFlag.InfoBox) != 0)
                {
                    retVal |= XRefCheckNotifyTypeEnum.InfoBox;
                }

                if ((notifyTypeFlag & NotifyTypeFlag.Question) != 0)
                {
                    retVal |= XRefCheckNotifyTypeEnum.Question;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Each list added here must be a List&lt;CrossRefLocation&gt;, because DoCheckAndRepair
        /// casts it to List in order to sort it.
        /// </summary>
        protected abstract void AddXRefLocationsOfSourceNet(IDictionary<int, IList<CrossRefLocation>> knownXRefLocations);

        protected virtual XRefCheckResult DoCheckAndRepair()
        {
            XRefCheckResult retVal = new XRefCheckResult();
            IDictionary<int, IList<CrossRefLocation>> xrefLocationsOfSourceBlock = new Dictionary<int, IList<CrossRefLocation>>();
            AddXRefLocationsOfSourceNet(xrefLocationsOfSourceBlock);

            // Both sides are sorted with the same UId comparison so that the loop below can walk
            // them in step as a merge.
            foreach (IList<CrossRefLocation> xReflocations in xrefLocationsOfSourceBlock.Values)
            {
                ((List<CrossRefLocation>)xReflocations).Sort(ComparisonForIIdentXRefLocations);
            }

            // The compile unit info is handed over as a delegate, so its text is computed only
            // when invoked.
            MessageCreator messageCreator = new MessageCreator(CompileUnit, Configuration, () => this.GetCompileUnitInfo(), LanguageName);

            // Holds the RefIds of idents that had locations on either side. The second pass uses
            // it to find source entries that matched no network ident.
            List<int> checkedIdents = new List<int>(xrefLocationsOfSourceBlock.Count);

            // Counts locations added or deleted in the merge. Any nonzero value forces the second
            // pass.
            int repairCount = 0;
            foreach (IIdent identInBlock in GetListOfIdentsOfNetwork())
            {
                // Sorted again here because, for block idents, the helper returns its locations in
                // dictionary order.
                List<CrossRefLocation> xrefLocationsOfCurrentNW = GetXRefLocationsOfCurrentCompileUnit(identInBlock);
                xrefLocationsOfCurrentNW.Sort(ComparisonForIIdentXRefLocations);

                // Stays null when the source has no entry for this ident. The null-conditional
                // counts below treat that as an empty list.
                xrefLocationsOfSourceBlock.TryGetValue(identInBlock.RefId, out var xrefLocationsOnSourceForCurrentIdent);

                // An ident with no locations on either side is skipped and is not recorded as
                // checked.
                if (xrefLocationsOfCurrentNW?.Count > 0 || xrefLocationsOnSourceForCurrentIdent?.Count > 0)
                {
                    checkedIdents.Add(identInBlock.RefId);

                    // Each pass advances at least one index, so the loop ends once both lists are
                    // used up. For example, source UIds [1,3] against ident UIds [2,3] go like
                    // this: 1<2 is missing on the ident, 3>2 is only on the ident, 3==3 matches,
                    // then the loop breaks. That gives 2 errors.
                    for (int indexOnSource = 0, indexOnNw = 0; ; /* "indexOnSource" and "indexOnNw" is incremented within the loop if needed! */)
                    {
                        // Wrapping in a nullable lets an exhausted list read as having no value.
                        CrossRefLocation? sourceLoc =
                            xrefLocationsOnSourceForCurrentIdent?.Count > indexOnSource ?
                            xrefLocationsOnSourceForCurrentIdent[indexOnSource] :
                            (CrossRefLocation?)null;

                        CrossRefLocation? identInstLoc =
                            xrefLocationsOfCurrentNW?.Count > indexOnNw ?
                            xrefLocationsOfCurrentNW[indexOnNw] :
                            (CrossRefLocation?)null;

                        if (!sourceLoc.HasValue && !identInstLoc.HasValue)
                        {
                            break;
                        }

                        // The source is used up, so every remaining ident location has no source
                        // counterpart.
                        if (!sourceLoc.HasValue)
                        {
                            retVal.IncrementErrorCount();
                            messageCreator.LogErrorForXRefOnlyInIdent(identInBlock, identInstLoc.Value, Configuration.Repair);
                            if (Configuration.Repair)
                            {
                                // Deleting here does not shift indexOnNw, because the loop walks a
                                // list built by ToList and not the ident's own collection.
                                identInBlock.DeleteLocation(identInstLoc.Value.NetId, identInstLoc.Value.UId);
                                ++repairCount;
                            }

                            ++indexOnNw;
                        }
                        else if (!identInstLoc.HasValue)
                        {
                            // The ident list is used up, so every remaining source location is
                            // missing on the ident.
                            retVal.IncrementErrorCount();
                            messageCreator.LogErrorForXRefOnlyInSource(identInBlock, sourceLoc.Value, Configuration.Repair);
                            if (Configuration.Repair)
                            {
                                identInBlock.AddLocation(sourceLoc.Value);
                                ++repairCount;
                            }

                            ++indexOnSource;
                        }
                        else
                        {
                            // Only UId is compared. Two locations with the same UId but other
                            // differing fields count as a match.
                            int comparisonValue = ComparisonForIIdentXRefLocations(sourceLoc.Value, identInstLoc.Value);
                            // Since both lists ascend, an ident UId smaller than the current
                            // source UId cannot appear at any later source position.
                            if (comparisonValue > 0)
                            {
                                retVal.IncrementErrorCount();
                                messageCreator.LogErrorForXRefOnlyInIdent(identInBlock, identInstLoc.Value, Configuration.Repair);
                                if (Configuration.Repair)
                                {
                                    identInBlock.DeleteLocation(identInstLoc.Value.NetId, identInstLoc.Value.UId);
                                    ++repairCount;
                                }

                                ++indexOnNw;
                            }
                            else if (comparisonValue < 0)
                            {
                                // A source UId smaller than the ident's current UId means that
                                // source location is absent on the ident.
                                retVal.IncrementErrorCount();
                                messageCreator.LogErrorForXRefOnlyInSource(identInBlock, sourceLoc.Value, Configuration.Repair);
                                if (Configuration.Repair)
                                {
                                    identInBlock.AddLocation(sourceLoc.Value);
                                    ++repairCount;
                                }

                                ++indexOnSource;
                            }
                            else
                            {
                                // Equal UIds consume one entry from each side.
                                ++indexOnSource;
                                ++indexOnNw;
                            }
                        }
                    }
                }
            }

            // The second pass runs only if some source key went unchecked or any repair happened.
            // Once it runs, it revisits every source entry, not just the unchecked ones.
            if (System.Linq.Enumerable.Any(xrefLocationsOfSourceBlock.Keys, key => !checkedIdents.Contains(key)) || repairCount > 0)
            {
                foreach (var xrefLocationPerIdentOnSource in xrefLocationsOfSourceBlock)
                {
                    bool logMessages = false;
                    // A source reference to RefId 0 is always reported.
                    if (xrefLocationPerIdentOnSource.Key == 0)
                    {
                        messageCreator.LogErrorSourceReferencesIdentWithRefIdZero();
                        logMessages = true;
                    }
                    else if (xrefLocationPerIdentOnSource.Key < 0)
                    {
                        // A negative key is reported only when IdentManager cannot resolve it. A
                        // resolvable negative key passes even if it was never checked.
                        if (IdentManager.Get(xrefLocationPerIdentOnSource.Key) == null)
                        {
                            messageCreator.LogErrorTemporaryIdentDoesNotExist(xrefLocationPerIdentOnSource.Key);
                            logMessages = true;
                        }
                    }
                    else
                    {
                        // A positive key is reported when its ident was not among the network
                        // idents checked in the merge.
                        if (!checkedIdents.Contains(xrefLocationPerIdentOnSource.Key))
                        {
                            messageCreator.LogErrorPersistentIdentDoesNotExist(xrefLocationPerIdentOnSource.Key);
                            logMessages = true;
                        }
                    }

                    if (logMessages)
                    {
                        // The fix kind is Automatic when repairing and the ident resolves, Manual
                        // when repairing but it does not resolve, and None otherwise.
                        if (xrefLocationPerIdentOnSource.Value?.Count > 0)
                        {
                            IIdent identInSource = IdentManager.Get(xrefLocationPerIdentOnSource.Key);
                            messageCreator.LogErrorForMissingLocations(xrefLocationPerIdentOnSource.Value,
                                Configuration.Repair ? (identInSource != null ? FixKindForMessage.Automatic : FixKindForMessage.Manual) : FixKindForMessage.None);

                            foreach (CrossRefLocation missingLocation in xrefLocationPerIdentOnSource.Value)
                            {
                                // Every location of a reported entry adds one error, whether or
                                // not it gets repaired.
                                retVal.IncrementErrorCount();

                                // Only an ident that resolves can be repaired here, so an
                                // unresolved one stays for manual fixing.
                                if (Configuration.Repair && identInSource != null)
                                {
                                    identInSource.AddLocation(missingLocation, true);
                                }
                            }
                        }
                    }
                }
            }

            // The text is built when the result's messages are read, from whatever messageCreator
            // holds at that time. The header line is always present.
            retVal.LogMessageForStep(() =>
            {
                string messagesOfMessageCreator = messageCreator.GetErrorMessage();
                return "XRefLocation exists check result:\r\n" + (string.IsNullOrWhiteSpace(messagesOfMessageCreator) ? "  No inconsistency found." : messagesOfMessageCreator);
            });

            return retVal;
        }

        /// <summary>
        /// Without repair, this returns the network's idents in the order the manager yields them.
        /// With repair, it keeps the idents from GetIdentsByType whose RefId belongs to the
        /// network, and returns them in reverse order.
        /// </summary>
        private IList<IIdent> GetListOfIdentsOfNetwork()
        {
            List<IIdent> retVal = new List<IIdent>();
            if (!Configuration.Repair)
            {
                foreach (IIdent identInNetwork in ((IIdentManagerExternal)IdentManager).GetIdentsOfNetwork(CompileUnitRefId))
                {
                    retVal.Add(identInNetwork);
                }
            }
            else
            {
                // The network RefIds are collected first so that the full ident list can be
                // filtered against them.
                List<int> identsIdsOfNetwork = new List<int>();
                foreach (IIdent identInNetwork in ((IIdentManagerExternal)IdentManager).GetIdentsOfNetwork(CompileUnitRefId))
                {
                    identsIdsOfNetwork.Add(identInNetwork.RefId);
                }

                IList<IIdent> allIdents = new List<IIdent>();
                foreach (IIdent identInNetwork in ((IIdentManagerExternal)IdentManager)
                    .GetIdentsByType(typeof(IIdent), true, IdentSearchMode.OnlyThisIdentType))
                {
                    allIdents.Add(identInNetwork);
                }

                IList<IIdent> identsToCheck = new List<IIdent>();
                foreach (IIdent ident in allIdents)
                {
                    if (identsIdsOfNetwork.Contains(ident.RefId))
                    {
                        identsToCheck.Add(ident);
                    }
                }

                retVal = new List<IIdent>();
                // Walks backwards, so retVal holds identsToCheck in reverse order.
                for (int index = identsToCheck.Count - 1; index >= 0; index--)
                {
                    retVal.Add(identsToCheck[index]);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds a multi-line description of the unit. The net number is its 1-based position in
        /// the parent's CompileUnits, so the third unit gives "Net number: 3", and the number is
        /// left empty when the unit is not found. The NetName and Block lines are omitted when
        /// their values are empty.
        /// </summary>
        protected string GetCompileUnitInfo()
        {
            string netName = GetNetworkName();
            string blockName = CompileUnit.Parent.Name;

            int currentLineIndex = CompileUnit?.Parent?.CompileUnits?.IndexOf(CompileUnit) ?? -1;

            return string.Empty +
                "Net number: " + (currentLineIndex >= 0 ? (currentLineIndex + 1).ToString() : string.Empty) +
                Environment.NewLine +
                "NetRefId: " + CompileUnitRefId +
                (string.IsNullOrEmpty(netName) ? string.Empty : Environment.NewLine + "NetName: " + netName) +
                (string.IsNullOrEmpty(blockName) ? string.Empty : Environment.NewLine + "Block: " + blockName);
        }

        /// <summary>
        /// Virtual so that a subclass can supply a different name. The default is the compile
        /// unit's Title.
        /// </summary>
        protected virtual string GetNetworkName()
        {
            return CompileUnit.Title;
        }

        /// <summary>
        /// Orders ascending by UId alone, and equal UIds return 0. Comparing with &lt; and &gt;
        /// rather than subtracting cannot overflow for extreme UIds.
        /// </summary>
        private int ComparisonForIIdentXRefLocations(CrossRefLocation x, CrossRefLocation y)
        {
            if (x.UId < y.UId)
            {
                return -1;
            }
            else if (x.UId > y.UId)
            {
                return 1;
            }

            return 0;
        }

        protected List<CrossRefLocation> GetXRefLocationsOfCurrentCompileUnit(IIdent ident)
        {
            return GetXRefLocationsOfCurrentCompileUnit(ident, CompileUnitRefId);
        }

        protected List<CrossRefLocation> GetXRefLocationsOfCurrentCompileUnit(IIdent ident, int compileUnitRefId)
        {
            // Keeps only the locations whose NetId equals the given unit's RefId, and returns them
            // as a new list.
            List<CrossRefLocation> retVal = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(ident.Locations, (CrossRefLocation a) => a.NetId == compileUnitRefId));
            if (retVal.Count > 1)
            {
                // For IDepDBBlock or IDataTypeBlock idents, duplicate UIds collapse to their first
                // location. For example, UIds 5,5,7 become 5,7, in dictionary order, which is why
                // callers sort the result afterwards.
                if (ident is IDepDBBlock || ident is IDataTypeBlock)
                {
                    IDictionary<int, CrossRefLocation> knownLocations = new Dictionary<int, CrossRefLocation>();
                    foreach (CrossRefLocation loc in retVal)
                    {
                        if (!knownLocations.ContainsKey(loc.UId))
                        {
                            knownLocations.Add(loc.UId, loc);
                        }
                    }

                    return System.Linq.Enumerable.ToList<CrossRefLocation>(knownLocations.Values);
                }
            }

            return retVal;
        }

        /// <summary>
        /// A null ident adds nothing. Within one call, locations are deduplicated per ident by UId
        /// and then appended to the shared lists. Repeated calls with the same uId therefore append
        /// the same UId again.
        /// </summary>
        protected void StoreXRefLocations(IDictionary<int, IList<CrossRefLocation>> knownXRefLocations, IIdent ident, int uId)
        {
            if (ident == null)
            {
                return;
            }

            IDictionary<int, IDictionary<int, CrossRefLocation>> newIdentLocations
                = new Dictionary<int, IDictionary<int, CrossRefLocation>>();

            // The locations are collected into a fresh map first, so deduplication by UId happens
            // before anything is merged into knownXRefLocations.
            StoreXRefLocationsInternal(newIdentLocations, ident, uId);

            foreach (KeyValuePair<int, IDictionary<int, CrossRefLocation>> identKV in newIdentLocations)
            {
                if (!knownXRefLocations.TryGetValue(identKV.Key, out var xRefLocationsForIdent))
                {
                    xRefLocationsForIdent = new List<CrossRefLocation>();
                    knownXRefLocations.Add(identKV.Key, xRefLocationsForIdent);
                }

                foreach (CrossRefLocation currentLoc in identKV.Value.Values)
                {
                    xRefLocationsForIdent.Add(currentLoc);
                }
            }
        }
        /// <summary>
        /// Records a location at this compile unit with the given uId for the ident, then recurses
        /// into each related ident that resolves, so each related ident also gets a location with
        /// the same uId.
        /// </summary>
        private void StoreXRefLocationsInternal(IDictionary<int, IDictionary<int, CrossRefLocation>> knownXRefLocations, IIdent ident, int uId)
        {
            // Of this location's fields, only NetId and UId take part in the later comparison.
            StoreXRefLocation(knownXRefLocations, ident.RefId, new CrossRefLocation(CrossRefAccessKind.Read, 0, null, CompileUnitRefId, 0, uId, false));

            if (ident is ISimaticStorage identWelratorStorage)
            {
                // Index idents are followed only when the storage has an index. Their RefIds come
                // from each base access object's RefIdIndices, and null or empty arrays are
                // skipped.
                if (identWelratorStorage.HasIndex != HasIndex.None)
                {
                    var indexIdentsOfBaseAccessObject = new List<int>();

                    if (identWelratorStorage is IGlobalAccess identGlobalAccess)
                    {
                        indexIdentsOfBaseAccessObject.Add(identGlobalAccess.DBRefID);
                    }

                    foreach (IBaseAccessObject baseAccessObject in identWelratorStorage.BaseAccessObjects)
                    {
                        if (baseAccessObject.RefIdIndices != null && baseAccessObject.RefIdIndices.Length > 0)
                        {
                            foreach (int identRefID in baseAccessObject.RefIdIndices)
                            {
                                // A RefId that IdentManager cannot resolve is skipped silently.
                                IIdent indexIdent = IdentManager.Get(identRefID);

                                if (indexIdent != null)
                                {
                                    StoreXRefLocationsInternal(knownXRefLocations, indexIdent, uId);
                                }
                            }
                        }
                    }
                }
            }

            // The referenced data block ident also receives the location.
            if (ident is IGlobalAccess identGlAccess)
            {
                IIdent dbIdent = IdentManager.Get(identGlAccess.DBRefID);

                if (dbIdent != null)
                {
                    StoreXRefLocationsInternal(knownXRefLocations, dbIdent, uId);
                }
            }

            // The storage ident behind an address also receives the location.
            if (ident is IAddress identAddress)
            {
                IIdent welratorStorage = IdentManager.Get(identAddress.WelratorStorageRefID);

                if (welratorStorage != null)
                {
                    StoreXRefLocationsInternal(knownXRefLocations, welratorStorage, uId);
                }
            }

            // The instance ident of an alarm also receives the location.
            if (ident is IAlarm alarmIdent)
            {
                IIdent instanceIdent = IdentManager.Get(alarmIdent.InstanceRefID);

                if (instanceIdent != null)
                {
                    StoreXRefLocationsInternal(knownXRefLocations, instanceIdent, uId);
                }
            }

            // The interface access ident comes from the ident itself rather than from
            // IdentManager.
            if (ident is IIndirectDBAccess indirectDBAccessIdent)
            {
                IIdent interfaceAccessIdent = indirectDBAccessIdent.GetInterfaceAccessIdent();

                if (interfaceAccessIdent != null)
                {
                    StoreXRefLocationsInternal(knownXRefLocations, interfaceAccessIdent, uId);
                }
            }

            // The data type block comes from the ident itself, and that block receives the
            // location.
            if (ident is IStructuredTagAccess structuredTagAccessIdent)
            {
                IDataTypeBlock dataTypeBlock = structuredTagAccessIdent.GetDataTypeBlock();

                if (dataTypeBlock != null)
                {
                    int dataTypeBlockRefId = structuredTagAccessIdent.TypeIdentRefID;

                    StoreXRefLocationsInternal(knownXRefLocations, dataTypeBlock, uId);
                }
            }

            // The ident named by a reference operand also receives the location.
            if (ident is IReferenceOperand referenceOperand)
            {
                IIdent referencedIdent = IdentManager.Get(referenceOperand.ReferenceOperandRefId);

                if (referencedIdent != null)
                {
                    StoreXRefLocationsInternal(knownXRefLocations, referencedIdent, uId);
                }
            }

            if (ident is INamedValueIdent namedValueIdent)
            {
                // This one resolves through the ident's own IdentManager, not the manager held by
                // this class.
                IIdent namedTypeIdent = namedValueIdent.IdentManager.Get(namedValueIdent.NamedValueTypeRefId);

                if (namedTypeIdent != null)
                {
                    StoreXRefLocationsInternal(knownXRefLocations, namedTypeIdent, uId);
                }
            }
        }

        /// <summary>
        /// The first location stored for a UId wins, and later locations with the same UId for that
        /// ident are ignored.
        /// </summary>
        private void StoreXRefLocation(IDictionary<int, IDictionary<int, CrossRefLocation>> knownXRefLocations, int identRefId, CrossRefLocation xRefLocation)
        {
            if (!knownXRefLocations.TryGetValue(identRefId, out var locationsForIdent))
            {
                locationsForIdent = new Dictionary<int, CrossRefLocation>();
                knownXRefLocations.Add(identRefId, locationsForIdent);
            }

            if (!((IDictionary<int, CrossRefLocation>)locationsForIdent).ContainsKey(xRefLocation.UId))
            {
                locationsForIdent.Add(xRefLocation.UId, xRefLocation);
            }
        }

        /// <summary>
        /// Converts the check's notify type into NotifyTypeFlag bits and forwards the message to
        /// NotifyTypeMessage.
        /// </summary>
        internal static void ShowMessageToUser(bool notify, XRefCheckNotifyTypeEnum notifyType, string message)
        {
            NotifyTypeMessage.showMessageToUser(true, GetNotifyTypeFlag(notifyType), message);
        }

        /// <summary>
        /// The inverse of the public mapping above. Only the Exception, InfoBox and Question bits
        /// carry over.
        /// </summary>
        private static NotifyTypeFlag GetNotifyTypeFlag(XRefCheckNotifyTypeEnum notifyType)
        {
            NotifyTypeFlag retVal = NotifyTypeFlag.None;
            if (notifyType != XRefCheckNotifyTypeEnum.None)
            {
                if ((notifyType & XRefCheckNotifyTypeEnum.Exception) != 0)
                {
                    retVal |= NotifyTypeFlag.Exception;
                }

                if ((notifyType & XRefCheckNotifyTypeEnum.InfoBox) != 0)
                {
                    retVal |= NotifyTypeFlag.InfoBox;
                }

                if ((notifyType & XRefCheckNotifyTypeEnum.Question) != 0)
                {
                    retVal |= NotifyTypeFlag.Question;
                }
            }

            return retVal;
        }
    }
}
