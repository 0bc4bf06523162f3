/*
 * Keeps the structural constants used in a block's member declarations, together with every usage
 * path that refers to them. m_ConstantList holds one entry per RefId, and m_UsagesDictionary maps
 * each usage path ("member path:suffix") to its constant; after removals the dictionary is rebuilt
 * from the constants' own usages. CreateUsage registers an ident, a cross-reference entry and
 * symbol notifications, while the RemoveUsages overloads and RemoveUsage drop usages and discard
 * constants that have none left. AdaptIdents reacts to ident merges and changes, first updating
 * the constants and then flagging the affected members. Any step that needs Declaration works only
 * on the root storage part.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.StorageSupport;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants
{
    /// <summary>
    /// Serves as the add-on data container for structural constant usages, so Data and Paths expose
    /// the usage-path dictionary rather than the constant list.
    /// </summary>
    internal sealed class StructuralConstantManager : IStructuralConstantManager, IAddOnDataContainer<IStructuralConstant>, IAddOnDataContainer
    {
        /// <summary>
        /// Constants are unique by RefId, because CreateUsage and LoadFromV13Storage look up an
        /// existing RefId before adding a new entry.
        /// </summary>
        private readonly List<IStructuralConstant> m_ConstantList;
        /// <summary>
        /// Not readonly because ReloadUsagesDictionary replaces it with a new instance, so a
        /// dictionary obtained earlier through Data no longer reflects later removals.
        /// </summary>
        private PEDictionary<string, IStructuralConstant> m_UsagesDictionary;
        /// <summary>
        /// Filled lazily by the StructView property and then reused.
        /// </summary>
        private IMemberStructuralView m_StructView;

        public string Identifier { get; } = "structural constant usage";

        /// <summary>
        /// Required: the constructor throws ArgumentNullException when it is null.
        /// </summary>
        public IXmlPartRoot StorageRootPart { get; }

        public IStorageManager StorageManager
        {
            get { return StorageRootPart.StorageManager; }
        }

        /// <summary>
        /// Counts usages in Data, not constants, so a constant with no usages does not make this
        /// true.
        /// </summary>
        public bool HasData
        {
            get { return DataCount != 0; }
        }

        public int DataCount
        {
            get { return Data.Count; }
        }

        public IEnumerable<string> Paths
        {
            get { return Data.Keys; }
        }

        public IList<IStructuralConstant> Constants
        {
            get { return m_ConstantList; }
        }

        public bool HasConstants
        {
            get { return m_ConstantList.Count > 0; }
        }
        public IDictionary<string, IStructuralConstant> Data
        {
            get { return m_UsagesDictionary; }
        }

        /// <summary>
        /// Reachable only when the storage part is the root part; otherwise it throws
        /// BlockInterfaceException, so every operation here that touches the declaration fails in
        /// an inherited context.
        /// </summary>
        private IDeclaration Declaration
        {
            get
            {
                if (StorageRootPart.IsRootPart)
                {
                    return StorageRootPart.StorageManager.Declaration;
                }
                throw new BlockInterfaceException("Declaration cannot be accessed in inherited context.");
            }
        }

        /// <summary>
        /// Built once, on first use, with all members including predefined ones and with versioning
        /// checks enabled; FindMemberByPath and Lookup share it, while other methods build their
        /// own flat ordered views.
        /// </summary>
        private IMemberStructuralView StructView
        {
            get
            {
                if (m_StructView == null)
                {
                    m_StructView = Declaration.CreateStructuralView(ViewElements.AllMembersIncludingPredefined);
                    m_StructView.DisableVersioningChecks = false;
                }
                return m_StructView;
            }
        }

        /// <summary>
        /// Indicates if the processing of the structural constants should be skipped
        /// This is the case if the block does not contain any structural constants 
        /// or if the ident modification does not happen in the bodies.
        /// </summary>
        private bool DoNotModifyConstants
        {
            // AdaptIdents returns false and GetUsedXRefLocations returns null when this holds.
            get { return !HasConstants || !StorageRootPart.MemberContext.IsRootContext; }
        }

        /// <summary>
        /// The list and dictionary passed in are stored directly as the manager's state, so the
        /// caller must hand over a dictionary whose keys match the usages of the given constants.
        /// </summary>
        public StructuralConstantManager(IXmlPartRoot storageRootPart,
            List<IStructuralConstant> constants = null,
            PEDictionary<string, IStructuralConstant> usages = null)
        {
            StorageRootPart = storageRootPart ?? throw new ArgumentNullException("storageRootPart");
            m_ConstantList = constants ?? new List<IStructuralConstant>();
            m_UsagesDictionary = usages ?? new PEDictionary<string, IStructuralConstant>();
        }

        /// <summary>
        /// Creates the ident inside a declaration transaction and with an ident manager registered.
        /// It reuses the constant that has the ident's RefId or creates a new one, and fills an
        /// empty value from pastedConstants. It then records the usage, marks the storage dirty,
        /// writes the cross-reference entry and notifies the symbol provider only for a new
        /// constant. For example, pasting input "#N" with pastedConstants {"#N": "5"} onto a
        /// constant whose Value is empty sets Value to "5".
        /// </summary>
        public void CreateUsage(string usagePath, string input, int index, IDictionary<string, string> pastedConstants)
        {
            IDeclaration declaration = Declaration;

            using (declaration.Transaction())
            using (IIdentManagerWrapper identManager = declaration.RegisterIdentManager())
            {
                // A fresh uid identifies this single usage; the cross-reference entry,
                // GetPathFromXRefUId and GetUsedXRefLocations all key on it.
                int uId = declaration.AcquireNextFreeUid();

                // The index alone decides the access kind: the value accepted by
                // IsStringLengthIndex gives a string-length access, and every other index gives a
                // named-value access.
                CrossRefAccessKind accessKind = IsStringLengthIndex(index) ? CrossRefAccessKind.StringLength : CrossRefAccessKind.NamedValue;
                IIdent ident = identManager.CreateConstantUsage(input, accessKind, uId);
                int refId = ident.RefId;

                bool isNew = false;
                // When the ident manager returns a RefId that is already known, for example when
                // the same constant appears in a second dimension, the usage is attached to the
                // existing constant and no symbol notification follows.
                IStructuralConstant constant = GetConstantByRefId(refId);
                if (constant == null)
                {
                    constant = new StructuralConstant(declaration, ident);
                    m_ConstantList.Add(constant);
                    isNew = true;
                }
                // A pasted value is taken only when the constant has no value yet and the pasted
                // entry for this exact input text is non-empty, so an existing value is never
                // overwritten.
                if (string.IsNullOrEmpty(constant.Value) &&
                    pastedConstants != null &&
                    pastedConstants.ContainsKey(input) &&
                    !string.IsNullOrEmpty(pastedConstants[input]))
                {
                    constant.Value = pastedConstants[input];
                }
                constant.AddUsage(usagePath, uId);
                m_UsagesDictionary.Add(usagePath, constant);

                StorageRootPart.SetDirty();

                // The cross-reference entry is keyed by the member path, which is the usage path
                // with its last ":" suffix removed, together with the constant's RefId and the
                // usage's uid.
                XRefUtilities.CreateXRefEntry(declaration, new MemberID(GetMemberPath(usagePath)), refId, uId);
                // Notifies only after the usage and the cross-reference entry exist.
                if (isNew)
                {
                    Declaration.SymbolDataProvider.OnStructuralConstantAdded(Declaration, constant);
                }
            }
        }

        /// <summary>
        /// Before the dimension-string usages of the member are removed, this can save their
        /// constant values so that a following CreateUsage can restore them. That happens only when
        /// the old type failed with one of the three dimension-constant errors. The returned
        /// dictionary may be a new instance, so callers must use it rather than the one they passed
        /// in. When there are no constants at all, the input comes back unchanged.
        /// </summary>
        public IDictionary<string, string> RemoveUsages(MemberID memberId, string newType, string oldTypeErrorId, IDictionary<string, string> pastedConstants)
        {
            if (m_ConstantList.Count == 0)
            {
                return pastedConstants;
            }

            if (oldTypeErrorId != null && (oldTypeErrorId == "MsgTypeDimensionConstNotFound" ||
                                            oldTypeErrorId == "MsgTypeDimensionConstInvalidType" ||
                                            oldTypeErrorId == "MsgTypeDimensionInvalidConstant"))
            {
                // GetConstUsages returns a copy, and removal happens only after the loop, so the
                // enumeration is not affected by changes to the dictionary.
                foreach (var u in GetConstUsages(memberId.ToString()))
                {
                    string display = u.Value.Display;
                    // This is a substring test on the new type text, so display "#N" matches a new
                    // type "Array[0..#N] of Int".
                    if (newType.Contains(display))
                    {
                        if (pastedConstants == null)
                        {
                            pastedConstants = new PEDictionary<string, string>();
                        }

                        // When several usages carry the same display, the value met first is kept.
                        if (!pastedConstants.ContainsKey(display))
                        {
                            pastedConstants.Add(display, u.Value.Value);
                        }
                    }
                }
            }
            // Removal happens whatever the error id was; only the saving of values depends on it.
            RemoveUsages(memberId, RemoveMode.DimensionString);

            return pastedConstants;
        }


        /// <summary>
        /// Asks every constant to drop its usages for the member path in the given mode and
        /// collects the constants that are left with no usages. Only when at least one constant
        /// reports a change are those constants removed and announced to the symbol provider, the
        /// dictionary rebuilt and the storage marked dirty. A constant that already had no usages
        /// before the call is removed too, but only if some change occurred.
        /// </summary>
        public void RemoveUsages(MemberID memberId, RemoveMode mode)
        {
            if (m_ConstantList.Count == 0)
            {
                return;
            }

            // A single transaction groups all usage removals and symbol notifications.
            using (Declaration.Transaction())
            {
                var constantsWithoutUsage = new List<IStructuralConstant>();

                bool hasChanges = false;
                string memberPath = memberId.ToString();
                foreach (IStructuralConstant constant in m_ConstantList)
                {
                    hasChanges |= constant.RemoveUsages(memberPath, mode);

                    if (!constant.HasUsages)
                    {
                        constantsWithoutUsage.Add(constant);
                    }
                }

                if (hasChanges)
                {
                    foreach (IStructuralConstant constant in constantsWithoutUsage)
                    {
                        m_ConstantList.Remove(constant);
                        Declaration.SymbolDataProvider.OnStructuralConstantRemoved(Declaration, constant);
                    }
                    // The dictionary is rebuilt rather than edited key by key, because a constant
                    // may drop several usage paths in one call.
                    ReloadUsagesDictionary();

                    StorageRootPart.SetDirty();
                }
            }
        }

        /// <summary>
        /// An unknown path is ignored. The usages for the whole member path are removed from the
        /// constant, not only this one usage. The symbol provider is told only when the constant is
        /// left with no usages and its RemoveUsages call returned true.
        /// </summary>
        private void RemoveUsage(string usagePath)
        {
            IStructuralConstant constant;
            if (!m_UsagesDictionary.TryGetValue(usagePath, out constant))
            {
                return;
            }

            m_UsagesDictionary.Remove(usagePath);

            bool externalConstIdentCanBeDeleted = constant.RemoveUsages(GetMemberPath(usagePath), RemoveMode.DimensionString);
            if (!constant.HasUsages)
            {
                m_ConstantList.Remove(constant);

                if (externalConstIdentCanBeDeleted)
                {
                    Declaration.SymbolDataProvider.OnStructuralConstantRemoved(Declaration, constant);
                }
            }
            // Rebuilt because removing by member path may also drop other usages of the same
            // member that were still keyed in the dictionary.
            ReloadUsagesDictionary();
            StorageRootPart.SetDirty();
        }

        public IStructuralConstant GetConstantByName(string display)
        {
            // Uses an exact, case-sensitive comparison and returns null when no constant has that
            // display.
            return m_ConstantList.FirstOrDefault(constant => constant.Display == display);
        }

        public IStructuralConstant GetConstant(string usagePath)
        {
            return m_UsagesDictionary[usagePath];
        }

        private IStructuralConstant GetConstantByRefId(int refId)
        {
            return m_ConstantList.FirstOrDefault(constant => constant.RefId == refId);
        }

        /// <summary>
        /// Always returns a copied list, so callers may change the manager while they walk it. With
        /// a member path, only keys whose member part, taken by GetMemberPath, is equal to it are
        /// kept.
        /// </summary>
        public IList<KeyValuePair<string, IStructuralConstant>> GetConstUsages(string memberPath = null)
        {
            if (memberPath == null)
            {
                return m_UsagesDictionary.ToList();  // Create a copy
            }
            return m_UsagesDictionary.Where(constUsage => GetMemberPath(constUsage.Key).Equals(memberPath)).ToList(); // Create a copy
        }

        /// <summary>
        /// Only constants with local scope are checked. A constant is listed once, by name, when
        /// any of its usages belongs to a member found in a flat view whose section is not
        /// InputOutput. Usages whose member cannot be found do not count.
        /// </summary>
        public IList<string> GetConstantsWithUsagesInLockedArea()
        {
            var constantsWithUsagesInLockedArea = new List<string>();
            IMemberStructuralView structView = Declaration.CreateStructuralView(ViewElements.AllMembersIncludingPredefinedOrderedFlat);
            foreach (var constant in m_ConstantList)
            {
                if (!constant.HasLocalScope)
                {
                    continue;
                }

                bool hasUsageInLockedArea = false;
                foreach (var usage in constant.Usages)
                {
                    var id = new MemberID(usage.GetMemberPath());
                    IMember usageMember = structView.Find(id);
                    if (usageMember != null && usageMember.Section != Section.InputOutput)
                    {
                        hasUsageInLockedArea = true;
                        break;
                    }
                }

                if (hasUsageInLockedArea)
                {
                    constantsWithUsagesInLockedArea.Add(constant.Name);
                }
            }

            return constantsWithUsagesInLockedArea;
        }

        /// <summary>
        /// Creates a new dictionary from the usages of the current constants, so any key that no
        /// longer belongs to a usage disappears.
        /// </summary>
        private void ReloadUsagesDictionary()
        {
            m_UsagesDictionary = new PEDictionary<string, IStructuralConstant>();
            foreach (IStructuralConstant constant in m_ConstantList)
            {
                foreach (var usage in constant.Usages)
                {
                    m_UsagesDictionary.Add(usage.Path, constant);
                }
            }
        }

        /// <summary>
        /// Runs in two phases: the constants are updated and the affected member paths collected,
        /// then those members are adapted. The result tells whether any member's error state
        /// changed; it is false when nothing was merged or changed.
        /// </summary>
        public bool AdaptIdents(IIdentChangesDictionary identChanges)
        {
            if (DoNotModifyConstants)
            {
                return false;
            }

            if (!identChanges.HasMerges && !identChanges.HasChanges)
            {
                return false;
            }

            ICollection<KeyValuePair<string, IdentChange>> changedMembers = AdaptConstantsAndCollectMemberChanges(identChanges);
            return AdaptMembers(changedMembers);
        }

        /// <summary>
        /// The flag passed into ValidateAccessibilityForConstants comes back true once any constant
        /// changed an error, so the timestamps are updated at most once for the whole loop.
        /// </summary>
        public void ValidateStructuralConstantOnContextObjectAccessibilitychanged()
        {
            bool errorStateChanged = false;

            foreach (var constant in m_ConstantList)
            {
                if (constant.ConstantKind == ConstantKind.NamedValue)
                {
                    errorStateChanged = ValidateAccessibilityForConstants(errorStateChanged, constant);
                }
            }

            if (errorStateChanged)
            {
                Declaration.UpdateTimeStamps(Timestamps.HierarchyAndAttributes);
            }
         }

        /// <summary>
        /// Returns the incoming flag unchanged unless it sets an error, so a caller can chain calls
        /// over several constants. For each usage member that is found, dimension and string-length
        /// errors are kept. Otherwise the named value type is resolved through the ident and
        /// checked against the member's section, and a new error is set only when its feedback id
        /// differs from the current one. For example, a current error of null and a validator
        /// result of null count as equal, so nothing is set.
        /// </summary>
        private bool ValidateAccessibilityForConstants(bool errorStateChanged, IStructuralConstant constant)
        {
            if (constant.ConstantKind != ConstantKind.NamedValue)
            {
                return false;
            }

            IExternalTypeDataValidator externalTypeDataValidator = ExternalTypeDataValidationFactory.Instance.GetNamedValueTypeValidator(this.Declaration);
            using (IIdentManagerWrapper identMgr = Declaration.RegisterIdentManager())
            {
                foreach (var usage in constant.Usages)
                {
                    var usageMemberID = new MemberID(usage.GetMemberPath());
                    // A new flat view is created for each usage, so the lookup sees the current
                    // members.
                    IMemberStructuralView structView = Declaration.CreateStructuralView(ViewElements.AllMembersIncludingPredefinedOrderedFlat);
                    IMember usageMember = structView.Find(usageMemberID);

                    if (usageMember != null)
                    {
                        // If the member already has a type error, we want to keep that type error, unless it is currently of the type NamedValueNotAccessiblePermanently
                        ICompileMessage currentTypeError = this.Declaration.GetError(usageMember.MemberID, MemberProperty.Type);
                        if (currentTypeError != null && KeepCurrentFeedbackMessage(currentTypeError))
                        {
                            continue;
                        }

                        // The ident of the constant can be retrieved from the ValueIdent
                        IIdent ident = constant.GetIdent();
                        // Relies on the ident of a NamedValue constant being an INamedValueIdent;
                        // the cast throws InvalidCastException for any other ident.
                        int namedValueRefId = ((INamedValueIdent)ident).NamedValueTypeRefId;
                        var namedValueTypeIdent = identMgr.Get(namedValueRefId, false) as INamedValueTypeIdent;
                        // When the ident cannot be resolved to a named value type ident, null is
                        // passed on to the validator as the type.
                        INamedValueType namedValueType = namedValueTypeIdent?.GetNamedValueType();

                        CompilerMessage errorForCurrentMember = externalTypeDataValidator.ValidateNamedValueTypeUnitAccessibility(namedValueType, usageMember.Section);
                        // The comparison is on feedback ids only, so a new message with the same
                        // id leaves the existing error in place.
                        if (currentTypeError?.FeedbackMessageId != errorForCurrentMember?.FeedbackMessageId)
                        {
                            SetTypeError(usageMember, errorForCurrentMember);
                            errorStateChanged = true;
                        }
                    }
                }
            }

            return errorStateChanged;
        }

        private void SetTypeError(IMember member, CompilerMessage error)
        {
            // The change event for the Type property is raised before the new error is stored on
            // the member.
            var changedEventArgs = new ChangedEventArgsEx(member, MemberProperty.Type, EventCause.Internal, null, null);
            Declaration.EventBroker.RaiseChangedEvent(changedEventArgs);
            Declaration.SetError(member.MemberID, MemberProperty.Type, error);
        }

        /// <summary>
        /// Returns true only for the dimension and string-length messages listed here; a null error
        /// and every other id are replaced.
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
                case "MsgMaxStringLength":
                case "MsgInvalidStringLength":
                    return true;
                default:
                    return false;
            }
        }




        /// <summary>
        /// Works in one transaction over every constant. A merge first moves the constant to its
        /// new RefId, so the change lookup that follows uses the merged id. For a real change, the
        /// old state is captured, the constant is updated from its ident, the symbols are adjusted
        /// and NameInvalid is added when a blob-relevant name change left the ident invalid. The
        /// change is then recorded under each usage's member path. Separately, when any change in
        /// the dictionary is a move, accessibility is checked again for the constant.
        /// </summary>
        private ICollection<KeyValuePair<string, IdentChange>> AdaptConstantsAndCollectMemberChanges(IIdentChangesDictionary identChanges)
        {
            var changedMembers = new PEDictionary<string, IdentChange>();
            IMemberStructuralView structView = (IMemberStructuralView)Declaration.GetService(typeof(IMemberStructuralView));

            using (Declaration.Transaction())
            {
                foreach (IStructuralConstant constant in Constants)
                {
                    // Structural Constant Merges (has to be handled for both curves -> do not use HasChanges() !)
                    int refId;
                    if (identChanges.HasMerge(constant.RefId, out refId))
                    {
                        constant.SetRefId(refId);
                        StorageRootPart.SetDirty();
                    }

                    // Structural Constant Changes
                    IdentChange identChange;
                    if (identChanges.HasChange(constant.RefId, out identChange) && identChange != IdentChange.None)
                    {
                        // Save the old usage and constant for edit of the XRefs
                        foreach (var usage in constant.Usages)
                        {
                            MemberID memberId = new MemberID(usage.GetMemberPath());
                            IMember usageMember = structView.Find(memberId);
                        }

                        // The copy keeps RefId, display, value and kind from before
                        // UpdateFromIdent overwrites them, so UpdateSymbols can compare the old
                        // and new states.
                        var oldConstant = new StructuralConstant(StorageRootPart, constant.RefId, constant.Display, constant.Value, constant.ConstantKind);

                        // Update
                        constant.UpdateFromIdent();
                        UpdateSymbols(oldConstant, constant);

                        // ConstantKind is sometimes not updated (i.e. invalid changes to undefined) and therefore
                        // the NAME_INVALID flag is not properly set (RS10601225)
                        if (identChange.HasAny(IdentChange.BlobRelevant))
                        {

                            if (identChange.Has(IdentChange.LocalName) || identChange.Has(IdentChange.GlobalName))
                            {
                                // The ident is read after UpdateFromIdent, so its state reflects
                                // the new name.
                                IIdent ident = constant.GetIdent();
                                if (ident.IdentState.Has(IdentStates.InvalidName))
                                {
                                    identChange |= IdentChange.NameInvalid;
                                }
                            }
                        }

                        // Attention: Set dirty is already called to set the data to dirty by retrieving the MemberId.
                        // The constant object is just a cached object of the constant. The changes have to be set to dirty to write it to the xml again.
                        // This happens in StorageManager / XmlPartRootT 
                        StorageRootPart.SetDirty();

                        // Mark all usages in the cross references as changed

                        foreach (var usage in constant.Usages)
                        {
                            // Keys are member paths, so several usages on one member feed the same
                            // entry.
                            changedMembers.AddChange(usage.GetMemberPath(), identChange);
                        }
                    }
                    // No constant changes but at least one type which defines this constant is set to moved.
                    if (identChanges.Changes.Values is not null && identChanges.Changes.Values.Any(a => a.HasFlag(IdentChange.Moved)) && ValidateAccessibilityForConstants(false, constant))
                    {
                        // Timestamps are updated only when the accessibility check actually
                        // changed an error on some usage member.
                        Declaration.UpdateTimeStamps(Timestamps.HierarchyAndAttributes);
                    }
                }
            }
            return changedMembers;
        }

        /// <summary>
        /// Four cases: a constant that becomes NamedValue is added, one that stops being NamedValue
        /// is removed, and one that stays NamedValue with a display differing only in case gets no
        /// notification. Any other display change is sent as a removal of the old constant followed
        /// by an addition of the new one. For example, "#Len" becoming "#LEN" sends nothing.
        /// </summary>
        private void UpdateSymbols(IStructuralConstant oldConstant, IStructuralConstant newConstant)
        {
            if (oldConstant.ConstantKind != ConstantKind.NamedValue)
            {
                if (newConstant.ConstantKind == ConstantKind.NamedValue)
                {
                    Declaration.SymbolDataProvider.OnStructuralConstantAdded(Declaration, newConstant);
                }
                return;
            }

            if (newConstant.ConstantKind != ConstantKind.NamedValue)
            {
                Declaration.SymbolDataProvider.OnStructuralConstantRemoved(Declaration, oldConstant);
                return;
            }

            // Nothing changed
            if (oldConstant.Display.Equals(newConstant.Display, global::System.StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            ISymbolDataProviderPrivate dataProvider = Declaration.SymbolDataProvider;
            dataProvider.OnStructuralConstantRemoved(Declaration, oldConstant);
            dataProvider.OnStructuralConstantAdded(Declaration, newConstant);
        }

        /// <summary>
        /// Flags are checked in priority order: NameInvalid, then BlobRelevant, then a name change,
        /// then Moved or Deleted, so a member receives only the first matching reaction. Only the
        /// first two report a changed error state. Members that cannot be found are skipped.
        /// </summary>
        private bool AdaptMembers(IEnumerable<KeyValuePair<string, IdentChange>> changedMembers)
        {
            var structView = (IMemberStructuralView)Declaration.GetService(typeof(IMemberStructuralView));
            Common._TypeDataImpl.TypeValidator typeValidator = StorageRootPart.StorageManager.TypeValidator;

            bool errorStateChanged = false;
            foreach (KeyValuePair<string, IdentChange> changedMember in changedMembers)
            {
                // The cast throws InvalidCastException if the view returns a member that is not an
                // IMemberPrivate.
                var member = (IMemberPrivate)structView.Find(new MemberID(changedMember.Key));
                if (member != null)
                {
                    IXmlPartLine line = member.GetLine();
                    IdentChange identChange = changedMember.Value;

                    if (identChange.Has(IdentChange.NameInvalid))
                    {
                        line.OnStructuralConstantInvalid(member);
                        errorStateChanged = true;
                    }
                    else if (identChange.Has(IdentChange.BlobRelevant))
                    {
                        line.OnStructuralConstantChange(member, false);
                        errorStateChanged = true;
                    }
                    else if (identChange.HasAny(IdentChange.LocalName | IdentChange.GlobalName))
                    {
                        // The flag passed tells the line whether the global name changed, rather
                        // than only the local one.
                        line.OnStructuralConstantNameChange(member, identChange.Has(IdentChange.GlobalName));
                    }
                    else if (identChange.Has(IdentChange.Moved) || identChange.Has(IdentChange.Deleted))
                    {
                        typeValidator.CheckType(member, true);
                        StorageManager.UpdateTimeStamps(Timestamps.PublicAttributes);

                        // A locked member cannot simply take the new constant value, so it is
                        // flagged for extension memory handling and given a type error.
                        if (member.IsLocked())
                        {
                            line.SetFlag(MemberFlags.HandleWithExtensionMemory, true);
                            line.SetTypeError(CompilerErrorFactory.CreateTypeError("MsgExtensionMemoryConstUpdatedWhileLocked"));
                        }
                    }
                }
            }

            return errorStateChanged;
        }

        /// <summary>
        /// Returns the path from the first constant that knows the uid, or null when none does.
        /// </summary>
        public string GetPathFromXRefUId(int uid)
        {
            foreach (var constant in m_ConstantList)
            {
                string path = constant.GetMemberPathForUId(uid);
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps each usage uid to its constant's RefId. It returns null, not an empty map, when
        /// DoNotModifyConstants holds, so callers must handle null.
        /// </summary>
        public IDictionary<int, int> GetUsedXRefLocations()
        {
            if (DoNotModifyConstants)
            {
                return null;
            }

            var constantUIdMap = new PEDictionary<int, int>();

            foreach (var constant in m_ConstantList)
            {
                foreach (var usage in constant.Usages)
                {
                    constantUIdMap.Add(usage.UId, constant.RefId);
                }
            }

            return constantUIdMap;
        }

        /// <summary>
        /// Cuts off everything from the last colon, so "A.B:3" gives "A.B". A path without a colon,
        /// or whose only colon is at position 0, is returned unchanged.
        /// </summary>
        public string GetMemberPath(string usagePath)
        {
            int index = usagePath.LastIndexOf(':');
            if (index > 0)
            {
                return usagePath.Substring(0, index);
            }
            return usagePath;
        }
        public IMember FindMemberByPath(string path)
        {
            var id = new MemberID(GetMemberPath(path));
            return StructView.Find(id);
        }

        public IMember Lookup(AccessPath accessPath)
        {
            return Utilities.Lookup(StructView, accessPath);
        }

        /// <summary>
        /// Accepts every member.
        /// </summary>
        public bool IsValidMember(IMember member)
        {
            return true;
        }

        public void RemovePath(string path)
        {
            RemoveUsage(path);
        }

        #region IAddOnDataContainer Members

        /// <summary>
        /// Always throws: usages are rekeyed only through ReplaceMemberIDWithIndices, never by a
        /// plain member path.
        /// </summary>
        void IAddOnDataContainer.ReplaceMemberID(IMember m, string oldMemberPath, string newMemberPath)
        {
            throw new ArgumentException("'" + oldMemberPath + "' is not an ID for structural constants", "oldMemberPath");
        }

        /// <summary>
        /// Rekeys one usage. The constant is found by its old usage path, the usage's member path
        /// is replaced and the dictionary entry is moved to the usage's new Path. The
        /// cross-reference entry is then moved to the new member with the same RefId and uid, and
        /// the storage is marked dirty.
        /// </summary>
        void IAddOnDataContainer.ReplaceMemberIDWithIndices(IMember m, string oldUsagePath, string newMemberPath)
        {
            IStructuralConstant constant = this.Data[oldUsagePath];
            StructuralConstant.Usage usage = constant.GetUsage(oldUsagePath);
            String oldMemberPath = usage.GetMemberPath();
            usage.ReplaceMemberPath(newMemberPath);

            this.Data.Remove(oldUsagePath);
            this.Data.Add(usage.Path, constant);

            // remove XRefEntry
            XRefUtilities.RemoveXRefEntry(Declaration, new MemberID(oldMemberPath), constant.RefId, usage.UId);
            // create new XRefEntry
            XRefUtilities.CreateXRefEntry(Declaration, new MemberID(newMemberPath), constant.RefId, usage.UId);
            StorageRootPart.SetDirty();
        }

        /// <summary>
        /// Drops the last ":" suffix before delegating. The path must contain a colon, because
        /// Remove with -1 throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetStartingPathWithoutIndices(string path)
        {
            int pos = path.LastIndexOf(':');
            path = path.Remove(pos);
            return AddOnDataSupport.GetStartingPathWithoutIndices(path);
        }

        public IRemappingDataContainer CreateRemappingContainer()
        {
            // No remapping container exists for structural constants.
            return null;
        }

        public IAddOnDataContainer<IStructuralConstant> GetCurrentContainer()
        {
            // Returns the manager registered on the storage manager, not necessarily this
            // instance.
            return (IAddOnDataContainer<IStructuralConstant>)StorageManager.StructuralConstantManager;
        }

        public IDisposable DisableEventing()
        {
            // There is no eventing to suspend, so a do-nothing disposable is returned.
            return OnDispose.DoNothing();
        }

        public void SetData(IMember member, IStructuralConstant data)
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Rebuilds state while loading without registering anything. The constant is reused by
        /// RefId or created with a kind taken from the display: "#" gives local, double quotes give
        /// global, anything else gives Undef. Unlike CreateUsage, it writes no cross-reference
        /// entry, marks nothing dirty and sends no symbol notification. The usage is added to the
        /// constant only if it is missing, but the dictionary entry is always added.
        /// </summary>
        public void LoadFromV13Storage(string display, string value, int refId, int uid, string usagePath)
        {
            IStructuralConstant constant = GetConstantByRefId(refId);
            if (constant == null)
            {
                ConstantKind constantKind;
                if (display.StartsWith("#"))
                {
                    constantKind = ConstantKind.LocalConstant;
                }
                else if (display.IsDoubleQuoted())
                {
                    constantKind = ConstantKind.GlobalConstant;
                }
                else
                {
                    constantKind = ConstantKind.Undef;
                }
                constant = new StructuralConstant(StorageRootPart, refId, display, value, constantKind);
                m_ConstantList.Add(constant);
            }

            if (!constant.HasUsage(usagePath))
            {
                constant.AddUsage(usagePath, uid);
            }

            m_UsagesDictionary.Add(usagePath, constant);
        }

        private static bool IsStringLengthIndex(int index)
        {
            return index == 20;
        }
    }

}
