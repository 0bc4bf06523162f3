/*
 * Walks the STL statement list of one compile unit and queues cross-reference changes in a
 * language-convert container, either adding locations or deleting them. For each statement,
 * creation covers the label, the operands, the call info (block interface, instance block,
 * instruction and actual parameters) and the indirect ident, in that order. Deletion removes the
 * same references, keyed by ident and UId. The working context and the services resolved through
 * it are looked up on first use and cached in fields. The statement compiler passed to the
 * constructor supplies the statements, the ident manager and the compile unit.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.InstructionDecorator;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefHandlingSTL
{
    /// <summary>
    /// This class is responsible for the creation of all cross references that are created by the identifiers on the uadder. It also deletes the cross references on a diagram/uadder level.
    /// </summary>
    /// <remarks>
    /// References that are handled by this class have the same lifecycle as the uadder/diagram element.
    /// </remarks>
    internal class XRefSTL
    {
        /// <summary>
        /// Set once by the constructor and never null afterwards; every other property and both
        /// public methods read their data through it.
        /// </summary>
        private IAwlStatementCompilerInternal m_Statements = null;
        /// <summary>
        /// The four fields below are lazy caches that stay null until their property is first read.
        /// </summary>
        private IWorkingContext m_WorkingContext = null;
        private IParserUtilitiesInternal m_ParserUtilities = null;
        private IIdentInfo m_IdentInfo = null;
        private IAwlXRefLocationCreator m_AwlXRefLocationCreator = null;

        public XRefSTL(IAwlStatementCompilerInternal statements)
        {
            if (statements == null)
            {
                throw new ArgumentNullException("statements");
            }

            m_Statements = statements;
        }

        private IIdentManager IdentManager
        {
            get
            {
                return m_Statements.IdentManager;
            }
        }

        private ICompileUnit CompileUnit
        {
            get
            {
                return m_Statements.CompileUnit;
            }
        }

        /// <summary>
        /// Resolved once from the compile unit's parent and reused; the three service properties
        /// below all depend on it.
        /// </summary>
        private IWorkingContext WorkingContext
        {
            get
            {
                if (m_WorkingContext == null)
                {
                    m_WorkingContext = CompileUnit.Parent.DlcLocater().WorkingContext;
                }

                return m_WorkingContext;
            }
        }

        private IParserUtilitiesInternal ParserUtilities
        {
            get
            {
                if (m_ParserUtilities == null)
                {
                    // The null-conditional chain leaves the field null when the working context or
                    // its resolver is absent, so the lookup is tried again on the next read while
                    // it stays null.
                    m_ParserUtilities = this.WorkingContext?.DlcResolver?.Get<IParserUtilitiesInternal>();
                }

                return m_ParserUtilities;
            }
        }
        private IIdentInfo IdentInfo
        {
            get
            {
                if (m_IdentInfo == null)
                {
                    m_IdentInfo = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo();
                }

                return m_IdentInfo;
            }
        }

        private IAwlXRefLocationCreator AwlXRefLocationCreator
        {
            get
            {
                if (m_AwlXRefLocationCreator == null)
                {
                    m_AwlXRefLocationCreator = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateAwlXRefLocationCreator();
                }

                return m_AwlXRefLocationCreator;
            }
        }

        /// <summary>
        /// This overload takes the access kind from the caller; the one below lets the location
        /// creator derive it from the operator alone.
        /// </summary>
        private CrossRefLocation GetOperandXRefLocation(AwlOperator operation, CrossRefAccessKind accessKind, int unitRefId, int uID)
        {
            return AwlXRefLocationCreator.GetOperandXRefLocation(operation, accessKind, unitRefId, uID);
        }
        private CrossRefLocation GetOperandXRefLocation(AwlOperator operation, int unitRefId, int uID)
        {
            return AwlXRefLocationCreator.GetOperandXRefLocation(operation, unitRefId, uID);
        }


        /// <summary>
        /// Labels are located with AwlOperator.None because the access kind is fixed to Extern
        /// rather than derived from the statement's operation.
        /// </summary>
        private void CreateXRefForLabel(IXRefContainerForLanguageConvert xRefContainer, IAwlStatement awlSt)
        {
            if (awlSt.Label != null && awlSt.Label.Operand != null)
            {
                //Creates an xRef with the external accesskind, because this behavior is the same as in the editor
                CrossRefLocation xRefLocation = GetOperandXRefLocation(AwlOperator.None, CrossRefAccessKind.Extern, CompileUnit.RefID, awlSt.Label.UId);
                // A temporary ident is registered together with a callback from a handler bound to
                // this label reference. A non-temporary label is registered without one.
                if (IsTemporaryIdent(awlSt.Label.Operand))
                {
                    xRefContainer.RememberLocationToAdd(awlSt.Label.Operand, xRefLocation, new CallbackHandlerForReplacedIdentsDuringLanguageConvert(awlSt.Label).CallbackForReplacedTempIdents);
                }
                else
                {
                    xRefContainer.RememberLocationToAdd(awlSt.Label.Operand, xRefLocation);
                }
            }
        }

        /// <summary>
        /// A missing operand array or a null slot is skipped, so sparse operand arrays are allowed.
        /// </summary>
        private void CreateXRefForOperands(IXRefContainerForLanguageConvert xRefContainer, IAwlStatement awlSt)
        {
            if (awlSt?.Operands != null)
            {
                for (int i = 0; i < awlSt.Operands.Length; i++)
                {
                    IReference reference = awlSt.Operands[i];

                    if (reference?.Operand != null)
                    {
                        //Create extern accesskind for first operands of EN and ENO boxes
                        CrossRefLocation xRefLocation = GetOperandXRefLocation(awlSt.Operation, AwlXRefLocationCreator.Usage(awlSt.Operation, i + 1), CompileUnit.RefID, reference.UId);
                        // A multi-instance ident overrides whatever access kind Usage produced.
                        if (IdentInfo.IsIdentMultiInstance(reference.Operand))
                        {
                            xRefLocation.AccessKind = CrossRefAccessKind.MultiInstanceKind;
                        }

                        // Temporary operands get a callback bound to this operand reference and
                        // are registered without template values.
                        if (IsTemporaryIdent(reference.Operand))
                        {
                            xRefContainer.RememberLocationToAdd(reference.Operand, xRefLocation, new CallbackHandlerForReplacedIdentsDuringLanguageConvert(reference).CallbackForReplacedTempIdents);
                        }
                        else
                        {
                            IList<TemplateValue> instanceTemplateValues = null;
                            // Template values are read from the instruction usage at this compile
                            // unit and UId before any unwrapping. The usage is therefore looked up
                            // on the operand exactly as it is stored, including a decorator.
                            if (reference.Operand is IInstruction)
                            {
                                instanceTemplateValues = (reference.Operand as IInstruction).GetInstructionUsageForLocation(CompileUnit.RefID, reference.UId).TemplateValueHandler.GetTemplateValues();
                                if (reference.Operand is InstructionDecoratorUIdMapper)
                                {
                                    // This writes back into the statement: the reference now
                                    // points at the decorated instruction, and the container
                                    // receives that instruction rather than the decorator.
                                    reference.Operand = (reference.Operand as InstructionDecoratorUIdMapper).DecoratedInstruction;
                                }
                            }

                            xRefContainer.RememberLocationToAdd(
                                reference.Operand,
                                xRefLocation,
                                null,
                                instanceTemplateValues
                                );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The call info yields two candidates. The generic interface is used as an instruction,
        /// and the block interface info is used as the called block or type access. Either can be
        /// null, and each is handled separately.
        /// </summary>
        private void CreateXRefForCallInfo(IXRefContainerForLanguageConvert xRefContainer, IAwlStatement awlSt)
        {
            if (awlSt?.CallInfo != null)
            {
                IInstruction instruction = awlSt.CallInfo.GenericInterface as IInstruction;
                IBlockInterfaceInfo typeAccess = awlSt.CallInfo.BlockInterfaceInfo as IBlockInterfaceInfo;
                // One location keyed by the call info's UId is shared by the type access and the
                // instruction. Setting Hidden further down therefore changes the location object
                // that the type access was already registered with.
                CrossRefLocation xRefLocation = AwlXRefLocationCreator.GetCallInfoXRefLocation(awlSt.CallInfo.UId, CompileUnit.RefID);

                if (typeAccess != null)
                {
                    // A temporary type access is never registered. When an instruction is also
                    // present, its reference is deleted, and so is the reference of the temporary
                    // FB block found by its type operand id. Without an instruction nothing
                    // happens for it.
                    if (IsTemporaryIdent(typeAccess))
                    {
                        if (instruction != null)
                        {
                            typeAccess.DeleteReference();
                            var blockTemporary = IdentManager.Get(typeAccess.TypeOperandRefId) as IFBBlock;
                            if (blockTemporary != null && IsTemporaryIdent(blockTemporary))
                            {
                                blockTemporary.DeleteReference();
                            }
                        }
                    }
                    else
                    {
                        // A non-temporary block interface is registered at the call info location.
                        xRefContainer.RememberLocationToAdd(typeAccess, xRefLocation);

                        // Remove the extern access for call instructions via an instance (to make state info look consistent to STEP7 V5)
                        if (awlSt.Operands != null && awlSt.Operands[0] != null && awlSt.Operands[0].Operand != null && awlSt.Operands[0].Operand is IInterfaceAccess && IdentManager.Get(typeAccess.TypeOperandRefId) is IFBBlock)
                        {
                            // The location of the instance need to be remembered, because it can be a reference to a global datablock.
                            CrossRefLocation xRefLocationForInstance = new CrossRefLocation(CrossRefAccessKind.Call, 0, null, CompileUnit.RefID, 64, awlSt.Operands[0].UId, false);
                            // typeAccess is the same object as BlockInterfaceInfo, so this looks
                            // up the same id that the condition above just checked to be an FB
                            // block.
                            IIdent instanceIdent = IdentManager.Get(awlSt.CallInfo.BlockInterfaceInfo.TypeOperandRefId);
                            xRefContainer.RememberLocationToAdd(instanceIdent, xRefLocationForInstance);
                        }
                    }
                }

                if (instruction != null)
                {
                    //remove Extern access for Instructions with parameter without an Instance
                    if (awlSt.Operands?[0]?.Operand?.RefId == instruction.RefId)
                    {
                        // The location is hidden when the first operand refers to the called
                        // instruction itself, that is, the instruction is called with parameters
                        // but without a separate instance.
                        xRefLocation.Hidden = true;
                    }
                    // If no usage exists for this compile unit and call info UId, the template
                    // values are null and the instruction is registered without them.
                    IList<TemplateValue> instanceTemplateValues = instruction.GetInstructionUsageForLocation(CompileUnit.RefID, awlSt.CallInfo.UId)?.TemplateValueHandler.GetTemplateValues();

                    if (awlSt.CallInfo.GenericInterface is InstructionDecoratorUIdMapper)
                    {
                        // The unwrapped instruction is stored both locally and back into the call
                        // info. Later reads of GenericInterface, including those in
                        // DeleteXRefLocations, then see the decorated instruction.
                        instruction = awlSt.CallInfo.GenericInterface = (awlSt.CallInfo.GenericInterface as InstructionDecoratorUIdMapper).DecoratedInstruction;
                    }

                    xRefContainer.RememberLocationToAdd(instruction, xRefLocation, null, instanceTemplateValues);
                }

                // Actual parameters are processed for every call info, whatever happened to the
                // block interface or the instruction above.
                CreateXRefForCallInfoParameters(xRefContainer, awlSt);
            }
        }

        private void CreateXRefForCallInfoParameters(IXRefContainerForLanguageConvert xRefContainer, IAwlStatement awlSt)
        {
            // If the statement or its call info is null, the comparison with a null ParaNum is
            // false and the loop does not run. Parameters are 1-based, so a ParaNum of 3 visits
            // positions 1, 2 and 3.
            for (int i = 0; i < awlSt?.CallInfo?.ParaNum; i++)
            {
                IReference actualParameter = awlSt.CallInfo.GetActPara(i + 1);
                if (actualParameter?.Operand != null)
                {
                    // The access kind comes from the formal section at the same 1-based position,
                    // so each actual parameter inherits the direction of its formal parameter.
                    CrossRefLocation xRefLocationParameter = GetOperandXRefLocation(AwlOperator.None, ParserUtilities.GetParameterAccessKind(awlSt.CallInfo.GetFormalSection(i + 1)), CompileUnit.RefID, actualParameter.UId);
                    // As with labels and operands, a temporary parameter ident is registered with
                    // a callback bound to its own reference.
                    if (IsTemporaryIdent(actualParameter.Operand))
                    {
                        xRefContainer.RememberLocationToAdd(actualParameter.Operand, xRefLocationParameter, new CallbackHandlerForReplacedIdentsDuringLanguageConvert(actualParameter).CallbackForReplacedTempIdents);
                    }
                    else
                    {
                        xRefContainer.RememberLocationToAdd(actualParameter.Operand, xRefLocationParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a given ident is a temporary one.
        /// </summary>
        /// <param name="ident">The ident which can be located on every awlst statement.</param>
        /// <returns>True if the ident is a temporary one, false if not.</returns>
        private bool IsTemporaryIdent(IIdent ident)
        {
            // Delegates to the shared static helper, so every step in this class uses the same
            // temporary-ident test.
            return IdentManagerStaticHelper.IsTemporaryIdent(ident);
        }

        /// <summary>
        /// Creates the cross references for UADDER idents, that fit on the CrossRefLocation creation. I.E. cross references for labels, operands and callinfo.
        /// </summary>
        /// <param name="xRefContainer">The provided xRef container to which the xref locations are added.</param>
        /// <returns>true, if it could be succesfully ran.</returns>
        /// <exception cref="ArgumentNullException">The provided xref container was null.</exception>
        public bool CreateXRefFromReferenceLocations(IXRefContainerForLanguageConvert xRefContainer)
        {
            if (xRefContainer == null)
            {
                throw new ArgumentNullException("xRefContainer");
            }

            // Nothing in this method assigns this flag after this point, so the return value does
            // not reflect the outcome of individual steps.
            bool creationResult = true;

            // Statements are visited in array order, and each one passes through all four creation
            // steps before the next statement begins.
            foreach (IAwlStatement awlSt in m_Statements.StatementArray)
            {
                CreateXRefForLabel(xRefContainer, awlSt);

                CreateXRefForOperands(xRefContainer, awlSt);

                CreateXRefForCallInfo(xRefContainer, awlSt);

                CreateXRefForIndirectIdent(xRefContainer, awlSt);
            }

            return creationResult;
        }

        /// <summary>
        /// The indirect ident uses the overload without an explicit access kind, so the kind
        /// depends only on the statement's operation.
        /// </summary>
        private void CreateXRefForIndirectIdent(IXRefContainerForLanguageConvert xRefContainer, IAwlStatement awlSt)
        {
            if (awlSt.IndirectIdent?.Operand != null)
            {
                CrossRefLocation xRefLocation = GetOperandXRefLocation(awlSt.Operation, CompileUnit.RefID, awlSt.IndirectIdent.UId);
                xRefContainer.RememberLocationToAdd(awlSt.IndirectIdent.Operand, xRefLocation);
            }
        }

        /// <summary>
        /// This method removes the existing xRef information that gets called when the DLC was instantiated from a binary .blockInterface file. 
        /// </summary>
        /// <param name="xRefContainer">The provided xRef container from which the xref locations are removed.</param>
        /// <exception cref="ArgumentNullException">The provided xref container was null.</exception>
        public void DeleteXRefLocations(IXRefContainerForLanguageConvert xRefContainer)
        {
            if (xRefContainer == null)
            {
                throw new ArgumentNullException("xRefContainer");
            }

            foreach (IAwlStatement awlSt in m_Statements.StatementArray)
            {
                //Label
                if (awlSt.Label != null && awlSt.Label.Operand != null)
                {
                    // The label's own UId is used, matching the location that CreateXRefForLabel
                    // builds from it.
                    xRefContainer.RememberLocationToDelete(awlSt.Label.Operand, awlSt.Label.UId);
                }

                // As in the creation path, a statement without an operand array has no operands
                // to delete.
                foreach (IReference reference in awlSt.Operands ?? new IReference[0])
                {
                    if (reference != null && reference.Operand != null)
                    {
                        xRefContainer.RememberLocationToDelete(reference.Operand, reference.UId);
                    }
                }

                if (awlSt.CallInfo != null)
                {
                    IIdent typeAccess = awlSt.CallInfo.BlockInterfaceInfo;
                    // Only a block interface with a positive RefId is removed, under the call
                    // info's UId, which is the UId its location was created with.
                    if (typeAccess != null && typeAccess.RefId > 0)
                    {
                        xRefContainer.RememberLocationToDelete(typeAccess, awlSt.CallInfo.UId);
                    }
                    // The type operand id must be non-negative before it is looked up, and the
                    // first operand must be an interface access, as in the instance branch of
                    // creation.
                    if (awlSt.Operands != null && awlSt.Operands[0] != null && awlSt.Operands[0].Operand != null && awlSt.Operands[0].Operand is IInterfaceAccess && awlSt.CallInfo.BlockInterfaceInfo != null && awlSt.CallInfo.BlockInterfaceInfo.TypeOperandRefId >= 0)
                    {
                        IIdent blockTemporary = IdentManager.Get(awlSt.CallInfo.BlockInterfaceInfo.TypeOperandRefId);
                        IFBBlock fbBlock = null;
                        // The looked-up ident is either the FB block itself or an interface access
                        // whose data type reference is an FB block. Anything else leaves fbBlock
                        // null, and no deletion is queued.
                        if (blockTemporary is IFBBlock)
                        {
                            fbBlock = blockTemporary as IFBBlock;
                        }
                        else if (blockTemporary is IInterfaceAccess)
                        {
                            fbBlock = (blockTemporary as IInterfaceAccess).DataTypeReference as IFBBlock;
                        }

                        if (fbBlock != null)
                        {
                            // Keyed by the first operand's UId, the same UId used for the instance
                            // location during creation.
                            xRefContainer.RememberLocationToDelete(fbBlock, awlSt.Operands[0].UId);
                        }
                    }

                    //Cross refs for the parameters of the call info
                    for (int i = 0; i < awlSt.CallInfo.ParaNum; i++)
                    {
                        IReference actualParameter = awlSt.CallInfo.GetActPara(i + 1);
                        if (actualParameter != null && actualParameter.Operand != null)
                        {
                            xRefContainer.RememberLocationToDelete(actualParameter.Operand, actualParameter.UId);
                        }
                    }

                    if (awlSt.CallInfo.GenericInterface != null)
                    {
                        // The generic interface is removed under the call info's UId, matching the
                        // instruction location created in CreateXRefForCallInfo.
                        xRefContainer.RememberLocationToDelete(awlSt.CallInfo.GenericInterface, awlSt.CallInfo.UId);
                    }
                }
            }
        }
    }
}
