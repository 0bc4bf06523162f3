/*
 * Sends cross-reference entries for PLC blocks, interfaces and tags to the XRef data source
 * service loaded for a core object, and filters out requests that must not reach it. Public static
 * methods forward to protected virtual Impl methods on one shared, lazily created instance, which
 * a subclass can replace through the protected Instance setter. Add and delete requests first pass
 * a chain of private checks: source object, working-context scope, reference object,
 * source/reference pairing, temporary location, unsupported types and missing member paths.
 * ReaddLocation deletes and then adds the same entry, and the sync methods switch a working
 * context's database synchronization state.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.EAMTZAcs.ReferenceData;
using Siemens.Automation.XRef.BL.Common;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Automation.DomainModel.BlockReference.IEC61131;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.Internal.Block;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Core;
using Siemens.Welrator.PlcLanguages.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.CrossReference.StateAndBehaviour;
using Siemens.Welrator.PlcLanguages.Crossreference.Common;
using Siemens.Welrator.PlcLanguages.IEC61131Interface.UniqueIdGeneration;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    public class XRefDataSourceServiceCoordinator
    {
        /// <summary>
        /// Stays null until Instance is first read or a replacement is assigned.
        /// </summary>
        private static XRefDataSourceServiceCoordinator s_Instance = null;
        /// <summary>
        /// Every public static entry point goes through this property, so assigning a subclass here
        /// redirects all calls to its overrides. Assigning null makes the next read create a fresh
        /// default instance.
        /// </summary>
        protected static XRefDataSourceServiceCoordinator Instance
        {
            get
            {
                return s_Instance ?? (s_Instance = new XRefDataSourceServiceCoordinator());
            }
            set { s_Instance = value; }
        }

        /// <summary>
        /// The caller owns the returned transaction object and disposes it.
        /// </summary>
        public static IDisposable OpenTransaction(ICoreObject anyCoreObject)
        {
            return Instance.OpenTransactionImpl(anyCoreObject);
        }

        /// <summary>
        /// If the Impl's validity checks reject the pair, nothing is recorded and the caller gets
        /// no signal that the location was skipped.
        /// </summary>
        public static void AddLocation(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType,
            Automation.XRef.Data.UsageKind usageKind, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            Instance.AddLocationImpl(sourceObject, referenceObject, relationType, usageKind, updateContext);
        }

        public static void DeleteLocation(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType,
            Automation.XRef.Data.UsageKind usageKind, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            Instance.DeleteLocationImpl(sourceObject, referenceObject, relationType, usageKind, updateContext);
        }

        public static void DeleteSourceEntryWithLocation(XrefSourceObjectDescription sourceObject, Automation.XRef.Data.XRefObjectType referenceXRefObjectType, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            Instance.DeleteSourceEntryWithLocationImpl(sourceObject, referenceXRefObjectType, updateContext);
        }

        /// <summary>
        /// When recreateDatabase is true only the add step runs; otherwise the existing entry is
        /// deleted first.
        /// </summary>
        public static void ReaddLocation(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType,
            Automation.XRef.Data.UsageKind usageKind, Boolean recreateDatabase, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            Instance.ReaddLocationImpl(sourceObject, referenceObject, relationType, usageKind, recreateDatabase, updateContext);
        }

        public static void FillUsages(ICoreObject sourceObject)
        {
            Instance.FillUsagesImpl(sourceObject);
        }

        public static void RemoveAllUsages(ICoreObject sourceObject)
        {
            Instance.RemoveAllUsagesImpl(sourceObject);
        }

        public static IList<CrossRefLocation> GetMatchingXrefLocations(int netid, int uid, IEnumerable<CrossRefLocation> xrefLocations)
        {
            return Instance.GetMatchingXrefLocationsImpl(netid, uid, xrefLocations);
        }

        public static ICoreObject LookupDbBlockByDbRefId(IBaseIdentManager identManager, int dbRefId)
        {
            return Instance.LookupDbBlockByDbRefIdImpl(identManager, dbRefId);
        }

        public static IMember LookupInterfaceMemberByUid(IBaseIdentManager identManager, uint uid)
        {
            return Instance.LookupInterfaceMemberByUidImpl(identManager, uid);
        }

        /// <summary>
        /// Pair this with EnableXRefSync, which puts the state back to Synchronize.
        /// </summary>
        public static void DisableXRefSync(IWorkingContext workingContext)
        {
            Instance.DisableXRefSyncImpl(workingContext);
        }

        public static void EnableXRefSync(IWorkingContext workingContext)
        {
            Instance.EnableXRefSyncImpl(workingContext);
        }

        // Implementation Methods
        protected virtual IDisposable OpenTransactionImpl(ICoreObject anyCoreObject)
        {
            // The service is looked up again from the given object on every call rather than
            // cached here.
            return IecplXRefSupportUtil.LoadXRefDataSourceService(anyCoreObject).GetTransaction();
        }

        protected virtual void AddLocationImpl(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType, Automation.XRef.Data.UsageKind usageKind, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            // Add and delete share the same IsValid filter, so a pair rejected for adding is also
            // never deleted through this path.
            if (IsValid(sourceObject, referenceObject, relationType))
            {
                IecplXRefSupportUtil.LoadXRefDataSourceService(sourceObject.CoreObject).AddLocation(sourceObject, referenceObject, relationType, usageKind, updateContext);
            }
        }

        protected virtual void DeleteLocationImpl(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType, Automation.XRef.Data.UsageKind usageKind, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            if (IsValid(sourceObject, referenceObject, relationType))
            {
                IecplXRefSupportUtil.LoadXRefDataSourceService(sourceObject.CoreObject).DeleteLocation(sourceObject, referenceObject, relationType, usageKind, updateContext);
            }
        }

        /// <summary>
        /// Runs the source-side subset of the IsValid checks in the same order. No reference object
        /// is involved, so the reference and pairing checks are skipped, and only the object type
        /// of the references to remove is passed on.
        /// </summary>
        protected virtual void DeleteSourceEntryWithLocationImpl(XrefSourceObjectDescription sourceObject, Automation.XRef.Data.XRefObjectType referenceXRefObjectType, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            if (!IsValidSourceObject(sourceObject))
            {
                return;
            }

            if (sourceObject != null && !IsValidWorkingContext(sourceObject.CoreObject))
            {
                return;
            }

            // Technology object data blocks skip the net/uid part of the temporary-ident test; for
            // them only access kind and Hidden are checked.
            bool hasNoIdPath = sourceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplTechnologyObjectDataBlock;

            // A source without a location skips the temporary-ident test entirely.
            if (sourceObject.Location.HasValue)
            {
                if (IsTemporaryIdent(sourceObject.Location.Value, hasNoIdPath))
                {
                    return;
                }
            }

            if (!IsSupported(sourceObject))
            {
                return;
            }

            if (!HasValidInterfaceData(sourceObject))
            {
                return;
            }

            IecplXRefSupportUtil.LoadXRefDataSourceService(sourceObject.CoreObject).DeleteSourceEntryWithLocation(sourceObject, referenceXRefObjectType, updateContext);
        }

        protected virtual void ReaddLocationImpl(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType, Automation.XRef.Data.UsageKind usageKind, Boolean recreateDatabase, XRefUpdateContext updateContext = XRefUpdateContext.Edit)
        {
            // While the database is being recreated no delete runs and referenceObject may be
            // null. A null reference then reaches AddLocation and is rejected there by
            // IsValidReferenceObject, so nothing is added.
            if (!recreateDatabase)
            {
                if (referenceObject == null)
                {
                    throw new ArgumentNullException("referenceObject");
                }

                // Both steps call the public static wrappers, so they run through Instance and its
                // overridable Impl methods.
                DeleteLocation(sourceObject, referenceObject, relationType, usageKind, updateContext);
            }

            AddLocation(sourceObject, referenceObject, relationType, usageKind, updateContext);
        }

        protected virtual void FillUsagesImpl(ICoreObject sourceObject)
        {
            // Rebuilds the usages of the object and asks the service to synchronize its
            // ident-based XRef locations.
            IecplXRefSupportUtil.LoadXRefDataSourceService(sourceObject).FillUsages(sourceObject, XrefModelChangeSynchronizeTypes.SynchronizeIdentXRefLocations);
        }

        protected virtual void RemoveAllUsagesImpl(ICoreObject sourceObject)
        {
            IecplXRefSupportUtil.LoadXRefDataSourceService(sourceObject).RemoveObject(sourceObject);
        }

        /// <summary>
        /// Linear filter that keeps, in input order, the locations whose UId and NetId both match.
        /// For example, netid 3 and uid 7 keep only entries with NetId 3 and UId 7. When nothing
        /// matches, the result is an empty list, not null.
        /// </summary>
        protected virtual IList<CrossRefLocation> GetMatchingXrefLocationsImpl(int netid, int uid, IEnumerable<CrossRefLocation> xrefLocations)
        {
            if (xrefLocations == null)
            {
                throw new ArgumentNullException("xrefLocations");
            }

            var refsms14248225 = new List<CrossRefLocation>();
            foreach (CrossRefLocation refLoc in xrefLocations)
            {
                if (refLoc.UId == uid &&
                    refLoc.NetId == netid)
                {
                    refsms14248225.Add(refLoc);
                }
            }

            return refsms14248225;
        }

        /// <summary>
        /// Resolves the ident with that id and returns its block only when the ident is an
        /// IDBBlock; any other kind of ident yields null.
        /// </summary>
        protected virtual ICoreObject LookupDbBlockByDbRefIdImpl(IBaseIdentManager identManager, int dbRefId)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            IDBBlock dbBlockIdent = identManager.Get(dbRefId) as IDBBlock;
            if (dbBlockIdent == null)
            {
                return null;
            }

            return ((ITypeOperand)dbBlockIdent).GetBlock();
        }

        /// <summary>
        /// Maps an XRef uid back to an interface member. It builds a data view of the context
        /// object's block interface, asks the interface editor support for the uid's navigation
        /// path, and then finds the member by that path. Each step that finds nothing returns null
        /// instead of throwing.
        /// </summary>
        protected virtual IMember LookupInterfaceMemberByUidImpl(IBaseIdentManager identManager, uint uid)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            // The ident manager's external context supplies the object whose block interface is
            // searched.
            var iecplObject = identManager.ExternalContext.ContextBL;
            if (iecplObject == null)
            {
                return null;
            }

            var memberDataView = iecplObject.BlockInterface.CreateDataView(ViewElements.AllWithoutFlatDereference);
            var memberRoot = memberDataView.GetService<IInterfaceEditorSupport>();
            if (memberRoot == null)
            {
                return null;
            }

            string refInfoPath = memberRoot.GetNavigationPathFromXRefUId(uid);
            if (refInfoPath != null)
            {
                IMember member = memberDataView.Find(new MemberID(refInfoPath));
                // A member found without a MemberID or an IdPath counts as not found.
                if (member == null || member.MemberID == null || member.MemberID.IdPath == null)
                {
                    return null;
                }

                return member;
            }

            return null;
        }

        protected virtual void DisableXRefSyncImpl(IWorkingContext workingContext)
        {
            // A null context is ignored rather than rejected.
            if (workingContext != null)
            {
                IecplXRefSupportUtil.LoadXRefDataBaseSynchronizationService(workingContext)
                    .SetSynchronizationState(XRefDataBaseSynchronizationState.RecreateDatabase);
            }
        }

        protected virtual void EnableXRefSyncImpl(IWorkingContext workingContext)
        {
            if (workingContext != null)
            {
                IecplXRefSupportUtil.LoadXRefDataBaseSynchronizationService(workingContext).SetSynchronizationState(XRefDataBaseSynchronizationState.Synchronize);
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: source object, scope, reference
        /// object, forbidden pairings, temporary location, SFB and system data types, then member
        /// paths on both sides.
        /// </summary>
        private bool IsValid(XrefSourceObjectDescription sourceObject, XrefObjectDescription referenceObject,
            Automation.XRef.Data.XRefRelationType relationType)
        {
            // The order matters here, because IsValidSourceObject returns false for a null source
            // before CoreObject is read.
            if (!IsValidSourceObject(sourceObject) ||
                !IsValidWorkingContext(sourceObject.CoreObject) ||
                !IsValidReferenceObject(referenceObject))
            {
                return false;
            }

            if (!IsValidSourceAndReference(sourceObject, referenceObject, relationType))
            {
                return false;
            }

            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }

            bool hasNoIdPath = sourceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplTechnologyObjectDataBlock;

            if (sourceObject.Location.HasValue)
            {
                if (IsTemporaryIdent(sourceObject.Location.Value, hasNoIdPath))
                {
                    return false;
                }
            }

            // Both sides must pass; one unsupported side drops the whole entry.
            if (!IsSupported(sourceObject) ||
                !IsSupported(referenceObject))
            {
                return false;
            }

            if (!HasValidInterfaceData(sourceObject) ||
                !HasValidInterfaceData(referenceObject))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A source whose location is in network 0 must carry a member id path. For example, NetId
        /// 0 with an empty path is rejected, while NetId 2 with an empty path passes. A source
        /// without a location always passes.
        /// </summary>
        private bool HasValidInterfaceData(XrefSourceObjectDescription sourceObject)
        {
            if (sourceObject.Location.HasValue)
            {
                if (sourceObject.Location.Value.NetId == 0 &&
                    IecplXRefSupportUtil.IsMemberIdPathNullOrEmpty(sourceObject.MemberIdPath))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only member-type references need a member id path; block-level references pass
        /// regardless.
        /// </summary>
        private bool HasValidInterfaceData(XrefObjectDescription referenceObject)
        {
            if (IecplXRefSupportUtil.IsMemberType(referenceObject.ObjectType) &&
                IecplXRefSupportUtil.IsMemberIdPathNullOrEmpty(referenceObject.MemberIdPath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects SFB code blocks and system data types; every other object type passes.
        /// </summary>
        private bool IsSupported(XrefObjectDescription objectDescription)
        {
            return objectDescription.ObjectType != (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplCodeBlockSFB &&
                   objectDescription.ObjectType != (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplSystemDataType;
        }

        /// <summary>
        /// Rejects null, deleting, deleted or TRef core objects. An object with a linked
        /// instruction type is then accepted only if its subtype starts with neither SFB nor SFC;
        /// objects without one skip the subtype test.
        /// </summary>
        private bool IsValidReferenceObject(XrefObjectDescription referenceObject)
        {
            if (referenceObject == null || referenceObject.CoreObject == null || referenceObject.CoreObject.IsDeleting ||
                referenceObject.CoreObject.IsDeleted || referenceObject.CoreObject.IsTRef)
            {
                return false;
            }

            return !IecplXRefSupportUtil.HasLinkedInstructionType(referenceObject.CoreObject)
                   || (!referenceObject.CoreObject.GetAttributeSet<ICoreAttributes>().Subtype.StartsWith("SFB") &&
                       !referenceObject.CoreObject.GetAttributeSet<ICoreAttributes>().Subtype.StartsWith("SFC"));
        }

        /// <summary>
        /// Rejects these pairings: a Call from a data block or code-block member to an FC, any
        /// reference to an OB, and a Call from a technology object data block to a user data type.
        /// </summary>
        private bool IsValidSourceAndReference(XrefSourceObjectDescription sourceObject,
            XrefObjectDescription referenceObject, Automation.XRef.Data.XRefRelationType relationType)
        {
            if (sourceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplDataBlock &&
                referenceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplCodeBlockFC &&
                relationType == Automation.XRef.Data.XRefRelationType.Call)
            {
                return false;
            }

            if (sourceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplCodeBlockMember &&
                referenceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplCodeBlockFC &&
                relationType == Automation.XRef.Data.XRefRelationType.Call)
            {
                return false;
            }

            if (referenceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplCodeBlockOB)
            {
                return false;
            }

            if (sourceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplTechnologyObjectDataBlock &&
                referenceObject.ObjectType == (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.IecplUserDataType
                && relationType == Automation.XRef.Data.XRefRelationType.Call)
            {
                return false;
            }

            // An unspecified reference type is kept only when the source has a non-null member id
            // path and no location in a nonzero network. For example, no location or NetId 0 with
            // a path passes, while NetId 5 fails.
            if (referenceObject.ObjectType == Automation.XRef.Data.XRefObjectType.Unspecified)
            {
                if (sourceObject.Location.HasValue && sourceObject.Location.Value.NetId != 0 ||
                    sourceObject.MemberIdPath == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts only a source with a known object type whose core object exists, is not being
        /// deleted, is not a TRef, and is a code block, data block, user type, tag or instruction
        /// proxy. The same SFB/SFC subtype rule as for references then applies.
        /// </summary>
        private bool IsValidSourceObject(XrefSourceObjectDescription sourceObject)
        {
            if (sourceObject == null)
            {
                return false;
            }

            if (sourceObject.ObjectType == Automation.XRef.Data.XRefObjectType.Unspecified)
            {
                return false;
            }

            if (sourceObject.CoreObject == null || sourceObject.CoreObject.IsDeleting || sourceObject.CoreObject.IsTRef)
            {
                return false;
            }

            if (!sourceObject.CoreObject.IsTypeOf(CodeBlockData.FullName)
                && !sourceObject.CoreObject.IsTypeOf(DataBlockData.FullName)
                && !sourceObject.CoreObject.IsTypeOf(UserTypeData.FullName)
                && !sourceObject.CoreObject.IsTypeOf(EAMTZTagData.FullName)
                && !sourceObject.CoreObject.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                return false;
            }

            return !IecplXRefSupportUtil.HasLinkedInstructionType(sourceObject.CoreObject)
                   || (!sourceObject.CoreObject.GetAttributeSet<ICoreAttributes>().Subtype.StartsWith("SFB") &&
                       !sourceObject.CoreObject.GetAttributeSet<ICoreAttributes>().Subtype.StartsWith("SFC"));
        }

        /// <summary>
        /// Only objects whose working context scope is exactly Project or Conversion get XRef
        /// entries; a null or any other scope is rejected.
        /// </summary>
        private bool IsValidWorkingContext(ICoreObject referencedBlock)
        {
            string scope = referencedBlock.GetWorkingContext().Scope;
            if (scope == null)
            {
                return false;
            }

            switch (scope)
            {
                case "Project":
                case "Conversion":
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// A location is temporary when its access kind is DeclarationOnly or NoneDefault, or when
        /// it is hidden. Unless skipUidCheck is set, the net/uid pair is also tested.
        /// </summary>
        private bool IsTemporaryIdent(CrossRefLocation xrefLocation, bool skipUidCheck)
        {
            bool isTemporaryIdent = xrefLocation.AccessKind == CrossRefAccessKind.DeclarationOnly ||
                                    xrefLocation.AccessKind == CrossRefAccessKind.NoneDefault ||
                                    xrefLocation.Hidden;

            if (skipUidCheck)
            {
                return isTemporaryIdent;
            }

            isTemporaryIdent = isTemporaryIdent || IsTemporaryIdent(xrefLocation.NetId, xrefLocation.UId);
            return isTemporaryIdent;
        }

        /// <summary>
        /// A uid defined in ReservedUId, or a negative netId, marks the pair as temporary, with the
        /// single exception of netId -1 with uid 8. For example, netId -3 is temporary whatever the
        /// uid, netId -1 with uid 8 is not, and netId 4 with a uid outside ReservedUId is not.
        /// </summary>
        private bool IsTemporaryIdent(int netId, int uid)
        {
            bool isReserved =
                Enum.IsDefined(typeof (ReservedUId),
                    uid);

            bool isArtificial = netId < 0;

            return !IsReservedNetIdUIdCombination(netId, uid) && (isArtificial || isReserved);
        }

        private bool IsReservedNetIdUIdCombination(int netId, int uId)
        {
            if (netId == -1 && uId == 8)
            {
                return true;
            }

            return false;
        }
    }
}
