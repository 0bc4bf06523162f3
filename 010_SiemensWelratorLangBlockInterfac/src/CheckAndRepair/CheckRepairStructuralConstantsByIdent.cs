/*
 * For one declaration at a time, each structural constant is compared with the ident its RefId
 * resolves to: its usages' cross-reference locations and access kinds, duplicate usage UIds, its
 * display text and value, and a same-named member in the constant section for locally scoped
 * constants. Every mismatch is logged. In check mode a mismatch sets Result to false, and in
 * repair mode it is corrected in place instead. CheckRepair stores the declaration, manager, mode
 * and result in properties that all helpers read, so the helpers only work after CheckRepair has
 * set them. Member paths affected by repaired values are collected during the scan and updated in
 * one pass at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Public.Block;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    internal sealed class CheckRepairStructuralConstantsByIdent
    {
        #region Properties

        private IDeclaration Declaration { get; set; }
        private IStructuralConstantManager StructuralConstantManager { get; set; }
        private IdentUtility IdentUtility { get; } = new IdentUtility();
        /// <summary>
        /// When true, mismatches are corrected and Result stays unchanged; when false, they only
        /// clear Result.
        /// </summary>
        private bool Repair { get; set; }
        /// <summary>
        /// Set to true at the start of each call; only the check-mode branches set it to false.
        /// </summary>
        private bool Result { get; set; }
        /// <summary>
        /// A set, so a member used by several repaired constants is updated only once in
        /// UpdateInvalidMember.
        /// </summary>
        private readonly HashSet<string> m_InvalidMembers = new HashSet<string>();
        private IList<IMember> m_ConstantMember;
        /// <summary>
        /// Built lazily on first access from the constant section of a fresh structural view; if
        /// that section is absent, an empty list is used. CheckRepair resets it to null so each
        /// call reads the current declaration.
        /// </summary>
        private IEnumerable<IMember> ConstantMember => m_ConstantMember ?? (m_ConstantMember = MemberViewUtils.GetSection((IMemberContainer)Declaration.CreateStructuralView(ViewElements.OmsSWithDataOffset), Siemens.Welrator.Lang.Model.Idents.Section.Constant.ToInterfaceSection(), true)?.Children ?? (IList<IMember>)new List<IMember>());

        #endregion

        #region Fields

        private readonly IConsistencyLogger m_Logger;
        private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

        #endregion

        #region Constructors

        public CheckRepairStructuralConstantsByIdent(IVersionElementWorkflowHandler versionElementWorkflowHandler, IConsistencyLogger logger)
        {
            m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        #endregion

        #region Methods

        public bool CheckRepair(IDeclaration declaration, bool repair)
        {
            Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
            // Instance DBs and declarations without structural constants are reported as
            // consistent without scanning.
            if (Declaration.IsInstanceDB)
            {
                return true;
            }
            StructuralConstantManager = Declaration.StorageManager.StructuralConstantManager;
            if (!StructuralConstantManager.HasConstants)
            {
                return true;
            }
            Repair = repair;
            Result = true;
            // State left over from a previous call must be cleared before the scan starts.
            m_InvalidMembers.Clear();
            m_ConstantMember = null;

            using (var mgr = Declaration.RegisterIdentManager())
            {
                foreach (var constant in StructuralConstantManager.Constants)
                {
                    var ident = mgr.Get(constant.RefId, false);
                    if (ident == null)
                    {
                        // A constant whose ident cannot be found is logged and skipped without
                        // affecting Result.
                        m_Logger.LogMissingIdent("structural constant " + constant.Display, constant.RefId);
                        continue;
                    }
                    // One per constant, so the duplicate check in CheckRepairUsages compares only
                    // the UIds of this constant's usages.
                    var usagesByUId = new Dictionary<int, IList<StructuralConstant.Usage>>();
                    CheckRepairUsages(constant, ident, usagesByUId);
                    // Usages are checked even for an invalid ident, but value and local member
                    // comparison need a valid one.
                    if (IdentUtility.IsInvalid(ident))
                    {
                        continue;
                    }
                    CheckRepairValue(constant, ident);
                    CheckRepairLocalMember(constant, ident);
                }

                // Member updates wait until every constant is processed, so each affected member
                // changes only once.
                if (Repair)
                {
                    UpdateInvalidMember();
                }
                return Result;
            }
        }

        private void UpdateInvalidMember()
        {
            // The root part is marked dirty on every repair run, even when no member path
            // resolves.
            Declaration.RootPart.SetDirty(true);
            var addOnDataContainer = (IAddOnDataContainer)StructuralConstantManager;
            var anyChanges = false;
            foreach (var memberPath in m_InvalidMembers)
            {
                // Paths that no longer resolve to a Member are ignored.
                if (!(addOnDataContainer.FindMemberByPath(memberPath) is Member member))
                {
                    continue;
                }
                member.GetLine().OnStructuralConstantChange(member, false);
                anyChanges = true;
            }
            if (anyChanges)
            {
                // A free version element is acquired only if at least one member was actually
                // updated.
                m_VersionElementWorkflowHandler.GetFreeVersionElement(Declaration.StorageManager, null, false);
            }
        }

        private void CheckRepairLocalMember(IStructuralConstant constant, IIdent ident)
        {
            // Only locally scoped constants have a counterpart in the constant section, found by
            // the ident's name, with the first match winning.
            if (!constant.HasLocalScope)
            {
                return;
            }
            var member = ConstantMember.FirstOrDefault(x => x.Name == ident.Name);
            if (member == null)
            {
                return;
            }
            if (HasSameValue(member.GetValue(ValueSource.Declaration), ident))
            {
                return;
            }
            // In repair mode the member takes the ident's value; otherwise the check fails.
            m_Logger.LogMemberInConstantSectionInconsistentWithIdent("Value", member.Name, member.GetValue(ValueSource.Declaration), ident.GetNormalizedIntegerValue(),
                Repair);
            if (Repair)
            {
                member.SetValue(ident.GetValue(), true);
            }
            else
            {
                Result = false;
            }
        }

        private void CheckRepairValue(IStructuralConstant constant, IIdent ident)
        {
            var correct = true;
            // Named values are compared with the ident's fully qualified name, and other constants
            // with its plain display.
            var identDisplayName = constant.ConstantKind == ConstantKind.NamedValue
                ? ((IIdentDisplay)ident).GetFullyQualifiedName(true)
                : ident.GetDisplay();
            if (constant.Display != identDisplayName)
            {
                m_Logger.LogStructConstantInconsistentWithIdent("Display", constant.Display, constant.RefId, constant.Display, identDisplayName, Repair);
                correct = false;
            }
            // The value is compared only when the ident is an integer constant.
            if (ident.IsIntegerConstant(out var _) && !HasSameValue(constant, ident))
            {
                m_Logger.LogStructConstantInconsistentWithIdent("Value", constant.Display, constant.RefId, constant.Value, ident.GetNormalizedIntegerValue(), Repair);
                correct = false;
            }
            if (correct)
            {
                return;
            }
            if (Repair)
            {
                // After the constant is refreshed from the ident, every usage's member path is
                // queued so those members follow the new value.
                constant.UpdateFromIdent();
                constant.Usages.ForEach(usage => m_InvalidMembers.Add(usage.GetMemberPath()));
            }
            else
            {
                Result = false;
            }
        }

        private bool HasSameValue(IStructuralConstant constant, IIdent ident)
        {
            var identValue = ident.GetValue();
            var constantValue = constant.Value;
            // Two empty values count as equal, and one empty value against a non-empty one is a
            // mismatch.
            if (constantValue.IsNullOrEmpty())
            {
                return identValue.IsNullOrEmpty();
            }
            return !identValue.IsNullOrEmpty() && HasSameValue(constantValue, ident);
        }

        private bool HasSameValue(string constantValue, IIdent ident)
        {
            // A case-insensitive text match is tried first. Otherwise the constant's text is
            // parsed with the declaration's syntax checker as the ident's constant type and
            // compared with the ident's init info.
            if (constantValue.Equals(ident.GetValue(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            var syntaxChecker = Siemens.Welrator.Lang.BlockInterface.Common.ValueUtilities.GetSyntaxCheck(Declaration);
            // A failed parse or a null result counts as different.
            return syntaxChecker.InitValue(constantValue, ident.GetConstantType(), out var valueOfConstantString, false) && valueOfConstantString != null &&
                   valueOfConstantString.Equals(ident.GetInitInfo());
        }

        private void CheckRepairUsages(IStructuralConstant constant, IIdent ident, Dictionary<int, IList<StructuralConstant.Usage>> usagesByUId)
        {
            var memberPathChanged = false;
            foreach (var usage in constant.Usages)
            {
                var location = ident.GetXRefLocation(usage.UId);
                // A location with a different UId means the ident has no location for this usage.
                // It is logged and, in repair mode, re-added with an access kind derived from the
                // path, and it never affects Result. Such usages are left out of the duplicate
                // grouping below.
                if (location.UId != usage.UId)
                {
                    m_Logger.LogMissingXRefLocation("structural constant", constant.RefId, usage.UId, usage.Path, true);
                    if (Repair)
                    {
                        var newLocation = new CrossRefLocation(GetAccessKind(usage), 0, string.Empty, 0, 0, usage.UId, false);
                        ident.AddLocation(newLocation);
                    }
                    continue;
                }
                CheckRepairAccessKind(usage, ident, location);
                // Usages are grouped by UId, so any group with more than one entry holds
                // duplicates.
                if (usagesByUId.ContainsKey(usage.UId))
                {
                    usagesByUId[usage.UId].Add(usage);
                }
                else
                {
                    usagesByUId.Add(usage.UId, new List<StructuralConstant.Usage> { usage });
                }
            }

            foreach (var usages in usagesByUId)
            {
                var usagesWithSameUId = usages.Value;
                if (usagesWithSameUId.Count <= 1)
                {
                    continue;
                }
                m_Logger.LogStructConstantWithDuplicatedUIdsInUsages("Usages", constant.Display, usages.Key, Repair);
                if (Repair)
                {
                    memberPathChanged = true;
                    AssignNewUIds(constant, usagesWithSameUId);
                }
                else
                {
                    Result = false;
                }
            }
            if (memberPathChanged)
            {
                // The storage root is marked dirty only when new UIds were assigned.
                Declaration.StorageManager.Root.SetDirty(true);
            }
        }

        private void CheckRepairAccessKind(StructuralConstant.Usage usage, IIdent ident, CrossRefLocation location)
        {
            var accessKind = GetAccessKind(usage);
            if (accessKind == location.AccessKind)
            {
                return;
            }
            m_Logger.LogWrongXRefAccessKind("structural constant", ident.RefId, location.UId, usage.Path, Repair);
            if (Repair)
            {
                // The existing location is updated with the access kind derived from the usage
                // path.
                location.AccessKind = accessKind;
                ident.UpdateLocation(location);
            }
            else
            {
                Result = false;
            }
        }

        private CrossRefAccessKind GetAccessKind(StructuralConstant.Usage usage)
        {
            var bitOffset = -1;
            var memberPath = StructuralConstantManager.GetMemberPath(usage.Path);
            if (!memberPath.IsNullOrEmpty())
            {
                // For example, with a usage path "Data.Item.20" and a member path "Data.Item", one
                // separator character is skipped and "20" is parsed.
                int.TryParse(usage.Path.Substring(memberPath.Length + 1), out bitOffset);
            }
            // Only a trailing offset of exactly 20 after the member path counts as a use of the
            // reference value. A missing path or unparsable suffix leaves -1, a plain value use.
            return bitOffset != 20 ? CrossRefAccessKind.STRUCTURE_CONSTANT_VALUE_USE_LOC : CrossRefAccessKind.STRUCTURE_CONSTANT_REF_VALUE_USE_LOC;
        }

        private void AssignNewUIds(IStructuralConstant constant, IList<StructuralConstant.Usage> usagesToReplace)
        {
            using (var mgr = Declaration.RegisterIdentManager())
            {
                // Starting at index 1 lets the first usage keep its UId, while each later one is
                // removed and re-added under a freshly acquired UId. The old and new UIds are also
                // passed to the ident manager for cross-referencing.
                for (var i = 1; i < usagesToReplace.Count; i++)
                {
                    var usage = usagesToReplace[i];
                    constant.Usages.Remove(usage);
                    var uid = Declaration.AcquireNextFreeUid();
                    // Receiving the duplicated UId back would recreate the duplicate, so the
                    // method throws instead.
                    if (uid == usage.UId)
                    {
                        throw new BlockInterfaceException($"{Declaration}: Got the same UId, check used UIds and HighestIdentUId");
                    }
                    constant.AddUsage(usage.Path, uid);
                    mgr.AddAdditionalXRefLocation(constant.RefId, usage.UId, uid);
                }
            }
        }

        #endregion
    }
}
