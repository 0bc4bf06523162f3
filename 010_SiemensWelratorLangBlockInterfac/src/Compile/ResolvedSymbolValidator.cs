/*
 * Flags block interface members whose type is, or contains, the ResolvedSymbol system data type
 * when it is reached through external types. The entry method first decides from the PLC and block
 * type whether a check applies. It then collects the root part's external types that are
 * ResolvedSymbol or use it somewhere in their own interfaces. Next it looks up each usage's member
 * in a structural view and validates it. Errors are stored on the declaration and added to the
 * compile result, and offsets are invalidated when a nested member is flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ErrorStore = Siemens.Welrator.Lang.BlockInterface.Core.ErrorStore;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;


namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Provides methods used during block interface compile to validate usage of resolved symbol inside blocks.
    /// </summary>
    internal class ResolvedSymbolValidator : IResolvedSymbolValidator
    {
        #region IResolvedSymbolValidator implementation

        void IResolvedSymbolValidator.CheckResolvedSymbolValidityInsideBlock(IDeclaration declaration, CompileResult result)
        {
            //block should be validated only if any external types are present
            if ((object)declaration == null)
                throw new ArgumentException("declaration");

            if (!IsCheckRequired(declaration))
                return;

            // When no external type leads to ResolvedSymbol, there is nothing to validate.
            var externalTypesHavingResolvedSymbol = GetExternalTypesHavingResolvedSymbol(declaration);
            if (externalTypesHavingResolvedSymbol.Count == 0) return;
            ValidateExternalTypes(declaration, result, externalTypesHavingResolvedSymbol);
        }

        #endregion

        #region private methods

        private void ValidateExternalTypes(IDeclaration declaration, CompileResult result,
            IList<IExternalType> externalTypesHavingResolvedSymbol)
        {
            // The view spans IO, in-out, static, temp and return positions, so members of usages
            // in any of these sections can be looked up by MemberID.
            var structuralView = declaration.ServiceProvider.CreateStructuralView(declaration,
                ViewElements.HierarchyPositionIO | ViewElements.HierarchyPositionParameterInOut |
                ViewElements.HierarchyPositionStaticTemp | ViewElements.HierarchyPositionStaticInludingStat |
                ViewElements.HierarchyPositionTemp | ViewElements.HierarchyPositionReturn |
                ViewElements.Datatype | ViewElements.InitialValue | ViewElements.Parameterattribute);

            var IsCemBlock = IsCreatedFromInvariantSource(declaration);
            // Blocks from the invariant source are never treated as symbolic-access-only, so their
            // remanent members are still validated.
            var isSymbolicAccessOnly = !IsCemBlock && declaration.SymbolicAccessOnly;

            foreach (var externalType in externalTypesHavingResolvedSymbol)
            {
                // Multi-instance FB external types are validated only for blocks created from the
                // invariant source; all other blocks skip them.
                if (externalType.IsMultiFB)
                {
                    if (!IsCemBlock) continue;
                }

                foreach (var usage in externalType.Usages)
                {
                    var member = structuralView.Find(usage.MemberID);

                    //skip further validation as it will lead to unnecessary error messages
                    var hasError = ((IMemberBase) member).GetErrors(MemberProperty.Type, false) != null;
                    // This return leaves the whole method, not just this usage, so the remaining
                    // usages and external types are not validated either.
                    if (hasError)
                        return;

                    //remanent/retained external types has accessing rights with symbolic info only
                    //so allowed in IDB
                    if (isSymbolicAccessOnly && member.Remanence != ParameterArea.NonRetain)
                        continue;

                    ValidateExternalTypesWithResolvedSymbolUsage(result, member, declaration);
                }
            }
        }

        private void ValidateExternalTypesWithResolvedSymbolUsage(CompileResult result, IMember member, IDeclaration declaration)
        {
            // In a data block, a member whose own type is ResolvedSymbol is flagged directly. Its
            // hierarchy is not walked and offsets are not invalidated.
            if (declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.DATA_BLOCK && IsMemberOfTypeResolvedSymbol(member))
            {
                ThrowDataTypeNotAllowedForMember(member, result, declaration);
                return;
            }

            var memberHierarchy = MemberUtilities.RecursiveAll<IMember>(member);

            foreach (var hierarchyMember in memberHierarchy)
            {
                // A null entry ends the walk, and any later members in the hierarchy are not
                // checked.
                if (hierarchyMember == null)
                    return;

                if (IsMemberOfTypeResolvedSymbol(hierarchyMember))
                {
                    ThrowDataTypeNotAllowedForMember(hierarchyMember, result, declaration);
                    // Each flagged member invalidates stored offsets when the declaration has
                    // them.
                    if (declaration.HasOffsets)
                        ((IDeclarationStorage)declaration).InvalidateOffsets(true, true);
                }
            }
        }

        private bool IsSystemDataTypeResolvedSymbol(LibBlockRef libBlockRef)
        {
            // Matches the library part name "ResolvedSymbol" with string.Equals, which is an
            // ordinal, case-sensitive comparison; a null reference returns false.
            return libBlockRef != null && libBlockRef.PartName.Equals("ResolvedSymbol");
        }

        private bool IsMemberOfTypeResolvedSymbol(IMember member)
        {
            var typeData = member.TypeData;
            // The member is flagged only when its type is a system data type and its library
            // reference names ResolvedSymbol.
            return typeData.IsSystemDataType() && IsSystemDataTypeResolvedSymbol(typeData.LibBlockRef);
        }

        private IList<IExternalType> GetExternalTypesHavingResolvedSymbol(IDeclaration declaration)
        {
            // The block's own logic object seeds the visited list, so the search does not descend
            // back into types whose business logic is this block.
            IList<IIECPLObject> dependingBlocks = new List<IIECPLObject>();
            if (declaration.BlockLogicObject != null)
                dependingBlocks.Add(declaration.BlockLogicObject);

            var retVal = new List<IExternalType>();
            foreach (var externalType in declaration.RootPart.ExternalTypeInstanceManager.ExternalTypes)
            {
                if (IsResolvedSymbolAvailableInsideExternalType(dependingBlocks, externalType))
                {
                    retVal.Add(externalType);
                }
            }

            return retVal;
        }

        /// <summary>
        /// A depth-first search over the external types in each external type's block interface. It
        /// returns true at the first ResolvedSymbol found. It returns false for types without
        /// business logic or whose interface is not an IDeclaration. dependingBlocks is shared
        /// across all calls and only grows, acting as the visited set. For example, if block A uses
        /// type B and B's interface holds an external type whose library reference is
        /// ResolvedSymbol, the recursive call on that type returns true, so B is collected.
        /// </summary>
        private bool IsResolvedSymbolAvailableInsideExternalType(IList<IIECPLObject> dependingBlocks, 
            IExternalType externalType)
        {
            //First check whether the external type is from system data type ResolvedSymbol
            if (IsSystemDataTypeResolvedSymbol(externalType.LibRef))
            {
                return true;
            }

            var blockLogic = externalType.BlockBusinessLogic;
            if (blockLogic == null)
            {
                return false;
            }

            var IDEBlock = blockLogic.BlockInterface as IDeclaration;
            if (IDEBlock == null)
            {
                return false;
            }

            foreach (var curExternalType in IDEBlock.RootPart.ExternalTypeInstanceManager.ExternalTypes)
            {
                // Types whose business logic was already visited are skipped, which stops cycles
                // between blocks.
                if (dependingBlocks.Contains(curExternalType.BlockBusinessLogic))
                {
                    continue;
                }

                //detect serialized cycle
                if (externalType.BlockBusinessLogic != null)
                    dependingBlocks.Add(externalType.BlockBusinessLogic);

                if (IsResolvedSymbolAvailableInsideExternalType(dependingBlocks, curExternalType))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Throws error if member is datatype resolved.
        /// Error is thrown only if it is not already present.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="result"></param>
        /// <param name="declaration"></param>
        private void ThrowDataTypeNotAllowedForMember(IMember member, CompileResult result, IDeclaration declaration)
        {
            // An existing MsgTypeNotAllowed type error on the member is left as it is and not
            // reported again. An existing type error with any other message id does not stop the
            // new one from being set.
            var error = declaration.GetError(member.MemberID, MemberProperty.Type);
            if (error != null && error.FeedbackMessageId.Equals("MsgTypeNotAllowed"))
                return;

            var typeData = member.TypeData;
            // Arrays report their element type name; other types report their display name.
            var errorNew = Common.CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed", new object[] { typeData.IsArray ? typeData.ElementName() : typeData.DisplayName });
            declaration.SetError(member.MemberID, MemberProperty.Type, errorNew);
            // With a null result, the error is still stored on the declaration but no message is
            // added.
            result?.Messages.Add(errorNew);
        }

        /// <summary>
        /// Checks if the given block is created from a CEM/invariant source e.g. an BRIVOBEX_CEMFLIBINV source
        /// </summary>
        /// <param name="declaration"></param>
        /// <returns></returns>
        private static bool IsCreatedFromInvariantSource(IDeclaration declaration)
        {
            return declaration.BlockLogicObject is IBlock block && (int)block.Language == 600;
        }

        #endregion

        #region helper private methods

        private static bool IsCheckRequired(IDeclaration declaration)
        {
            // Only plus PLCs are checked at all.
            if (!declaration.IsPlusPLC)
                return false;

            /* External types with Resolved symbol datatype is allowed in: 
            * - FB interfaces  
            * - FC interfaces
            */
            var blockType = declaration.BlockType;
            // FB, FC and CEM blocks always need the check. A DB needs it only when it is not
            // symbolic-access-only and is an InstanceDB or PovDB. Every other block type is
            // skipped.
            switch (blockType)
            {
                // FB
                case BlockClass.FB:
                    return true;
                // FCs
                case BlockClass.FC:
                    return true;
                // DBs
                case BlockClass.DB:
                    {
                        //For DB with external type, there are two possibilities: correct symbolic information was created (SymbolicAccessOnly)
                        //or local data access within db (if it is not symbolic asscess only) 
                        if (!declaration.SymbolicAccessOnly)
                            return declaration.DatablockType == BlockHandling.DOLExternal.DatablockType.InstanceDB
                                   || declaration.DatablockType == BlockHandling.DOLExternal.DatablockType.PovDB;
                        else
                            return false;
                    }
                case BlockClass.CEM:
                    return true;
                default:
                    return false;
            }
        }
        #endregion
    }
}
