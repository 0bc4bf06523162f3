using System;
using System.Linq;
using OMSp_core_managed;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Idents.Ident2.IdentInstances;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    internal sealed class CheckRepairRuntimeIDs
    {
        /// <summary>
        /// Stops at the first problem, so only one state is reported even when several apply.
        /// </summary>
        public RIdConsistencyState Check(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }
            if (!BlockRequiresRIds(declaration))
            {
                return RIdConsistencyState.Ok;
            }
            var slots = declaration.RootPart.Data.StructRIdSlots;
            if (slots == null)
            {
                // Missing slots are acceptable only in a folder environment.
                return declaration.PLC.Environment == TargetEnvironment.Folder ? RIdConsistencyState.Ok : RIdConsistencyState.MissingSlots;
            }
            var duplicateSet = new PEHashSet<uint>();
            var members = CreateMemberView(declaration);

            foreach (var member in members.RecursiveAll<IMember>())
            {
                var typeData = (ITypeDataPrivate)member.TypeData;
                if (!MemberRequiresRId(typeData, declaration))
                {
                    continue;
                }
                var rid = typeData.GetCurrentRId();

                // is this type external? then we have to use the df-slot
                if (typeData.IsExternalType)
                {
                    // An index of 0 means the external type has no slot assigned, which is
                    // accepted.
                    if ((typeData.ArrayOfDtStructIndex != 0) && !slots[typeData.ArrayOfDtStructIndex])
                    {
                        return RIdConsistencyState.InvalidSlots;
                    }
                }
                else
                {
                    if (typeData.IsArray)
                    {
                        // if we are an array of dt, then we only need to keep a distinct RId in the slots, the base RId is not needed (because it is a runtime only type)
                        // all other array use the element rids that are known at compiletime
                        rid = typeData.GetElementTypeCurrentRId();
                    }
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    var basicStuctIndex = rid.StructIndex;
                    if (basicStuctIndex == 255)
                    {
                        // skip types of protected blocks (cannot derive the (5-bit) struct index from the type rid).
                        continue;
                    }
                    if (!slots[basicStuctIndex])
                    {
                        return RIdConsistencyState.InvalidSlots;
                    }
                }
                // RIds must be unique among the members that need one. Any repeat gives
                // DuplicatedRIds.
                if (!duplicateSet.Add((uint)rid))
                {
                    return RIdConsistencyState.DuplicatedRIds;
                }
            }

            return RIdConsistencyState.Ok;
        }

        public void Repair(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }
            var rootPart = declaration.RootPart;
            // Slots are rebuilt from scratch, so every qualifying member re-acquires its RId in
            // member order.
            rootPart.Data.StructRIdSlots = new RIdSlots();
            rootPart.SetDirty(true);

            // repair the RIds
            var members = CreateMemberView(declaration);
            foreach (var member in members.RecursiveAll<IMember>())
            {
                var line = member.GetLine();
                var typeData = line.TypeData;
                if (!MemberRequiresRId(typeData, declaration))
                {
                    continue;
                }
                if (typeData.IsExternalType)
                {
                    // A zero index forces external types to be assigned a new slot, since the old
                    // slots were discarded.
                    typeData.ArrayOfDtStructIndex = 0;
                }
                typeData.UpdateStructRId(rootPart);
                line.ContainingPart.SetDirty(true);
            }

            // With no slots allocated, nothing needs a new version element or a changed compile
            // state.
            if (!rootPart.Data.StructRIdSlots.HasSlots)
            {
                return;
            }

            var isTypeLibrary = declaration.CoreObject.IsInsideTypeLibrary();

            if (!isTypeLibrary)
            {
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(declaration.StorageManager, null, false);
            }

            // Resetting the timestamp to default and the compile state to interface-only lets the
            // next build recompile against the new RIds.
            declaration.BlockTimestamps.Set(Timestamps.BlockRidConsistent, default);
            declaration.BlockLogicObject.BuildInfo.CompileState = CompileArtefacts.InterfaceCompiled;

            var rootCoreObject = declaration.RootPart.PartCoreObject;
            if (isTypeLibrary || rootCoreObject.GetCoreAttributes().IsConstant)
            {
                VersionElementWorkflowHandler.Instance.SetBlockAttributesToInterfaceVersionRoot(declaration.CoreObject, rootCoreObject, true, "");
            }
        }

        private bool BlockRequiresRIds(IDeclaration declaration) => !declaration.IsClassicPLC && !declaration.IsInstanceDB && !declaration.IsLibraryBlockOrIDB;

        private bool MemberRequiresRId(ITypeDataPrivate typeData, IDeclaration declaration)
        {
            if (typeData.IsPlainStruct())
            {
                return true;
            }
            // Apart from plain structs, only arrays of Dt can need an RId.
            if (typeData.Kind != TypeDataKind.Dt || !typeData.IsArray)
            {
                return false;
            }

            // do we have an array of dt? for arrays of dt we have to check
            // whether the array has been converted into a runtime only type.
            if (typeData.ArrayOfDtStructIndex != 0)
            {
                return true;
            }
            var features = declaration.Features;

            // is this an array of non-persistent references? if yes then we cannot make a runtime only type out of this array (though it looks like it)
            if (typeData.IsReference && !features.SupportsNonPersistentReferenceTypes && !features.SupportsPersistentReferenceTypes)
            {
                return false;
            }
            // if the array has been converted into a runtime only type (it has become a struct), then the array of dt itself does not need a RId in the root table
            return !features.SimplifiedArrayRIdAllocation;
        }

        private Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberView CreateMemberView(IDeclaration declaration)
        {
            var members = declaration.GetService<IMemberStructuralView>();
            members.ViewElements = ViewElements.ConstructorParameters | ViewElements.Datatypes | ViewElements.Statics | ViewElements.OtherConstantContent | ViewElements.Parameters;

            return members;
        }
    }
}
