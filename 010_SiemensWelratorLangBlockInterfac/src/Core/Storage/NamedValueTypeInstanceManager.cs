/*
 * Tracks which named value types a declaration uses: each instance ties an ident in the ident
 * manager to the member IDs of the declaration lines typed with it, and to a cross-reference
 * location per usage. Adding or removing a usage keeps the instance list and the ident's locations
 * in step, notifies the declaration's symbol data provider and marks the XML part root dirty.
 * Ident change notifications are sorted per instance into deletion, merge into another ident, or
 * plain change. The affected lines' type data, names, default values and type errors are then
 * rewritten, and timestamp flags are collected and pushed to the declaration builder. Every ident
 * read happens inside a ParallelRead registration scope, and a free version element is requested
 * before a line in a versioned section is edited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DOLIdent;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.Types;


namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Most members are explicit implementations of INamedValueTypeManager. Instances are found by
    /// name through a linear search, or by member ID, where at most one instance may own a given
    /// member.
    /// </summary>
    internal class NamedValueTypeInstanceManager : INamedValueTypeManager
    {
        /// <summary>
        /// Backing field for the validator. It is created on first use from the declaration current
        /// at that moment and then cached for the lifetime of this manager.
        /// </summary>
        private IExternalTypeDataValidator m_NamedValueTypeDataValidator;

        private IXmlPartRoot XmlPartRoot { get; }

        private INamedValueTypeManagerServices NamedValueTypeManagerServices { get; }

        /// <summary>
        /// This and the following computed properties are re-read on every access, so they always
        /// follow the current services, storage manager and declaration.
        /// </summary>
        private IVersionElementWorkflowHandler VersionElementWorkflowHandler => NamedValueTypeManagerServices.VersionElementWorkflowHandlerInstance;

        private ITypeDataFactory TypeDataFactory => NamedValueTypeManagerServices.TypeDataFactoryInstance;

        private IExternalTypeDataValidator NamedValueTypeDataValidator => m_NamedValueTypeDataValidator ?? (m_NamedValueTypeDataValidator = NamedValueTypeManagerServices.GetNamedValueTypeDataValidator(Declaration));

        private IStorageManager StorageManager => XmlPartRoot.StorageManager;

        private IDeclaration Declaration => StorageManager.Declaration;

        private IIdentManagerExternal IdentManager => StorageManager.GetIdentManager();

        /// <summary>
        /// When the constructor receives a list, that same list object is stored, so adding and
        /// removing instances here is visible to whoever supplied it.
        /// </summary>
        public IList<INamedValueTypeInstance> NamedValueTypeInstances { get; }

        public NamedValueTypeInstanceManager(IXmlPartRoot xmlPartRoot, IList<INamedValueTypeInstance> namedValueTypeInstances, INamedValueTypeManagerServices namedValueTypeManagerServices)
        {
            // The root and the services are mandatory, but a missing instance list is replaced by
            // an empty one, so the manager can start with no usages.
            XmlPartRoot = xmlPartRoot ?? throw new ArgumentNullException(nameof(xmlPartRoot));
            //It's possible that a null value is passed to namedValueTypeInstances. This need to be handled upon entry
            NamedValueTypeInstances = namedValueTypeInstances ?? new List<INamedValueTypeInstance>();
            NamedValueTypeManagerServices = namedValueTypeManagerServices ?? throw new ArgumentNullException(nameof(namedValueTypeManagerServices));
        }

        /// <summary>
        /// Registers one declaration line as a usage of its named value type. A new instance and
        /// ident are created on the first usage of a name; later usages only add a location to the
        /// existing ident.
        /// </summary>
        void INamedValueTypeManager.AddUsage(IXmlPartLine xmlPartLine)
        {
            CreateNewVersionElement(xmlPartLine);

            // Walks the element type chain down to the innermost type, so an array or pointer of a
            // named value type is keyed by that type's own name.
            string namedValueTypeName = GetBaseTypeData(xmlPartLine.TypeData).DisplayName;
            // Example: a display name "_.Lib.Colors" becomes "Lib.Colors", which matches the names
            // stored in the instances.
            if (namedValueTypeName.StartsWith("_."))
            {
                //if there is a leading _. , remove it, libraries are persistend without a leading _:
                namedValueTypeName = namedValueTypeName.Substring("_.".Length);
            }
            // Name matching uses string equality, so it is case-sensitive and needs the prefix
            // already stripped.
            INamedValueTypeInstance namedValueType = GetNamedValueTypeInstance(namedValueTypeName);
            if (namedValueType == null)
            {
                namedValueType = CreateFirstUsage(xmlPartLine, namedValueTypeName);
            }
            else
            {
                AddUsage(namedValueType, xmlPartLine);
            }

            // The provider is notified only after the instance holds the new usage, so it sees the
            // complete usage set.
            ISymbolDataProviderPrivate simbolDataProvider = Declaration.SymbolDataProvider;
            simbolDataProvider.OnNamedValueTypeUsageAdded(Declaration, namedValueType);
            // Validation writes the resulting type error onto the member, or keeps an existing
            // dimension error when the validator reports none.
            ValidateMember(xmlPartLine.MemberID, xmlPartLine.Section);
            SetDirty();
        }

        /// <summary>
        /// Reverses AddUsage for one line. An unknown member throws, and so does a member claimed
        /// by more than one instance, through the lookup helper.
        /// </summary>
        void INamedValueTypeManager.RemoveUsage(IXmlPartLine xmlPartLine)
        {
            CreateNewVersionElement(xmlPartLine);

            MemberID memberId = xmlPartLine.MemberID;
            INamedValueTypeInstance namedValueType = GetNamedValueTypeInstance(xmlPartLine.MemberID);
            if (namedValueType == null)
            {
                throw new InvalidOperationException($"NVT usage for {xmlPartLine} not found");
            }
            // The location handed back by the instance carries the NetId and UId needed to delete
            // the matching entry on the ident.
            CrossRefLocation namedValueTypeUsageLocation = namedValueType.RemoveUsage(memberId);
            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                IIdent ident = IdentManager.Get(namedValueType.IdentRefId);
                ident.DeleteLocation(namedValueTypeUsageLocation.NetId, namedValueTypeUsageLocation.UId);
            }
            // Once the last usage is gone the instance leaves the list, but the provider below is
            // still told about it by reference.
            if (namedValueType.Usages.Count == 0)
            {
                NamedValueTypeInstances.Remove(namedValueType);
            }

            ISymbolDataProviderPrivate symbolDataProvider = Declaration.SymbolDataProvider;
            symbolDataProvider.OnNamedValueTypeUsageRemoved(Declaration, namedValueType, false);
            SetDirty();
        }

        /// <summary>
        /// Applies a batch of ident changes to all instances. It returns true when the declaration
        /// needs a rebuild trigger, either because timestamps changed or because only feedback
        /// messages changed.
        /// </summary>
        bool INamedValueTypeManager.AdaptIdents(IIdentChangesDictionary changeData)
        {
            if (changeData == null)
            {
                throw new ArgumentNullException(nameof(changeData));
            }
            // Nothing to adapt: no instances or an empty change set leaves the declaration
            // untouched and reports false.
            if (NamedValueTypeInstances.Count == 0 || !changeData.HasChanges)
            {
                return false;
            }

            Timestamps timestamps = Timestamps.None;
            var feedbackMsgChanged = false;
            var changes = changeData.Changes;
            var mergeList = changeData.Merges;
            // Iterates over a copy, so changes to the instance list made while one instance is
            // handled do not disturb the enumeration.
            foreach (INamedValueTypeInstance namedValueTypeInstance in NamedValueTypeInstances.ToList())
            {
                int identId = namedValueTypeInstance.IdentRefId;
                // Merge Handling: Have we got a Merge? Is our Ident in that merge list?
                var isMerged = changeData.HasMerges && mergeList.ContainsKey(identId);

                // An instance is handled when its own ident changed, or when its ident was merged
                // into another one.
                if (changes.ContainsKey(namedValueTypeInstance.IdentRefId) || isMerged)
                {
                    if (isMerged)
                    {
                        // If our ident was Merged, look for the changes via the mergedWith IdentID
                        // The mergeList is a List<SourceId, MergedWithId>
                        identId = mergeList[identId];
                    }

                    // After remapping, the change entry of the merge target decides the outcome,
                    // not that of the original ident.
                    IdentChange overallChange = changes[identId];
                    // Deletion takes precedence. Object creation counts as relinking only for
                    // merged idents; every other combination goes to the generic change path.
                    if (overallChange.HasFlag(IdentChange.Deleted))
                    {
                        // The deletion path only contributes timestamps and never sets the
                        // feedback flag.
                        timestamps |= OnNamedValueTypeNoLongerExists(namedValueTypeInstance);
                    }
                    else if (overallChange.HasFlag(IdentChange.ObjectCreated) & isMerged)
                    {
                        //We use isMerged since otherwise this here signals only a Declaration erroneously
                        timestamps |= OnNamedValueTypeIsLinkedToOtherOperand(namedValueTypeInstance, identId);
                    }
                    else
                    {
                        var changed = OnNamedValueTypeChanged(namedValueTypeInstance, overallChange);
                        timestamps |= changed.Item1;
                        feedbackMsgChanged |= changed.Item2;
                    }
                }
            }

            // With timestamps the builder records them and the body is marked for rebuild. With
            // only feedback changes, the body mark alone is enough.
            bool isHintRequired = timestamps != Timestamps.None;
            if (isHintRequired)
            {
                IDeclarationBuilder builder = (IDeclarationBuilder)Declaration;
                builder.UpdateTimeStamps(timestamps);
                Declaration.BlockLogicObject.BuildInfo.SetMakeBody(false);
                return true;
            }
            else if (feedbackMsgChanged)
            {
                Declaration.BlockLogicObject.BuildInfo.SetMakeBody(false);
                // In case of comment or feedback message changes, we only need a declaration update/compile trigger
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Fetches an ident inside a short ParallelRead registration. The registration ends on
        /// return, and the caller keeps using the returned ident afterwards.
        /// </summary>
        private IIdent GetIdent(int refId)
        {
           
            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                return IdentManager.Get(refId);
            }

        }
        /// <summary>
        /// Two phases: the instance's stored name, type and default value are refreshed first, and
        /// only a real change is then pushed to every usage line.
        /// </summary>
        private (Timestamps, bool) OnNamedValueTypeChanged(INamedValueTypeInstance namedValueTypeInstance, IdentChange overallChange)
        {
            var changed = UpdateNamedValueTypeInstance(namedValueTypeInstance, overallChange);
            var actualChange = changed.Item1;
            var newType = changed.Item2;
            if (actualChange == IdentChange.None)
            {
                //no need to revalidate/update, since nothing has changed
                return (0, false);
            }

            return UpdateNamedValueTypeLines(namedValueTypeInstance, actualChange, newType);
        }

        /// <summary>
        /// Narrows the reported change to what actually differs from the stored data. It returns
        /// the effective flags plus the new operand type, which is Unknown unless a type change was
        /// reported.
        /// </summary>
        private (IdentChange, TypeClass) UpdateNamedValueTypeInstance(INamedValueTypeInstance namedValueTypeInstance, IdentChange overallChange)
        {
            // Only name, move, type, value and creation flags concern this manager; any other
            // change yields None and skips line updates.
            if (!IdentChangeUtilities.HasAny(overallChange, IdentChange.GlobalName | IdentChange.Moved | IdentChange.TypeChanged | IdentChange.ValueChanged | IdentChange.ObjectCreated))
            {
                return (IdentChange.None, TypeClass.Unknown);
            }
            // Creation replaces the move bit. Otherwise only Moved is carried over directly, and
            // the other flags are added below only when they really differ. Example:
            // TypeChanged|Moved with an unchanged operand type ends as Moved alone.
            IdentChange actualChange = (IdentChangeUtilities.Has(overallChange, IdentChange.ObjectCreated) ? IdentChange.ObjectCreated : overallChange & IdentChange.Moved);
                
            TypeClass newType = TypeClass.Unknown;
            
            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                // The direct cast throws if the referenced ident is not a named value type ident.
                INamedValueTypeIdent namedValueTypeIdent = (INamedValueTypeIdent)IdentManager.Get(namedValueTypeInstance.IdentRefId);

                if (IdentChangeUtilities.Has(overallChange, IdentChange.TypeChanged))
                {
                    // Only the first usage line is compared with the new operand type, and its
                    // result is applied to all usages of the instance.
                    newType = new RId2(namedValueTypeIdent.TypeRId).OperandType;
                    IXmlPartLine xmlPartLine = (IXmlPartLine)Declaration.LookupPath(namedValueTypeInstance.Usages.Keys.First());
                    if (xmlPartLine.TypeData.OperandType != newType)
                    {
                        actualChange |= IdentChange.TypeChanged;
                    }
                }
                if (IdentChangeUtilities.Has(overallChange, IdentChange.GlobalName))
                {
                    // libraries are persistent without leading "_."
                    string newIdentName = namedValueTypeIdent.Name;
                    // On a real rename the provider sees a removal under the old name and then an
                    // addition under the new one, so it can re-key the instance.
                    if (!namedValueTypeInstance.Name.Equals(newIdentName))
                    {
                        actualChange |= IdentChange.GlobalName;
                        ISymbolDataProviderPrivate symbolDataProvider = Declaration.SymbolDataProvider;
                        symbolDataProvider.OnNamedValueTypeUsageRemoved(Declaration, namedValueTypeInstance, true);
                        namedValueTypeInstance.Name = newIdentName;
                        symbolDataProvider.OnNamedValueTypeUsageAdded(Declaration, namedValueTypeInstance);
                    }
                }

                // The default value is re-read on a reported value change and on an actual type or
                // name change. A pure rename updates the stored value without adding ValueChanged.
                if (IdentChangeUtilities.Has(overallChange, IdentChange.ValueChanged) || IdentChangeUtilities.Has(actualChange, IdentChange.TypeChanged) || IdentChangeUtilities.Has(actualChange, IdentChange.GlobalName))
                {
                    DefaultValueInfo newDefaultValue = GetDefaultValue(namedValueTypeIdent, IdentManager);
                    if (!namedValueTypeInstance.DefaultValue.Equals(newDefaultValue))
                    {
                        namedValueTypeInstance.DefaultValue = newDefaultValue;
                        if (IdentChangeUtilities.Has(overallChange, IdentChange.ValueChanged) || IdentChangeUtilities.Has(actualChange, IdentChange.TypeChanged))
                        {
                            actualChange |= IdentChange.ValueChanged;
                        }
                    }
                }
                return (actualChange, newType);
            }
        }

        /// <summary>
        /// Applies the effective change to every usage line. Per line, three flags decide whether a
        /// change event is raised, the containing part is marked dirty, and type-change timestamps
        /// are added. The named value type for accessibility checks is fetched at most once.
        /// </summary>
        private (Timestamps, bool) UpdateNamedValueTypeLines(INamedValueTypeInstance namedValueTypeInstance, IdentChange actualChange, TypeClass newType)
        {
            Timestamps timestamps = 0;
            bool feedbackMsgChanged = false;
            INamedValueType namedValueType = null;
            IDeclaration declaration = Declaration;
            foreach (KeyValuePair<MemberID, CrossRefLocation> namedValueTypeReference in namedValueTypeInstance.Usages)
            {
                var xmlPartLine = (IXmlPartLine)declaration.LookupPath(namedValueTypeReference.Key);
                CreateNewVersionElement(xmlPartLine);

                bool changeXmlPartRoot = false;
                bool changeDeclaration = false;
                bool usageTypeChanged = false;

                // A newly created ident means previously unresolved lines may now validate, so
                // this is treated like a type change of the usage.
                if (actualChange.HasFlag(IdentChange.ObjectCreated))
                {
                    ValidateMember(xmlPartLine.MemberID, xmlPartLine.Section);
                    changeDeclaration = usageTypeChanged = true;
                }
                if (IdentChangeUtilities.Has(actualChange, IdentChange.TypeChanged))
                {
                    // Case: elementary type <-> NVT
                    ITypeDataPrivate oldType = xmlPartLine.TypeData;
                    // Rebuilds the line's type data around the new base type, for instance when it
                    // switches between an elementary type and a named value type. The stored
                    // values are then adapted from the old type to the new one.
                    ITypeDataPrivate newTypeDataPrivate = TypeDataFactory.UpdateNamedValueTypeBaseType(oldType, newType, xmlPartLine.Context);
                    xmlPartLine.SetTypeData(newTypeDataPrivate);
                    StorageManager.ValuePartManager.AdaptValues(oldType, newTypeDataPrivate, xmlPartLine.MemberID);
                    changeDeclaration = changeXmlPartRoot = usageTypeChanged = true;
                }
                if (actualChange.HasFlag(IdentChange.ValueChanged))
                {
                    timestamps |= TimestampsForValueChange(xmlPartLine.Section, declaration.BlockTypeFamily);
                    // Creation already revalidated above. Otherwise the feedback message id is
                    // compared before and after validation, and any difference, including null
                    // versus non-null, requests a declaration compile trigger.
                    if (!IdentChangeUtilities.Has(actualChange, IdentChange.ObjectCreated))
                    {
                        ICompileMessage prevMessage = declaration.GetError(namedValueTypeReference.Key, MemberProperty.Type);
                        ICompileMessage currMessage = ValidateMember(xmlPartLine.MemberID, xmlPartLine.Section);
                        bool isDeclarationCompileTriggerNeeded = prevMessage?.FeedbackMessageId != currMessage?.FeedbackMessageId;
                        if (isDeclarationCompileTriggerNeeded)
                        {
                            feedbackMsgChanged = true;
                        }
                    }
                    // Default value events are raised for every block family except struct types.
                    if (Declaration.BlockTypeFamily != BlockTypeFamily.StructType)
                    {
                        UpdateDefaultValue(xmlPartLine);
                    }
                    // Tests the timestamps accumulated so far over all lines, not only this
                    // line's. TimestampsForValueChange can return zero, for example for struct
                    // type inputs.
                    changeXmlPartRoot |= (timestamps != 0);
                }
                if (actualChange.HasFlag(IdentChange.GlobalName))
                {
                    // Case: library version update
                    timestamps |= TimestampsForNameChange(xmlPartLine.Section, declaration.BlockTypeFamily);
                    // For a pointer or reference the element type's name is the one replaced, so
                    // the wrapper stays intact.
                    ITypeDataPrivate typeData = GetRelavantTypeData(xmlPartLine);
                    string oldTypeName = typeData.ElementName;
                    xmlPartLine.ChangeTypeName(oldTypeName, namedValueTypeInstance.Name);
                    changeXmlPartRoot = changeDeclaration = true;
                }
                if (actualChange.HasFlag(IdentChange.Moved))
                {
                    // Case: ident update
                    ICompileMessage errorMessage = declaration.GetError(namedValueTypeReference.Key, MemberProperty.Type);
                    // Lines already marked as having a vanished dependency or needing a compiled
                    // type keep that message, and no accessibility check is made.
                    if (OverrideCurrentFeedbackMessage(errorMessage))
                    {
                        if (namedValueType == null)
                        {
                            namedValueType = GetNamedValueType(namedValueTypeInstance.IdentRefId);
                        }
                        CompilerMessage message = NamedValueTypeDataValidator.ValidateNamedValueTypeUnitAccessibility(namedValueType, xmlPartLine.Section);
                        // The error is rewritten when the validator reports something, or when the
                        // current error is not one of the preserved dimension messages, and only
                        // if the message id really differs.
                        if (message != null || !KeepCurrentFeedbackMessage(errorMessage))
                        {
                            if (message?.FeedbackMessageId != errorMessage?.FeedbackMessageId)
                            {
                                declaration.SetError(xmlPartLine.MemberID, MemberProperty.Type, message);
                                changeDeclaration = true;
                                // Constant section lines bump the constant member version; all
                                // other sections bump the member version.
                                timestamps |= ((xmlPartLine.Section == Section.ConstantSection) ? Timestamps.ConstMemberVersion : Timestamps.MemberVersion);
                            }
                        }
                    }
                }       

                if (changeDeclaration)
                {
                    declaration.EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                        declaration, xmlPartLine.MemberID, MemberProperty.Type, EventCause.ModelInternal));
                }
                if (changeXmlPartRoot)
                {
                    xmlPartLine.ContainingPart.SetDirty();
                }
                if (usageTypeChanged)
                {
                    timestamps |= TimestampsForTypeChange(xmlPartLine.Section, declaration.BlockTypeFamily);
                }
            }
            // A structural change version is recorded only for real type changes that produced
            // timestamps.
            if (IdentChangeUtilities.Has(actualChange, IdentChange.TypeChanged) &&
                timestamps != Timestamps.None)
            {
                declaration.UpdateStructureChangeVersion();
            }

            // The root is marked dirty even when the instance has no usages.
            SetDirty();
            return (timestamps, feedbackMsgChanged);
        }

        /// <summary>
        /// Rechecks unit accessibility of every used named value type after the context object's
        /// accessibility changed. Idents that are not named value type idents, or that resolve to
        /// no type, are skipped.
        /// </summary>
        public void OnContextObjectAccessibilityChanged()
        {
            if (NamedValueTypeInstances.Count == 0)
            {
                return;
            }
            bool anyChanges = false;
            // One registration covers the whole loop, because every instance needs an ident read.
            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                foreach (INamedValueTypeInstance namedValueTypeInstance in NamedValueTypeInstances)
                {
                    INamedValueType namedValueType = ((IdentManager.Get(namedValueTypeInstance.IdentRefId) as INamedValueTypeIdent)?.GetNamedValueType());
                    if (namedValueType != null)
                    {
                        anyChanges |= ValidateNamedValueTypeUnitAccessibility(namedValueTypeInstance, namedValueType);
                    }
                }
            }

            // Any changed error marks the root dirty, schedules a body rebuild and bumps only the
            // member version.
            if (anyChanges)
            {
                SetDirty();
                Declaration.BlockLogicObject.BuildInfo.SetMakeBody(false);
                ((IDeclarationBuilder)Declaration).UpdateTimeStamps(Timestamps.MemberVersion);
            }
        }

        INamedValueTypeInstance INamedValueTypeManager.GetNamedValueTypeInstance(MemberID memberId)
        {
            return GetNamedValueTypeInstance(memberId);
        }

        INamedValueType INamedValueTypeManager.GetNamedValueType(MemberID memberId, ICoreObject targetDevice)
        {
            // A declaration that is no longer alive yields null instead of being queried.
            if (!Declaration.IsAlive)
            {
                return null;
            }

            INamedValueTypeInstance namedValueTypeInstance = GetNamedValueTypeInstance(memberId);
            if (namedValueTypeInstance == null)
            {
                return null;
            }

            // A resolver is built per call for the given target device, so the result depends on
            // that device.
            NamedValueTypeResolver namedValueTypeResolver = new NamedValueTypeResolver(targetDevice);
            return namedValueTypeResolver.GetNamedValueType(namedValueTypeInstance);
        }

        DefaultValueInfo INamedValueTypeManager.GetNamedValueTypeDefaultValue(MemberID memberId)
        {
            INamedValueTypeInstance namedValueTypeInstance = GetNamedValueTypeInstance(memberId);
            // A member without a named value type gets an empty default: both strings empty and
            // both flags false.
            if (namedValueTypeInstance == null)
            {
                return new DefaultValueInfo(string.Empty, string.Empty, false, false);
            }
            return namedValueTypeInstance.DefaultValue;
        }

        /// <summary>
        /// Handles an ident merged into another one. The instance is repointed to the new ref id
        /// first, then every usage line is retyped and type-change timestamps are collected.
        /// </summary>
        private Timestamps OnNamedValueTypeIsLinkedToOtherOperand(INamedValueTypeInstance namedValueTypeInstance, int newRefId)
        {
            Timestamps timestamps = Timestamps.None;
            namedValueTypeInstance.IdentRefId = newRefId;
            IDeclaration declaration = Declaration;
            INamedValueTypeIdent ident = GetIdent(newRefId) as INamedValueTypeIdent;
            // If the merge target is a named value type, lines are renamed to it; otherwise each
            // line re-sets its type from its own display name so that it resolves again.
            bool mergeToAnotherNamedValueType = ident != null;

            // The usage keys are copied first, because retyping the lines may change the
            // instance's usages during the loop.
            List<MemberID> memberIDs = new List<MemberID>(namedValueTypeInstance.Usages.Keys);
            // The structural view is built once and reused to find the member of every usage.
            IMemberStructuralView structuralView = Declaration.CreateStructuralView(ViewElements.All);
            foreach (MemberID memberID in memberIDs.ToList())
            {
                IXmlPartLine part = (IXmlPartLine)declaration.LookupPath(memberID);
                timestamps |= TimestampsForTypeChange(part.Section, Declaration.BlockTypeFamily);

                IMember member = structuralView.Find(memberID);
                if (mergeToAnotherNamedValueType)
                {
                    HandleMergeToAnotherNamedValueType(part, ident);
                }
                else
                {
                    part.SetTypeName(part.TypeData.DisplayName, (IMemberPrivate)member, 0u, cleanupUnusedTypes: true);
                }
            }

            return timestamps;
        }

        /// <summary>
        /// Renames the line's type to the target ident, cleans up the old type data in the
        /// containing part, then revalidates with a storage update.
        /// </summary>
        private static void HandleMergeToAnotherNamedValueType(IXmlPartLine line, INamedValueTypeIdent ident)
        {
            ITypeDataPrivate relevantTypeData = GetRelavantTypeData(line);
            string oldTypeName = relevantTypeData.ElementName;
            line.ChangeTypeName(oldTypeName, ident.Name);

            line.ContainingPart.CleanupOldType(line, relevantTypeData, false);
            line.RevalidateType(updateStorage: true);
        }

        /// <summary>
        /// Unwraps exactly one pointer or reference level, so the named value type that the wrapper
        /// points at becomes the type data to rename.
        /// </summary>
        private static ITypeDataPrivate GetRelavantTypeData(IXmlPartLine line)
        {
            ITypeDataPrivate typeDataPrivate = line.TypeData;
            if (typeDataPrivate.RefTo == RefToKind.PointerTo || typeDataPrivate.RefTo == RefToKind.ReferenceTo)
            {
                typeDataPrivate = typeDataPrivate.ElementTypePrivate;
            }

            return typeDataPrivate;
        }

        /// <summary>
        /// Marks every usage of a deleted named value type as broken. Each line gets type-change
        /// timestamps, a change event and a "no longer exists" error naming its type. The instance
        /// and its usages stay in the list.
        /// </summary>
        private Timestamps OnNamedValueTypeNoLongerExists(INamedValueTypeInstance namedValueTypeInstance)
        {
            Timestamps timestamps = 0;
            IDeclaration declaration = Declaration;
            foreach (KeyValuePair<MemberID, CrossRefLocation> namedValueTypeReference in namedValueTypeInstance.Usages)
            {
                var xmlPartLine = (IXmlPartLine)declaration.LookupPath(namedValueTypeReference.Key);
                CreateNewVersionElement(xmlPartLine);
                timestamps |= TimestampsForTypeChange(xmlPartLine.Section, Declaration.BlockTypeFamily);
                ChangedEventArgsEx argsEx = new ChangedEventArgsEx(declaration, namedValueTypeReference.Key, MemberProperty.Type, EventCause.ModelInternal);
                declaration.EventBroker.RaiseChangedEvent(argsEx);
                var message = CompilerErrorFactory.CreateTypeError("MsgTypeDependencyNoLongerExists", xmlPartLine.TypeData.DisplayName);
                declaration.SetError(namedValueTypeReference.Key, MemberProperty.Type, message);
            }
            return timestamps;
        }

        /// <summary>
        /// Constant section lines only bump the constant member and declaration structure versions.
        /// Example: an input in a data block yields Structure, DebugInfo, Member, ConstMember,
        /// Interface and ExternalStructure. A section matched by neither case keeps the base four
        /// flags.
        /// </summary>
        private Timestamps TimestampsForTypeChange(Section section, BlockTypeFamily blockTypeFamily)
        {
            if (section == Section.ConstantSection)
            {
                return Timestamps.ConstMemberVersion | Timestamps.DeclStructureVersion;
            }

            Timestamps timestamps = Timestamps.StructureVersion | Timestamps.DebugInfoVersion | Timestamps.MemberVersion | Timestamps.ConstMemberVersion;
            switch (section)
            {
                case Section.InputSection:
                case Section.OutputSection:
                case Section.InOutSection:
                case Section.TempSection:
                    timestamps |= Timestamps.InterfaceVersion;
                    if (blockTypeFamily == BlockTypeFamily.DataBlock)
                    {
                        timestamps |= Timestamps.ExternalStructureVersion;
                    }
                    break;
                case Section.StaticSection:
                case Section.GlobalStatic:
                case Section.Parameters:
                    // Static-like sections always change the external structure, and they also
                    // change the interface outside data blocks.
                    timestamps |= Timestamps.ExternalStructureVersion;
                    if (blockTypeFamily != BlockTypeFamily.DataBlock)
                    {
                        timestamps |= Timestamps.InterfaceVersion;
                    }
                    break;
            }

            return timestamps;
        }

        /// <summary>
        /// A rename needs no structure version. Example: a static member in a data block yields
        /// DebugInfo, Member and ConstMember; the same member in another family also gets
        /// Interface.
        /// </summary>
        private Timestamps TimestampsForNameChange(Section section, BlockTypeFamily blockTypeFamily)
        {
            if (section == Section.ConstantSection)
            {
                return Timestamps.ConstMemberVersion;
            }
            Timestamps timestamps = Timestamps.DebugInfoVersion | Timestamps.MemberVersion | Timestamps.ConstMemberVersion;
            if (blockTypeFamily != BlockTypeFamily.DataBlock || section == Section.InputSection || section == Section.OutputSection || section == Section.InOutSection || section == Section.TempSection)
            {
                timestamps |= Timestamps.InterfaceVersion;
            }

            return timestamps;
        }

        /// <summary>
        /// Value changes always carry the value and default value versions, except for struct type
        /// inputs and in-outs, which return zero. Struct type outputs, constants and temps, system
        /// types and constant sections add ConstMember; everything else, such as a struct type
        /// static, adds MemberVersion.
        /// </summary>
        private Timestamps TimestampsForValueChange(Section section, BlockTypeFamily blockTypeFamily)
        {
            Timestamps timestamps = Timestamps.ValueVersion | Timestamps.DefaultValueVersion;
            if (blockTypeFamily == BlockTypeFamily.StructType)
            {
                if (section == Section.InputSection || section == Section.InOutSection)
                {
                    return 0;
                }
                switch (section)
                {
                    case Section.OutputSection:
                    case Section.ConstantSection:
                    case Section.TempSection:
                        return timestamps | Timestamps.ConstMemberVersion;
                }
            }

            if (blockTypeFamily == BlockTypeFamily.SystemType || section == Section.ConstantSection)
            {
                return timestamps | Timestamps.ConstMemberVersion;
            }

            return timestamps | Timestamps.MemberVersion;
        }

        /// <summary>
        /// The location with a fresh uid is added to the ident and stored with the usage, so
        /// RemoveUsage can later delete exactly this entry.
        /// </summary>
        private void AddUsage(INamedValueTypeInstance typeRef, IXmlPartLine xmlPartLine)
        {
            CrossRefLocation location = CreateIdentXRefLocation();
            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                IIdent ident = IdentManager.Get(typeRef.IdentRefId);
                ident.AddLocation(location);
            }
            typeRef.AddUsage(xmlPartLine.MemberID, location);
        }

        /// <summary>
        /// Creates the ident for a name seen for the first time. It is created in global scope with
        /// an invisible access modifier, and the new instance takes the ident's ref id and name
        /// rather than the caller's string.
        /// </summary>
        private INamedValueTypeInstance CreateFirstUsage(IXmlPartLine xmlPartLine, string typeName)
        {

            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                CrossRefLocation location = CreateIdentXRefLocation();

                IdentInfo identInfo = typeName.ParseIdentInfo();
                var identElements = identInfo.IdentNameParts.Select(a => new PathElement(a)).ToArray();
                INamedValueTypeIdent namedValueTypeIdent = ((IIdentFactoryInternal)IdentManager.IdentFactory).CreateIdent(
                    location, identElements, OperandScope.GlobalScope,
                    AccessModifier.NoSource_Invisible) as INamedValueTypeIdent;
                // A factory result that is not a named value type ident aborts the usage
                // registration.
                if (namedValueTypeIdent == null)
                {
                    throw new InvalidOperationException("Ident creation has failed!");
                }

                DefaultValueInfo defaultValue = GetDefaultValue(namedValueTypeIdent, IdentManager);
                NamedValueTypeInstance namedValueType = new NamedValueTypeInstance(
                    namedValueTypeIdent.RefId, namedValueTypeIdent.Name, defaultValue);
                namedValueType.AddUsage(xmlPartLine.MemberID, location);
                NamedValueTypeInstances.Add(namedValueType);
                return namedValueType;
            }
        }

        /// <summary>
        /// Builds the default value info. The value string comes from the ident, and a temporary
        /// named value ident is created from the type's name parts and its source default value to
        /// check whether that source exists.
        /// </summary>
        private DefaultValueInfo GetDefaultValue(INamedValueTypeIdent namedValueTypeIdent, IIdentManagerExternal identManager)
        {
            string value = namedValueTypeIdent.DefaultValue.ValueString;
            string sourceDefaultValue = namedValueTypeIdent.SourceDefaultValue;
            bool sourceDefined;
            bool sourceIsValid;
            var identElements = namedValueTypeIdent.Name.SplitNamespaceToParts().Select(a => new PathElement(a)).ToArray();
            INamedValueIdent namedValueIdent = ((IIdentFactoryInternal)identManager.IdentFactory).CreateNamedValueIdent(
                null, identElements, namedValueTypeIdent.SourceDefaultValue, OperandScope.GlobalScope);
            // The source counts only if the ident exists and its state, masked to the Invisible
            // bit, equals GoodIdent. It is valid only when the named value's data type equals the
            // type's class; a missing type gives a null class and so is invalid.
            if (namedValueIdent != null && (namedValueIdent.IdentState & IdentStates.Invisible) == IdentStates.GoodIdent)
            {
                //if the namedValueIdent is available and not invisible
                //get its name, this is the source value
                sourceDefaultValue = ((IIdentDisplay)namedValueIdent).GetFullyQualifiedName(true);
                sourceDefined = true;
                TypeClass valueType = namedValueIdent.GetNamedValue().Value.DataType;
                TypeClass? typeClass = namedValueTypeIdent.GetNamedValueType()?.Type.Value.TypeClass;
                sourceIsValid = valueType == typeClass;
            }
            else
            {
                sourceDefined = false;
                sourceIsValid = false;
            }
            // The temporary ident is released on both paths, so the check leaves no reference
            // behind.
            namedValueIdent?.DeleteReference();

            return new DefaultValueInfo(value, sourceDefaultValue, sourceDefined, sourceIsValid);
        }

        /// <summary>
        /// Raises default value change events so the member's own validator rechecks the default.
        /// Reference types and members not found in the structural view are skipped.
        /// </summary>
        private void UpdateDefaultValue(IXmlPartLine line)
        {
            ITypeDataPrivate typeData = line.TypeData;
            if (typeData.IsReference)
            {
                return;
            }

            IDeclaration declaration = Declaration;
            IMember member = declaration.CreateStructuralView(ViewElements.All).Find(line.MemberID);
            if (member == null)
            {
                return;
            }

            // we have all NVTs with their types now, but the namedvalues come after the namedvaluetypes
            // therefore filter all members with a default value and check the values in an event attributed to the member
            // the validity of a default value (must be a named constant of the same type in an accessible unit, etc.) is
            // managed by the validator of the typedata of the member
            if (!Utilities.IsArrayOrIsInsideArray(member))
            {
                // Outside arrays an event is raised only for a changeable member whose default
                // value content is now gone.
                if (!member.IsChangeable(MemberProperty.DefaultValue))
                {
                    return;
                }
                bool defaultValueRemoved = member.GetValueContent(ValueSource.DefaultValue) == null;
                if (defaultValueRemoved)
                {
                    SendDefaultValueChangedEvent(member);
                }
                return;
            }
            // If any dimension in the member's parent chain is invalid, the array elements cannot
            // be enumerated reliably, so nothing is raised.
            if (!AreArrayDimensionsValidForMemberAndParentHierarchy(member))
            {
                return;
            }

            // in arrays the validation of the dimensions is based on a const or namedvalue, which dimension (e.g. TYPE) can
            // already have changed, adding or removing dimensions may have assigned explicit indexes to other array indexes
            // therefore it is safer to update values from their source/default values as well
            IValuePartManager valuePartManager = StorageManager.ValuePartManager;
            var valuesInArray = valuePartManager.GetAllValues();
            
            IMemberDataView dataView = ((IBLBlockInterface)declaration).CreateDataView(ViewElements.All);
            ArrayElementEnumerator enumerator = new ArrayElementEnumerator(declaration, (uint[])member.MemberID);
            // Only element paths with no stored value get an event. The query is evaluated lazily
            // inside the loop.
            var missingValues = enumerator.AllPaths().Where(a => !valuesInArray.ContainsKey(a));

            bool firstTime = true;
            foreach (string path in missingValues)
            {
                var curr = new MemberID(path);
                IMember m = dataView.Find(curr);
                if (m == null)
                {
                    throw new BlockInterfaceException($"member with id {curr} not available");
                }
                // Changeability is checked on the first missing element only; if that one is not
                // changeable, no events are raised for any element.
                if (firstTime)
                {
                    if (!m.IsChangeable(MemberProperty.DefaultValue))
                    {
                        return;
                    }
                    firstTime = false;
                }
                SendDefaultValueChangedEvent(m);
            }
        }

        /// <summary>
        /// Walks from the member up through every parent container and fails on the first container
        /// whose array dimensions are invalid.
        /// </summary>
        private bool AreArrayDimensionsValidForMemberAndParentHierarchy(IMember member)
        {
            for (IMemberContainer parent = member; parent != null; parent = parent.Parent)
            {
                if (!AreMemberDimensionsValid(parent))
                {
                    return false;
                }
            }

            return true;
        }

        private bool AreMemberDimensionsValid(IMemberContainer member)
        {
            ITypeData memberTypeData = member.TypeData;
            // A non-null result from the dimension check means at least one dimension is invalid;
            // non-array types always pass.
            if (memberTypeData.IsArray && ((ITypeDataPrivate)memberTypeData).AreAllDimensionsValid(memberTypeData.ArrayDimensions, out _) != null)
            {
                return false;
            }

            return true;
        }

        private void SendDefaultValueChangedEvent(IMember member)
        {
            ChangedEventArgsEx changedEventArgs = new ChangedEventArgsEx(member, MemberProperty.DefaultValue, EventCause.ModelInternal);
            Declaration.EventBroker.RaiseChangedEvent(changedEventArgs);
        }

        /// <summary>
        /// Follows ElementTypePrivate until it ends. Example: an array of pointers to a named value
        /// type resolves to that named value type's type data.
        /// </summary>
        private ITypeDataPrivate GetBaseTypeData(ITypeDataPrivate typeData)
        {
            while (typeData.ElementTypePrivate != null)
            {
                typeData = typeData.ElementTypePrivate;
            }

            return typeData;
        }

        private void SetDirty(bool dirty = true)
        {
            XmlPartRoot.SetDirty(dirty);
        }

        /// <summary>
        /// Only sections that need a free version element request one, and the returned element is
        /// not used here.
        /// </summary>
        private void CreateNewVersionElement(IXmlPartLine xmlPartLine)
        {
            if (ModelHelper.NeedFreeVersionElement(xmlPartLine.Section))
            {
                VersionElementWorkflowHandler.GetFreeVersionElement(StorageManager, null);
            }
        }

        /// <summary>
        /// Each location gets a new uid from the declaration, which keeps the locations of
        /// different usages apart. The other fields are fixed zero or empty values.
        /// </summary>
        private CrossRefLocation CreateIdentXRefLocation()
        {
            return new CrossRefLocation(
                CrossRefAccessKind.OpennessNamedValueTypeLocation, 0, string.Empty, 0, 0,
                Declaration.AcquireNextFreeUid());
        }

        private INamedValueTypeInstance GetNamedValueTypeInstance(string namedValueTypeName)
        {
            return NamedValueTypeInstances.FirstOrDefault((instance) =>
                instance.Name == namedValueTypeName);
        }

        /// <summary>
        /// Returns null for no owner and the single owner for one. Two or more owners throw,
        /// because the per-member bookkeeping requires a member to appear in at most one instance.
        /// </summary>
        private INamedValueTypeInstance GetNamedValueTypeInstance(MemberID memberId)
        {
            List<INamedValueTypeInstance> instances = NamedValueTypeInstances.
                Where(a => a.Usages.ContainsKey(memberId)).ToList();
            switch (instances.Count)
            {
                case 0: return null;
                case 1: return instances[0];
                default: throw new InvalidOperationException($"multiple NVT usage entries for {memberId}");
            }
        }

        /// <summary>
        /// Writes the validator's result as the member's type error, except that a missing result
        /// keeps a preserved dimension error. It returns whichever message is in effect afterwards.
        /// </summary>
        private ICompileMessage ValidateMember(MemberID memberId, Section section)
        {
            CompilerMessage message = NamedValueTypeDataValidator.ValidateMember(memberId, section);
            if (message == null)
            {
                // if declaration line is type-broken, because the namedvaluetype used exists, but is not yet compiled, the
                // message is not found in the NVT-itself, therefore we don't remove it
                // if we have other still valid user text we should not repalce it with less specific message
                ICompileMessage currentError = Declaration.GetError(memberId, MemberProperty.Type);
                if (KeepCurrentFeedbackMessage(currentError))
                {
                    return currentError;
                }
            }
            Declaration.SetError(memberId, MemberProperty.Type, message);
            return message;
        }

        /// <summary>
        /// Only the listed array-dimension messages are kept when the validator finds nothing; a
        /// null error is never kept.
        /// </summary>
        private bool KeepCurrentFeedbackMessage(ICompileMessage currentError)
        {
            if (currentError == null)
            {
                return false;
            }
            switch (currentError.FeedbackMessageId)
            {
                case "MsgTypeDimensionConstInvalidType":
                case "MsgTypeDimensionLowerBoundTooLow":
                case "MsgTypeDimensionConstNotFound":
                case "MsgTypeDimensionInvalid":
                case "MsgTypeDimensionInvalidConstant":
                case "MsgTypeDimensionUpperBoundLower":
                case "MsgTypeDimensionUpperBoundTooHigh":
                case "MsgTypeDynamicDimensionNotAllowed":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false only for the two listed message ids, so a null error and any other message
        /// may be overwritten.
        /// </summary>
        private bool OverrideCurrentFeedbackMessage(ICompileMessage currentError)
        {
            string feedbackMessageId = currentError?.FeedbackMessageId;
            if (feedbackMessageId == "MsgTypeDependencyNoLongerExists" || feedbackMessageId == "MsgNvtMustBeCompiled")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Re-validates unit accessibility for each usage of one instance and writes only errors
        /// whose message id changed, raising a change event for each. A version element is
        /// requested only when an error is actually written.
        /// </summary>
        private bool ValidateNamedValueTypeUnitAccessibility(INamedValueTypeInstance namedValueTypeInstance, INamedValueType namedValueType)
        {
            bool anyChanges = false;
            IDeclaration declaration = Declaration;
            foreach (KeyValuePair<MemberID, CrossRefLocation> namedValueTypeReference in namedValueTypeInstance.Usages)
            {
                ICompileMessage errorMessage = declaration.GetError(namedValueTypeReference.Key, MemberProperty.Type);
                if (OverrideCurrentFeedbackMessage(errorMessage))
                {
                    var xmlPartLine = (IXmlPartLine)declaration.LookupPath(namedValueTypeReference.Key);
                    CompilerMessage message = NamedValueTypeDataValidator.ValidateNamedValueTypeUnitAccessibility(namedValueType, xmlPartLine.Section);
                    // if declaration line is type-broken, because the namedvaluetype used exists, but is not yet compiled, the
                    // message is not found in the NVT-itself, therefore we don't remove it
                    // if we have other still valid user text we should not repalce it with less specific message
                    if (message == null && KeepCurrentFeedbackMessage(errorMessage))
                    {
                        continue;
                    }
                    if (message?.FeedbackMessageId != errorMessage?.FeedbackMessageId)
                    {
                        CreateNewVersionElement(xmlPartLine);
                        declaration.SetError(xmlPartLine.MemberID, MemberProperty.Type, message);
                        declaration.EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                            declaration, xmlPartLine.MemberID, MemberProperty.Type, EventCause.ModelInternal));
                        anyChanges = true;
                    }
                }
            }
            return anyChanges;
        }

        /// <summary>
        /// The cast throws for an ident of another kind; a null ident or a missing type yields
        /// null.
        /// </summary>
        private INamedValueType GetNamedValueType(int identRefId)
        {
            using (IdentManager.Register(IdentManagerRegisterMode.ParallelRead))
            {
                INamedValueTypeIdent namedValueTypeIdent = (INamedValueTypeIdent)IdentManager.Get(identRefId);
                return namedValueTypeIdent?.GetNamedValueType();
            }
        }
    }
}
