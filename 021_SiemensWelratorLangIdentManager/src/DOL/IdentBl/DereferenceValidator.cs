/*
 * Checks the dereference flags (deRefReference, deRefArray) carried by structure path elements and
 * by chains of access objects. Path elements only have a syntactic check: deRefArray is allowed
 * only where the element has array indices. Depending on the caller, a failure either throws or is
 * silently accepted. For access objects, ValidateDerefFlagsForAccessObjects also walks the
 * resolved member tree upward from the found member, one step per access object. It compares each
 * object's flags with the reference type of the owning member and of the enclosing access object.
 * The result is the InvalidDeref and MissingDeref bits combined into an IdentStates value.
 */
using System;
using System.Linq;
using Siemens.Automation.CommonServices.Collections;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Adapter;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DataRetrieval;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BatchParser.DeclarationInterface.Enums;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.NamedValueTypesInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Internal.Declaration;
using Siemens.Welrator.PlcLanguages.Public.Internal.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.Internal.Shared;
using Siemens.Welrator.SwTarget.DOLExterns.Symbols;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class DereferenceValidator
    {
        /// <summary>
        /// A null path is accepted without checking. Otherwise every element is checked, and the
        /// first failure throws InvalidDerefInformationException.
        /// </summary>
        public void EnsureValidityOfPathElements(PathElement[] structurePath)
        {
            if (structurePath == null)
                return;
            if (!DoPathElementsContainsValidDerefInformation(structurePath))
                throw new InvalidDerefInformationException("StructurePath contains invalid deRef information. It is not allowed to use DeRefArray when there are no array indices.");
        }

        /// <summary>
        /// Used for ident types that take no deref at all. A null path passes, and any element with
        /// flags other than none throws.
        /// </summary>
        public void EnsureNoDerefInformation(PathElement[] structurePath)
        {
            if (structurePath == null)
                return;
            if (DoPathElementsContainDerefInformation(structurePath))
                throw new DereferenceNotSupportedException("StructurePath contains deRef information but this is not allowed for this ident type.");
        }


        /// <summary>
        /// Returns true as soon as one element has a flag other than none. A null or empty path
        /// gives false.
        /// </summary>
        public bool DoPathElementsContainDerefInformation(PathElement[] structurePath)
        {
            if (structurePath == null)
                return false;
            foreach (PathElement pathElement in structurePath)
            {
                if (DoPathElementContainsDerefInformation(pathElement))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0u, meaning no error bits, when there are no access objects or no resolved
        /// member. The array runs from index 0 (outermost) to the last element, whose member is
        /// foundMember.
        /// </summary>
        public IdentStates ValidateDerefFlagsForAccessObjects(IBaseAccessObject[] accessObjects, IMember foundMember)
        {
            if (accessObjects == null || accessObjects.Length == 0)
                return 0u;
            if (foundMember == null)
                return 0u;

            IdentStates derefErrors = 0u;

            IMember topMostMemberOfTopMostAccessObject = foundMember;
            // Walks from the innermost access object outward. The member cursor climbs the tree in
            // step with the loop, so each access object is validated against the member that owns
            // it.
            for (int index = accessObjects.Length - 1; index >= 0; index--)
            {
                IBaseAccessObject accessObject = accessObjects[index];

                // Builds a temporary PathElement to reuse the path-element rule. Indices are
                // cloned, and a null RefIdIndices stays null through the ?. operator.
                if (!DoPathElementContainsValidDerefInformation(new PathElement(
                    accessObject.Name, (int[])accessObject.RefIdIndices?.Clone(), accessObject.DerefFlagsValue)))
                    throw new InvalidDerefInformationException("StructurePath contains invalid deref information. It is not allowed to use DeRefArray when there are no array indices.");

                IMember topMostParentMemberOfAccessObject = GetTopMostParentMemberOfAccessObject(accessObject, topMostMemberOfTopMostAccessObject);

                // Only the outermost object has no enclosing access object. Every other object is
                // also checked against the object before it in the array.
                if (index == 0) // topmost
                    derefErrors |= ValidateDerefFlagsForAccessObject(accessObject, topMostParentMemberOfAccessObject);
                else //childs
                    derefErrors |= ValidateDerefFlagsForSubAccessObject(accessObject, accessObjects[index - 1], topMostParentMemberOfAccessObject);

                // Moves the cursor to the parent of this object's topmost member. If that parent
                // is not an IMember, the cursor becomes null, and later steps then treat the
                // parent as "not a reference".
                topMostMemberOfTopMostAccessObject = topMostParentMemberOfAccessObject?.Parent as IMember;
            }
            return derefErrors;
        }

        /// <summary>
        /// For an indexed access, the given member may be an array element. The loop climbs while
        /// the member's MemberID has a non-empty LastIndex. For a[1][2], it stops at the first
        /// ancestor without indices, which is the array member itself. Non-indexed accesses keep
        /// the member unchanged.
        /// </summary>
        private IMember GetTopMostParentMemberOfAccessObject(IBaseAccessObject accessObject, IMember currentMember)
        {
            if (!IsIndexed(accessObject))
                return currentMember;

            while (currentMember?.MemberID.LastIndex != null && currentMember.MemberID.LastIndex.Any())
                currentMember = currentMember.Parent as IMember;

            return currentMember;
        }

        /// <summary>
        /// Combines both checks, so one access object can report InvalidDeref and MissingDeref at
        /// the same time.
        /// </summary>
        private IdentStates ValidateDerefFlagsForAccessObject(IBaseAccessObject accessObject, IMember parentMember)
        {
            IdentStates derefErrors = 0u;
            if (ContainsInvalidDeref(accessObject, parentMember))
                derefErrors |= IdentStates.InvalidDeref;

            if (ContainsMissingDeref(accessObject, parentMember))
                derefErrors |= IdentStates.MissingDeref;

            return derefErrors;
        }

        private IdentStates ValidateDerefFlagsForSubAccessObject(IBaseAccessObject accessObject, IBaseAccessObject parentAccessObject, IMember parentMember)
        {
            IdentStates derefErrors = 0u;
            derefErrors |= ValidateDerefFlagsForAccessObject(accessObject, parentMember);

            if (IsDerefMissingAtParentAccessObject(parentAccessObject))
                derefErrors |= IdentStates.MissingDeref;

            return derefErrors;
        }

        /// <summary>
        /// If the enclosing access object has a reference type, it must itself carry the deref flag
        /// that fits its kind: deRefArray when indexed, deRefReference otherwise.
        /// </summary>
        private bool IsDerefMissingAtParentAccessObject(IBaseAccessObject parentAccessObject)
        {
            if (!IsReferenceType(parentAccessObject.Type))
                return false;

            if (IsIndexed(parentAccessObject))
                return !parentAccessObject.DerefFlagsValue.HasFlag(DerefFlags.deRefArray);

            return !parentAccessObject.DerefFlagsValue.HasFlag(DerefFlags.deRefReference);
        }

        /// <summary>
        /// A missing deref is reported only for an indexed access whose owning member is a
        /// reference that the object does not dereference with deRefReference.
        /// </summary>
        private bool ContainsMissingDeref(IBaseAccessObject accessObject, IMember parentMember)
        {
            if (!IsIndexed(accessObject))
                return false;

            if (!IsParentMemberOfTypeReference(parentMember))
                return false;

            return !accessObject.DerefFlagsValue.HasFlag(DerefFlags.deRefReference);
        }

        /// <summary>
        /// Each flag set on the object has its own condition, and the deref is invalid if either
        /// condition fails. deRefReference requires IsDerefPossible. deRefArray requires the
        /// object's own type to be a reference.
        /// </summary>
        private bool ContainsInvalidDeref(IBaseAccessObject accessObject, IMember parentMember)
        {
            if (accessObject.DerefFlagsValue == DerefFlags.none)
                return false;

            bool isDerefArrayConditionValid = true;
            bool isDerefReferenceConditionValid = true;

            if (accessObject.DerefFlagsValue.HasFlag(DerefFlags.deRefReference))
                isDerefArrayConditionValid = IsDerefPossible(accessObject, parentMember);

            if (accessObject.DerefFlagsValue.HasFlag(DerefFlags.deRefArray))
                isDerefReferenceConditionValid = IsReferenceType(accessObject.Type);

            return !isDerefArrayConditionValid || !isDerefReferenceConditionValid;
        }

        /// <summary>
        /// For an indexed access, the reference must be the owning member. For a plain access, it
        /// must be the object's own type.
        /// </summary>
        private bool IsDerefPossible(IBaseAccessObject accessObject, IMember parentMember)
        {
            if (IsIndexed(accessObject))
                return IsParentMemberOfTypeReference(parentMember);

            return accessObject.Type.TypeClass == TypeClass.REFERENCE;
        }

        private bool IsParentMemberOfTypeReference(IMember parentMember)
        {
            if (parentMember == null)
                return false;

            return parentMember.SplType.TypeClass == TypeClass.REFERENCE;
        }

        private bool IsReferenceType(ISplSwType type)
        {
            return type.TypeClass == TypeClass.REFERENCE;
        }

        private bool IsIndexed(IBaseAccessObject accessObject)
        {
            if (accessObject == null)
                return false;

            return accessObject.RefIdIndices != null && accessObject.RefIdIndices.Length > 0;
        }

        /// <summary>
        /// The &amp;= operator does not short-circuit, so every element is visited. An empty path
        /// yields true.
        /// </summary>
        private bool DoPathElementsContainsValidDerefInformation(PathElement[] structurePath)
        {
            bool valid = true;
            foreach (PathElement pathElement in structurePath)
            {
                valid &= DoPathElementContainsValidDerefInformation(pathElement);
            }
            return valid;
        }

        private bool DoPathElementContainsValidDerefInformation(PathElement pathElement)
        {
            if (!DoPathElementContainsDerefInformation(pathElement))
                return true;

            if (DoPathElementContainsInvalidDerefArray(pathElement))
                return false;

            return true;
        }



        private bool DoPathElementContainsDerefInformation(PathElement pathElement)
        {
            return pathElement.DerefFlagsValue != DerefFlags.none;
        }

        /// <summary>
        /// Invalid only when deRefArray is set and the element has no indices. For example,
        /// deRefArray with Indices of null or length 0 fails, while deRefArray with [3] passes.
        /// </summary>
        private bool DoPathElementContainsInvalidDerefArray(PathElement pathElement)
        {
            if (!pathElement.DerefFlagsValue.HasFlag(DerefFlags.deRefArray))
                return false;

            if (DoPathElementContainsIndexInformation(pathElement))
                return false;

            return true;
        }

        private bool DoPathElementContainsIndexInformation(PathElement pathElement)
        {
            return pathElement.Indices != null && pathElement.Indices.Length > 0;
        }


    }
}
