using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    // Please note: This class contains a TIA only implementation 
    // It should be replaced by a Rule variant that is executed outside TIA
    // (or a generic implementation that is provided by target plugin in TIA)
    // A direct call of this implementation within a Rule that is executed 
    // outside TIA should be finally removed 
    internal class UnitPostconditionRuleImplementation: Rule
    {
        internal class FeedbackMessage
        {
            // All possible feedback messages are defined here
            // Please note: Technically these messages are always delivered to the user, because check and load are implemented as single step.
            public const String EventInUse = "BL_UNIT_EVENT_IN_USE";
            public const String PlcRelationsChanged = "BL_UNIT_PLC_RELATIONS_CHANGED";
            public const String PlcRelationsReferencingUnitOnlineOnly = "BL_UNIT_REFERENCING_ONLINE_ONLY";
            public const String UnitDownloadNotPossible = "BL_UNIT_DOWNLOAD_NOT_POSSIBLE";
        }

        readonly IUnitLoadContext m_UnitLoadContext;
        readonly IPlusCheckBeforeUnitDownload m_UnitCheckBeforeDownload;

        private IUnitLoadContext UnitLoadContext
        {
            get
            {
                return m_UnitLoadContext;
            }
        }

        internal UnitPostconditionRuleImplementation(IOfflineModel offlineModel,
                                                     IOnlineModel onlineModel,
                                                     IPlusLoadContext loadContext,
                                                     IPlusCheckBeforeUnitDownload unitCheckBeforeDownload)
            : base(offlineModel, onlineModel, loadContext)
        {
            m_UnitLoadContext = loadContext.LoadContextData.UnitLoadContext;
            m_UnitCheckBeforeDownload = unitCheckBeforeDownload;
        }

        /// <summary>
        /// Returns false and reports EventInUse at the first event whose bound units are not all
        /// selected. Later events are not examined, so at most one such message is added per call.
        /// It returns true when there is no online content or no event fails.
        /// </summary>
        internal bool PostConditionCheckEvent( IModelDiff diff)
        {
            // After the units in the download selection are initialized the new download selection must be verified.
            // If units are part of the (new) download selection which are not (deep) referenced by an event 
            // which should be downloaded, the download request will be rejected.
            // Restriction:
            // At the moment only used events (AND-events) are verified. The user has to verify the other events manually.

            // First, check if there is online content, otherwise we are done and may execute the download
            if (this.UnitLoadContext.OnlinePlcContentInfo == null)
                return true;

            // Both events that differ and events that exist only online are checked. An event that
            // is about to be removed online can still bind units.
            List<IObjectDescription> eventObjectDescriptions = new List<IObjectDescription>();
            eventObjectDescriptions.AddRange(diff.DifferentEvents);
            eventObjectDescriptions.AddRange(diff.OnlyOnlineEvents);

            foreach (IObjectDescription eventDescription in eventObjectDescriptions)
            {
                // The bound units are the union of the online and offline bindings, so a unit
                // added or removed on either side still counts.
                HashSet<String> unitsBoundToEvent = new HashSet<string>(GetEventUnitNames(eventDescription.Id, this.UnitLoadContext.OnlinePlcContentInfo));
                unitsBoundToEvent.UnionWith(GetEventUnitNames(eventDescription.Id, this.UnitLoadContext.OfflinePlcContentInfo));
                
                foreach (String unitName in unitsBoundToEvent)
                {
                    if (!this.UnitLoadContext.UnitNamesToDownload.Contains(unitName))
                    {
                        // create a sorted list with uniqe unit names
                        List<String> unitNamesToDownloadUnified = new List<String>(this.UnitLoadContext.UnitNamesToDownload);
                        foreach (string u in unitsBoundToEvent)
                        {
                            if (!unitNamesToDownloadUnified.Contains(u))
                            {
                                unitNamesToDownloadUnified.Add(u);
                            }
                        }
                        unitNamesToDownloadUnified.Sort();

                        String unitNames;
                        // The empty name, which is the target PLC, replaces the whole list with
                        // the single target PLC text.
                        if (unitNamesToDownloadUnified.Contains(String.Empty))
                        {
                            // If one of the units is target PLC, display the target PLC text.
                            unitNames = (new MultiLanguageString("DownloadTargetPlc",
                                                                 "Siemens.Welrator.Lang.BlockLogic",
                                                                 "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic")).ToString();
                        }
                        else
                        {
                            // Otherwise, display a list of the unit names.
                            StringBuilder sb = new StringBuilder((new MultiLanguageString(
                                "DownloadTargetUnits",
                                "Siemens.Welrator.Lang.BlockLogic",
                                "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic")).ToString());
                            foreach (String un in unitNamesToDownloadUnified)
                            {
                                sb.Append(Environment.NewLine);
                                sb.Append(un);
                            }
                            unitNames = sb.ToString();
                        }
                        AddErrorMsg(FeedbackMessage.EventInUse, new String []{eventDescription.Name, unitNames});
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Rejects the load when units that stay unselected on the controller share IEC blocks with
        /// what is being loaded. Returns true when there is no online content.
        /// </summary>
        internal bool PostConditionCheckPlcRelations(IModelDiff diff)
        {
            // Verify that which units are currently (in the online plc) referencing a unit which should be downloaded.
            // Please note, this should only happen when a unit is downloaded standalone.
            // When a dependency download is carried out, this dependency should have been already observed and resolved by the customer.
            // Restriction:
            // Specialized-POU connections are not considered at the moment!

            // First, check if there is online content, otherwise we are done and may execute the download
            if ( this.UnitLoadContext.OnlinePlcContentInfo == null )
                return true;

            // We collect the ids of all pous, which should be downloaded together with their online ids.
            var idsToDownload = diff.OnlyOfflineBlocks.Concat(diff.DifferentBlocks).Concat(diff.OnlyOnlineBlocks).Where
                    (
                        // For backward compatibility, we have to filter all pou class that are no "real" pous here.
                            delegate(IBlockDescription d)
                            {
                                return d.Type == Types.DOLExternal.TypeSystem.BlockClass.Iec;
                            }
                    ).Select((IBlockDescription x) => x.Id.GetHashCode());


            // Also filter out the filtered out iecs (otherwise, we may not detect a changed network binding.
            var filteredIdsToDownload = this.m_UnitLoadContext.FilteredOutBlocks
               .Where(
                       delegate((Types.DOLExternal.TypeSystem.BlockClass, OnlineID) x)
                        {
                            return x.Item1 == Types.DOLExternal.TypeSystem.BlockClass.Iec;
                        }
                     ).Select(((Types.DOLExternal.TypeSystem.BlockClass, OnlineID) x) => x.Item2.GetHashCode());

            // Both id sources are hashed the same way (GetHashCode of the online id), so diff
            // blocks and filtered-out blocks compare as plain ints. The query is deferred and is
            // re-evaluated on each Contains call below.
            var allIdsToDownload = idsToDownload.Concat(filteredIdsToDownload).Distinct();

            // Second, we have to check, if there are other, not downloaded units (in the online plc), that refer to the units that should be downloaded.
            // If this is the case, then, the customer has to resolve the dependency manually.
            foreach (ISplSwUnit u in UnitLoadContext.UnitsToDownload)
            {
                // A unit with the empty target refers to an EVP or to "hardware settings only". If the detected target is not included in the unit 
                // names to be downloaded, downloading the currently selected unit might lead to downloading something different, for instance, templates 
                // that are shared between units with EVP references and others referencing the target plc.
                if (u.Name.Length == 0)
                {
                    // Check if the EVP distribution is the same as it was during offline load context initialization.
                    List<(String, IEnumerable<int>)> currentEvps;
                    List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> currentTargetAssignments;
                    if (UnitLoadContext.UnitPlcEntityAccess.ReadOnlineUnitEntity(String.Empty, out currentTargetAssignments, out currentEvps))
                    {
                        foreach ((String, IEnumerable<int>) currentEvpPlcBlockConnection in currentEvps)
                        {
                            String currentEvpName = currentEvpPlcBlockConnection.Item1;
                            IEnumerable<int> currentEvpPlcBlockIds = currentEvpPlcBlockConnection.Item2;

                            // Only EVP entries that are not themselves selected for download are
                            // checked. A selected EVP is loaded along with the rest, so its blocks
                            // cannot drift.
                            if (UnitLoadContext.UnitNamesToDownload.Contains(currentEvpName) == false)
                            {
                                // Missing block information for an unselected EVP is not treated
                                // as "no shared blocks". It rejects the load.
                                if (currentEvpPlcBlockIds == null)
                                {
                                    ReportPlcRelationsChanged();
                                    return false;
                                }
                                foreach (int plcBlockId in currentEvpPlcBlockIds)
                                {
                                    if (allIdsToDownload.Contains(plcBlockId))
                                    {
                                        ReportPlcRelationsChanged();
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                else if ( !this.UnitLoadContext.UnitNamesToDownload.Contains(String.Empty))
                {
                    // Check if the referrers (callers) of the unit that should be downloaded are also contained in the download selection. 
                    // Otherwise, the unit that should be downloaded might no longer be the same as it was during offline load context initialization.
                    List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> currentCallers;
                    List<(String, IEnumerable<int>)> currentPcos;

                    if (UnitLoadContext.UnitPlcEntityAccess.ReadOnlineUnitEntity(u.Name, out currentCallers, out currentPcos))
                    {
                       // Only callers whose reference target is not the target PLC can share
                       // blocks, so only those are compared against the ids being loaded.
                       var notOneTargetOrnoTarget = currentCallers.Where
                            (x => 
                                {
                                    return x.Item2 != SwUnitReferenceTargetType.TargetPlc;
                                }
                            );

                        if (notOneTargetOrnoTarget.Any())
                        {
                            // here the unit has references which are not containing the target, therefore there could be shared blocks
                            // so we have to check if there are diffs
                            foreach ((string, SwUnitReferenceTargetType, IEnumerable<int>) currentCallerPlcBlockConnection in notOneTargetOrnoTarget)
                            {
                                String currentCallerName = currentCallerPlcBlockConnection.Item1;
                                IEnumerable<int> currentCallerPlcBlockIds = currentCallerPlcBlockConnection.Item3;

                                // A null block list is treated as a changed relation and rejects
                                // the load. An empty list passes. A non-empty list rejects the
                                // load when any of its block ids is being loaded.
                                if (currentCallerPlcBlockIds == null ||
                                    (currentCallerPlcBlockIds.Any() &&
                                        currentCallerPlcBlockIds.Any(id => allIdsToDownload.Contains(id))))
                                {
                                    ReportPlcRelationsChanged();
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Unit must be  downloaded together with the referenced one - give "Unit download not possible" message
                        AddErrorMsg(FeedbackMessage.UnitDownloadNotPossible);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Picks the message by download mode. A dependency download gets the generic "not
        /// possible" text, and any other mode gets the relations-changed text.
        /// </summary>
        private void ReportPlcRelationsChanged()
        {
            if (m_UnitLoadContext.DownloadMode == UnitDownloadMode.UnitDependency)
            {
                AddErrorMsg(FeedbackMessage.UnitDownloadNotPossible);
            }
            else
            {
                AddErrorMsg(FeedbackMessage.PlcRelationsChanged);                
            }
        }

        /// <summary>
        /// Returns an empty list when the entity is missing or its properties cannot be read, so
        /// that event adds no bound units.
        /// </summary>
        List<String> GetEventUnitNames(OnlineID eventId, Loader.PlcContent.DOLInternal.VelvoTroContentInfo plcContent)
        {
            // read the online event object and return the unit names that are bound to this event
            Loader.PlcContent.DOLExternal.VelvoTroEntityInfo eventEntity = plcContent.GetEntity(eventId.ToEntityInstanceId());
            List<String> unitNames; 
            Boolean isUnitAssignable;

            if (eventEntity != null && this.UnitLoadContext.UnitPlcEntityAccess.ReadEventEntityProperties(eventEntity, out isUnitAssignable, out unitNames))
            {
                return unitNames;
            }
            return new List<String>();
        }

        /// <summary>
        /// A null parameter array means the message takes no arguments.
        /// </summary>
        private void AddErrorMsg(String msgId, String[] parameter = null)
        {
            m_UnitCheckBeforeDownload.AddErrorMsg(msgId, parameter);
        }
    }
}
