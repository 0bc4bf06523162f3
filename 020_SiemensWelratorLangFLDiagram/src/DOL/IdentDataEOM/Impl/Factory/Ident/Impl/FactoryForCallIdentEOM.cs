/*
 * Builds the internal idents for a block call from imported call data and reports problems through
 * the shared IdentFactoryResult. TryCreateCallIdent checks the block type, the name and each call
 * parameter, turns the parameters into block parameter infos grouped by section, and has them
 * validated for the block type. It then looks the called block up by name: an existing SFC block
 * gets a code block operand and a new interface info, another existing block gets a type operand
 * whose interface info is reused when its parameter list matches, and a missing block gets a
 * textual reference that is reused or created. The resulting interface info is checked against the
 * call data, and on any error the created locations are deleted again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.EOM.DOLExternal.Integration;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Resolve;
using Siemens.Welrator.Lang.Blocks.Internal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Errors;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using BlockInterfaceUtilities = Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{

    /// <summary>
    /// Used to create internal idents for calls.
    /// </summary>
    internal class FactoryForCallIdentEOM : FactoryForIdentEOMBase
    {
        /// <summary>
        /// Holds no state of its own; the dependency and the ident creation callback are handed to
        /// the base class.
        /// </summary>
        public FactoryForCallIdentEOM(FactoryForIdentsEOMDependency dependency, Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent) : base(dependency, tryCreateIdent)
        {
        }

        #region TryCreateCallIdent

        #region auxiliary methods

        /// <summary>
        ///  Checks if CallParameterData used and if they exist then they used properly
        /// </summary>
        private static bool CheckParameterDataExists(IdentFactoryResult result)
        {
            // A call without parameter data passes unchecked, and the method then returns whatever
            // Success already holds on the result.
            var callData = result?.IdentDataSource?.Call;

            if (callData != null && callData.CallParameterData != null)
            {
                // Stops at the first faulty parameter, so only one error kind is reported; a
                // parameter missing both name and type reports the missing name because the checks
                // run section, name, type.
                foreach (var parameter in callData.CallParameterData)
                {
                    
                    // Section is nullable; GetBlockParameterInfos later reads Section.Value and
                    // depends on this check having passed.
                    if (parameter.Section == null)
                    {
                        result.ErrorKind = ErrorKindIdentData.CallParameterMissingSection;
                        break;
                    }
                    if (string.IsNullOrWhiteSpace(parameter.Name))
                    {
                        //The parameter name must be set.
                        result.ErrorKind = ErrorKindIdentData.CallParameterMissingName;
                        break;
                    }
                    if (string.IsNullOrWhiteSpace(parameter.Type))
                    {
                        //The parameter type must be set.
                        result.ErrorKind = ErrorKindIdentData.CallParameterMissingType;
                        break;
                    }
                }

            }
            // Returns the result's own Success flag rather than a local value, so the caller sees
            // the same outcome as the result object it passes on.
            return result.Success;
        }
        
        /// <summary>
        /// Converts the call parameters of <see cref="ICallDataEOM"/> into block parameter infos, sorted by section if requested.
        /// </summary>
        private IList<IBlockParameterInfo> GetBlockParameterInfos(ICallDataEOM callData, bool sortedBySections = true)
        {
            // With no parameter data an empty list is returned, so a call without parameters later
            // compares as having zero parameters.
            IList<IBlockParameterInfo> blockParameterInfos = new List<IBlockParameterInfo>();

            if (callData?.CallParameterData != null)
            {
                // By default the parameters are regrouped by section before conversion; order
                // matters because EqualParameterLists compares entries index by index.
                var usedParameters = SortBlockParameterInfosBySection(callData.CallParameterData, sortedBySections);
                
                foreach (var parameter in usedParameters)
                {
                    // The type string was checked to be non-blank in CheckParameterDataExists
                    // before it is converted here.
                    ISplSwType parameterType = StringToOperandSoftwareTypeConverter(parameter.Type);
                    
                    //The section has been checked in CheckParameterDataExists.
                    IBlockParameterInfo parameterInformation = InterfaceCreator.CreateBlockParameterInfo(parameter.Section.Value, parameter.Name, parameterType, false); 
                    blockParameterInfos.Add(parameterInformation);
                }
            }

            return blockParameterInfos;
        }

        /// <summary>
        /// Sorts the <see cref="ICallParameterDataEOM"/> by section or keeps the specified order.
        /// </summary>
        private IEnumerable<ICallParameterDataEOM> SortBlockParameterInfosBySection(IEnumerable<ICallParameterDataEOM> parameterDatas, bool sortedbySections)
        {
            // With sorting off, the incoming sequence is returned as it is instead of a new list.
            if(sortedbySections == false)
            {
                return parameterDatas;
            }

            var inputs = new List<ICallParameterDataEOM>();
            var returns = new List<ICallParameterDataEOM>();
            var inouts = new List<ICallParameterDataEOM>();
            var outputs = new List<ICallParameterDataEOM>();
            var others = new List<ICallParameterDataEOM>();

            // One pass fills the buckets and keeps the original relative order inside each
            // section, so the grouping is stable. Example: Output a, Input b, Output c, Input d
            // becomes b, d, a, c.
            foreach (var parameterData in parameterDatas)
            {
                switch (parameterData.Section)
                {
                    case Section.Input:
                        inputs.Add(parameterData);
                        break;
                    case Section.Return:
                        returns.Add(parameterData);
                        break;
                    case Section.InOut:
                        inouts.Add(parameterData);
                        break;
                    case Section.Output:
                        outputs.Add(parameterData);
                        break;
                    // Any other section value, including a null section, goes to the trailing
                    // group.
                    default:
                        others.Add(parameterData);
                        break;
                }
            }
            // Groups are joined in the order inputs, return, in-outs, outputs, others.
            var sortedCollection = new List<ICallParameterDataEOM>();
            sortedCollection.AddRange(inputs);
            sortedCollection.AddRange(returns);
            sortedCollection.AddRange(inouts);
            sortedCollection.AddRange(outputs);
            sortedCollection.AddRange(others);
            
            return sortedCollection;
        }
        

        /// <summary>
        /// Validates the block parameter information for the block type of the call.
        /// </summary>
        ///
        /// <returns>
        /// True if the block parameter information passed can be used. False if not.
        /// </returns>
        private static bool ValidateBlockParemeterInfoList(IdentFactoryResult result, ICallDataEOM callData,
            IList<IBlockParameterInfo> blockParameterInfos)
        {
            // BlockType was checked for a value in TryCreateCallIdent before this runs, which the
            // null-forgiving operator relies on.
            bool isSorted = BlockInterfaceUtilities.ValidateBlockParemeterInfoList(callData.BlockType!.Value, blockParameterInfos);
            if (!isSorted)
            {
                result.ErrorKind = ErrorKindIdentData.CallParameterListCanNotBeUsed;
            }

            return isSorted;
        }

        /// <summary>
        /// Creates or retrieves a textual reference to a not yet existing code block.
        /// </summary>
        private ICoreObject GetTRefForNotExistingCodeBlock(IdentFactoryResult result, ICallDataEOM callData)
        {
            // Delegates to the name-based overload and turns a null reference, returned when a new
            // reference may not be created under that name, into CallInvalidName.
            ICoreObject tRef = this.GetTRefForNotExistingCodeBlock(callData.Name, callData.BlockType!.Value);
            if (tRef == null)
            {
                result.ErrorKind = ErrorKindIdentData.CallInvalidName;
            }

            return tRef;
        }

        /// <summary>
        /// Returns all textual references to code blocks of the target.
        /// </summary>
        private IEnumerable<ICoreObject> GetAllTextualReferencesForCodeBlocksOnTarget()
        {
            // The search covers the controller target of the code block being processed.
            return CodeBlockTRefsOfTarget.GetAllTextualReferencesForCodeBlocksOnTarget(CodeBlock.ControllerTarget);
        }

        /// <summary>
        /// Returns the existing textual reference with the given name and block type or creates a new one.
        /// </summary>
        private ICoreObject GetTRefForNotExistingCodeBlock(string blockName, BlockClass blockType)
        {
            // An existing reference is reused only when its name matches ignoring case and its
            // block type equals the requested one; a same-named reference of another block type is
            // not reused.
            foreach (var existingTRef in GetAllTextualReferencesForCodeBlocksOnTarget())
            {
                if (string.Equals(blockName, existingTRef.GetName(), StringComparison.InvariantCultureIgnoreCase)
                    && blockType == InternalUtilities.GetBlockTypeFromTRef(existingTRef))
                {
                    return existingTRef;
                }
            }

            ICoreObject tRef = null;
            // A new reference is created only when the name is empty or GetUniqueName hands back
            // the name unchanged; if it returns a different name, null is returned.
            if (string.IsNullOrEmpty(blockName)
                || ((IBlockFactorySupport)CodeBlock.PLC.Factory).GetUniqueName(blockName, BlockClass.Unknown, null) == blockName)
            {
                // The new reference is placed under the same parent as the current code block,
                // typed as code block data, with the block type's enum name passed as text.
                var parent = CodeBlock.CoreObject.GetParent();
                tRef = parent.Context.CreateTextualReference(blockName, parent, parent.Context.Meta.GetObjectType(CodeBlockData.FullName), blockType.ToString());
            }

            return tRef;
        }

        /// <summary>
        /// Compares the expected with the existing block parameter information.
        /// </summary>
        ///
        /// <returns>
        /// True if both lists match. False if not.
        /// </returns>
        private static bool EqualParameterLists(IdentFactoryResult result, IList<IBlockParameterInfo> blockParameterInfosExpected,
            IList<IBlockParameterInfo> blockParameterInfosExisting, bool logError)
        {
            bool isEqual = true;
            // Null lists count as zero entries, so null and an empty list compare equal, while
            // null against a non-empty list fails on the count.
            int existingCount = blockParameterInfosExisting != null ? blockParameterInfosExisting.Count() : 0;
            int expectedCount = blockParameterInfosExpected != null ? blockParameterInfosExpected.Count() : 0;

            if (expectedCount != existingCount)
            {
                isEqual = false;
            }
            else
            {
                // Entries are compared by position, so the same parameters in another order are
                // unequal; section, name ignoring case, and type are checked in turn.
                for (int index = 0; index < expectedCount; index++)
                {
                    var existing = blockParameterInfosExisting[index];
                    var expected = blockParameterInfosExpected[index];

                    if (existing.Section != expected.Section)
                    {
                        isEqual = false;
                        break;
                    }
                    if (!string.Equals(existing.Name, expected.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isEqual = false;
                        break;
                    }

                    // Types match when name and type class agree, or when the existing type is a
                    // UDT and the expected one has the same name with type class Unknown.
                    bool sameTypeName = string.Equals(existing.Type.Name, expected.Type.Name, StringComparison.InvariantCultureIgnoreCase);
                    if (sameTypeName && existing.Type.TypeClass == expected.Type.TypeClass)
                    {
                        continue;
                    }
                    if (sameTypeName && existing.Type.TypeClass == TypeClass.Udt && expected.Type.TypeClass == TypeClass.Unknown)
                    {
                        continue;
                    }

                    // fall back to the type name of the interface member
                    string memberTypeName = existing.GetMember()?.TypeName;
                    // As a last resort the type name of the interface member behind the existing
                    // entry is compared; a missing member or a blank type name counts as a
                    // mismatch.
                    if (string.IsNullOrWhiteSpace(memberTypeName)
                        || !string.Equals(memberTypeName, expected.Type.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isEqual = false;
                        break;
                    }
                }
            }

            // The error is set only on request; the reuse check passes false because a mismatch
            // there only leads to rebuilding the interface info.
            if (!isEqual && logError)
            {
                result.ErrorKind = ErrorKindIdentData.CallWrongValueInGeneratedIdent;
            }

            return isEqual;
        }

        /// <summary>
        /// Creates a code block operand for a given code block.
        /// </summary>
        ///        
        /// <returns>
        /// The created code block operand or <code>null</code> if it can not be created.
        /// </returns>
        private ICodeBlockOperand CreateCodeBlockOperand(IdentFactoryResult result, CrossRefLocation crossReference, ICoreObject codeBlock)
        {
            // A null operand is turned into CallInvalidName; every caller here checks for null
            // before using the operand.
            var codeBlockOperand = InterfaceCreator.CreateCodeBlockOperand(crossReference, codeBlock);
            if (codeBlockOperand == null)
            {
                result.ErrorKind = ErrorKindIdentData.CallInvalidName;
            }

            return codeBlockOperand;
        }
        #endregion
        
        #region Xml driven block call handling

        /// <summary>
        /// Creates the block interface info of a call by using the block interface info factory.
        /// </summary>
        private IBlockInterfaceInfoCreationResult CreateBlockInterfaceInfo(CrossRefLocation crossReference, ICodeBlockOperand codeBlockIdent, IEnumerable<IBlockParameterInfo> blockParameterInfos, BlockClass codeBlockType, long creationId)
        {
            // The creationId is passed on unchanged; callers pass 0 except when rebuilding the
            // info of an existing block, where its CreationID is used.
            return InterfaceCreator.CreateBlockInterfaceInfo(crossReference, codeBlockIdent, blockParameterInfos, codeBlockType, creationId);
        }

        private ICodeBlock FindCodeBlockBLByName(string blockName)
        {
            // Searches by name with block class Unknown; a found block that is not a code block
            // becomes null through the as-cast, so the call falls back to a textual reference.
            return Target.Lookup.FindBlockByName(null, blockName, BlockClass.Unknown) as ICodeBlock;
        }


        private void CreateTypeOperandAndBlockInterfaceInfoIdent(IdentFactoryResult result, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation, ICallDataEOM callData,
            IList<IBlockParameterInfo> blockParameterInfosExpected, out ITypeOperand typeOperand, out IBlockInterfaceInfo blockInterfaceInfo)
        {
            // Both outputs start as null, so every early exit leaves them unset rather than stale.
            typeOperand = null;
            blockInterfaceInfo = null;
            
            // An existing block takes precedence; only when none is found is a textual reference
            // looked up or created.
            var block = FindCodeBlockBLByName(callData?.Name);
            if (block != null)
            {
                CreateTypeOperandAndBlockInterfaceInfoIdent(result, blockInterfaceInfoLocation, typeOperandLocation, callData, blockParameterInfosExpected, block, out typeOperand, out blockInterfaceInfo);
                return;
            }
            
            // A null reference has already set CallInvalidName, so both outputs simply stay null.
            var codeBlockTRef = GetTRefForNotExistingCodeBlock(result, callData);
            if (codeBlockTRef != null)
            {
                CreateTypeOperandAndBlockInterfaceInfoIdent(result, blockInterfaceInfoLocation, typeOperandLocation, blockParameterInfosExpected, codeBlockTRef, out typeOperand, out blockInterfaceInfo);
            }
        }

        private void CreateTypeOperandAndBlockInterfaceInfoIdent(IdentFactoryResult result, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation, ICallDataEOM callData,
            IList<IBlockParameterInfo> blockParameterInfosExpected, ICodeBlock blockBL, out ITypeOperand typeOperand, out IBlockInterfaceInfo blockInterfaceInfo)
        {
            typeOperand = null;
            blockInterfaceInfo = null;

            if (blockBL != null)
            {
                // SFC blocks get a new code block operand and interface info without any attempt
                // to reuse existing info.
                if (blockBL.Kind == BlockKind.SFC)
                {
                    typeOperand = CreateCodeBlockOperand(result, typeOperandLocation!.Value, blockBL.CoreObject);
                    if (typeOperand != null)
                    {
                        // The block type requested by the call is passed, not one read from the
                        // block, and the creation id is 0.
                        blockInterfaceInfo = EvaludateBIICreateResult(result, CreateBlockInterfaceInfo(blockInterfaceInfoLocation!.Value, (ICodeBlockOperand)typeOperand, blockParameterInfosExpected, callData.BlockType!.Value, 0));
                    }
                }
                else
                {
                    // For other block kinds a type operand is created for the block; its block
                    // type decides whether its interface info may be reused.
                    typeOperand= IdentManager.IdentFactory.CreateTypeOperand(typeOperandLocation!.Value, blockBL.CoreObject);
                    // When the types differ, new interface info is built for the requested type
                    // with creation id 0.
                    if (typeOperand.BlockType != callData.BlockType!.Value)
                    {
                        // type operand already points to another block type
                        blockInterfaceInfo = EvaludateBIICreateResult(result, CreateBlockInterfaceInfo(blockInterfaceInfoLocation!.Value, (ICodeBlockOperand)typeOperand, blockParameterInfosExpected, callData.BlockType!.Value, 0));
                    }
                    else
                    {
                        // reuse the block interface info of the type operand if the parameter lists match
                        blockInterfaceInfo = IdentManager.IdentFactory.CreateBlockInterfaceInfo(blockInterfaceInfoLocation, typeOperand.RefId);
                        
                        // The comparison runs without logging, so a mismatch sets no error here;
                        // it only discards the reused info and builds a new one.
                        if (!EqualParameterLists(result, blockParameterInfosExpected, blockInterfaceInfo.BlockParameterInfos,false))
                        {
                            // The location was attached to the reused info, so it is removed
                            // before new info is created at the same location.
                            blockInterfaceInfo.DeleteLocation(blockInterfaceInfoLocation!.Value.NetId, blockInterfaceInfoLocation.Value.UId);
                            blockInterfaceInfo = null; //do not return the InterFaceInfoIdent that has been deleted.
                            // Rebuilt info gets the block's CreationID instead of 0.
                            blockInterfaceInfo = EvaludateBIICreateResult(result, CreateBlockInterfaceInfo(blockInterfaceInfoLocation.Value, (ICodeBlockOperand)typeOperand, blockParameterInfosExpected, callData.BlockType!.Value, blockBL.CreationID));
                        }
                    }
                }

            }
        }

        private static IBlockInterfaceInfo EvaludateBIICreateResult(IdentFactoryResult result, IBlockInterfaceInfoCreationResult bIICreateResult)
        {
            IBlockInterfaceInfo biiIdent = null;
            // Only two evaluations are handled: Success yields the ident, InterfaceNotCreatable
            // sets CallInvalidBlockType, and any other value returns null without setting an
            // error.
            switch (bIICreateResult.Evaluation)
            {
                case BlockInterfaceCreationEvaluation.Success:
                    biiIdent = bIICreateResult.BlockInterfaceInfoIdent;
                    break;
                case BlockInterfaceCreationEvaluation.InterfaceNotCreatable:
                    result.ErrorKind = ErrorKindIdentData.CallInvalidBlockType;
                    break;
            }

            return biiIdent;
        }

        private void CreateTypeOperandAndBlockInterfaceInfoIdent(IdentFactoryResult result, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation,
            IList<IBlockParameterInfo> blockParameterInfosExpected, ICoreObject blockTRef, out ITypeOperand typeOperand, out IBlockInterfaceInfo blockInterfaceInfo)
        {
            blockInterfaceInfo = null;
            typeOperand = null;
            if (blockTRef != null)
            {
                // For a textual reference a code block operand is always used, whatever the block
                // kind.
                typeOperand = CreateCodeBlockOperand(result, typeOperandLocation!.Value, blockTRef);
                if (typeOperand != null)
                {
                    // For a textual reference the block type comes from the operand; when no
                    // info can be created, the location of the type operand is removed again.
                    var interfaceCreationResult = CreateBlockInterfaceInfo(blockInterfaceInfoLocation!.Value, (ICodeBlockOperand)typeOperand, blockParameterInfosExpected, typeOperand.BlockType, 0);
                    blockInterfaceInfo = EvaludateBIICreateResult(result, interfaceCreationResult);
                    if (blockInterfaceInfo == null)
                    {
                        // Clearing typeOperand as well means the caller gets neither ident when
                        // the interface info fails.
                        typeOperand.DeleteLocation(typeOperandLocation!.Value.NetId, typeOperandLocation.Value.UId);
                        typeOperand = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates the internal call ident and returns typeOperand and BIInfo.
        /// </summary>
        public void TryCreateCallIdent(IdentFactoryResult result, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation)
        {
            // Only the type operand location is checked up front; blockInterfaceInfoLocation also
            // needs a value on every path that creates interface info, since .Value is read there.
            if (typeOperandLocation == null)
            {
                throw new ArgumentNullException(nameof(typeOperandLocation));
            }
            var ico = result.IdentDataSource;
            // Checks run as block type, name, parameter completeness, then parameter list
            // validity; each failure sets one error kind and returns before anything is created.
            var callData = ico.Call;
            if (!callData.BlockType.HasValue)
            {
                result.ErrorKind = ErrorKindIdentData.CallMissingBlockType;
                return;
            }

            // A name is required unless the import runs with the WithoutInterface option.
            if(!OPNSImportOptions.HasFlag(SWImportOptions.WithoutInterface) && string.IsNullOrWhiteSpace(callData.Name))
            {
                result.ErrorKind = ErrorKindIdentData.CallMissingName;
                return;
            }

            if (!CheckParameterDataExists(result))
            {
                return;
            }
            // The parameters are grouped by section via the default argument, and this one ordered
            // list is used for validation, creation and the final comparison.
            var blockParameterInfos = GetBlockParameterInfos(callData as ICallDataEOM);
            if (!ValidateBlockParemeterInfoList(result, callData, blockParameterInfos))
            {
                return;
            }

            CreateTypeOperandAndBlockInterfaceInfoIdent(result, blockInterfaceInfoLocation, typeOperandLocation,
                callData, blockParameterInfos, out ITypeOperand typeOperand, out IBlockInterfaceInfo blockInterfaceInfo);

            // Without interface info nothing was kept that needs checking or deleting, so the
            // method returns without setting Ident.
            if (blockInterfaceInfo == null)
            {
                return;
            }

            // The generated info is checked against the call data: block type, then block number
            // if given, then name ignoring case if given, then the parameter list; the first
            // mismatch sets CallWrongValueInGeneratedIdent.
            if (callData.BlockType.HasValue && callData.BlockType.Value != ((IBlockInterfaceInfoInternal)blockInterfaceInfo).BlockType)
            {
                result.ErrorKind = ErrorKindIdentData.CallWrongValueInGeneratedIdent;

            }
            else if (callData.BlockNumber.HasValue
                     && callData.BlockNumber.Value != ((IBlockInterfaceInfoInternal)blockInterfaceInfo).TypeOperand.Number)
            {
                result.ErrorKind = ErrorKindIdentData.CallWrongValueInGeneratedIdent;

            }
            else if (!string.IsNullOrWhiteSpace(callData.Name) &&
                     !string.Equals(callData.Name, ((IBlockInterfaceInfoInternal)blockInterfaceInfo).TypeOperand.Name,
                         StringComparison.InvariantCultureIgnoreCase))
            {
                result.ErrorKind = ErrorKindIdentData.CallWrongValueInGeneratedIdent;
            }
            else if (!EqualParameterLists(result, blockParameterInfos, blockInterfaceInfo.BlockParameterInfos, true))
            {
                // EqualParameterLists with logging on has already set this error kind; it is set
                // again here.
                result.ErrorKind = ErrorKindIdentData.CallWrongValueInGeneratedIdent;
            }
            else
            {
                // Ident is assigned only when every check has passed.
                result.Ident = blockInterfaceInfo;
            }

            //A check failed, so the created idents are deleted.
            if (result.Error)
            {
                // The data of the rejected info is stored in IdentDataError before deletion, so
                // the result still carries the values that were generated.
                if (FactoryForIdentDataEOM.TryCreateIdentData(blockInterfaceInfo, out var identData))
                {
                    result.IdentDataError = identData;
                }
                // A textual-reference path may have set the operand, so it is checked for null
                // before its location is removed.
                if (typeOperand != null)
                {
                    typeOperand.DeleteLocation(typeOperandLocation!.Value.NetId, typeOperandLocation.Value.UId);
                    typeOperand = null;
                }
                // The interface info is known to be non-null here, so its location is always
                // removed on error, leaving no ident at either location.
                blockInterfaceInfo.DeleteLocation(blockInterfaceInfoLocation!.Value.NetId, blockInterfaceInfoLocation.Value.UId);
                blockInterfaceInfo = null;
            }
        }
        #endregion
    }
}
