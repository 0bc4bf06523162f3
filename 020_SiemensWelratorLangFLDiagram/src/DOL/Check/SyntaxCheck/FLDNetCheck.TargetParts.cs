/*
 * Checks whether the parts of one function-block network are allowed on the configured target and
 * whether their operands and wires are consistent, logging every problem through
 * NetCheckErrorLogger instead of throwing. Init must run first: it fills the target-derived fields
 * (types on target, plus-target flag, LReal support, jump-list limit, IEC type check), and the
 * part checks read m_TypesOnTarget through CheckSrcDestTypeOnPart. Plus targets are checked one
 * part at a time by CheckForPlusTargetPart, while CheckForClassicTargetParts walks all parts of
 * the net itself. The operand and wire helpers consult what has already been logged so that the
 * same element gets no duplicate messages, and CompareTypeBetweenWires borrows each part's Visited
 * flag and clears it again before returning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using PlcLanguageLevel = Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes
    {
        #region FLD Net Checks

        /// <summary>
        /// Decides whether one part may run on a plus target. A gate type that is invalid for plus
        /// targets yields one gate-type error and nothing else is checked. Otherwise the EN/ENO
        /// check and the family-specific rules below each may log their own error, so a part can
        /// collect more than one message. The flag bNoErrorFound records whether any of them fired,
        /// and only a part with no such error gets the final source/destination data-type check,
        /// which keeps a follow-up type message from piling onto a part already rejected.
        /// </summary>
        private void CheckForPlusTargetPart(IFLDPart part)
        {
            //check GateTypes valid for Plus Controllers
            if (!part.GateFacade.ValidForPlusTargets())
            {
                NetCheckErrorLogger.GenerateError
                    (
                        part.UId,
                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                        new object[] { part.GateName.ToUpperInvariant() }
                    );
            }
            else
            {
                // Set to false by every branch below that logs an error; it only gates the
                // data-type check at the end.
                bool bNoErrorFound = true;
              //Check EN / ENO
                if((part is IFLDInstructionPart instructionPart) && !CheckEnEnoPins(instructionPart))
                {
                    NetCheckErrorLogger.GenerateError
                        (
                            part.UId,
                            BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                            new object[] { part.GateName.ToUpperInvariant() }
                        );
                    bNoErrorFound = false;
                }

                //more checks, which are not directly related to the gate type
                switch (part.GateFacade.FamilyFacade.FamilyType)
                {
                    // For the super-coil families only the UDT set/reset coils and PtCoil are
                    // accepted unconditionally; any other gate of these families is rejected only
                    // when the scope is S7plus_1500.
                    case FamilyType.SuperCoil:
                    case FamilyType.SuperCoilIECTimer:
                    case FamilyType.SuperCoilUnconditional:
                        switch (part.GateFacade.GateType)
                        {
                            case GateTypeInternal.SetUDTCoil:
                            case GateTypeInternal.ResetUDTCoil:
                            case GateTypeInternal.SetUDTIECCounterCoil:
                            case GateTypeInternal.ResetUDTIECCounterCoil:
                                break;
                            case GateTypeInternal.PtCoil:
                                break;
                            default:
                                if (Parent.PLC.PlcScope == PlcScope.S7plus_1500)
                                {
                                    NetCheckErrorLogger.GenerateError
                                        (
                                            part.UId,
                                            BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                            new object[] { part.GateName.ToUpperInvariant() }
                                        );
                                    bNoErrorFound = false;
                                }

                                break;
                        }

                        break;
                    // These families are rejected on every plus target, whatever the scope.
                    case FamilyType.Save: //save (name) for Net for earlier releases
                    case FamilyType.McrOpen:
                    case FamilyType.Mcr:
                        NetCheckErrorLogger.GenerateError
                            (
                                part.UId,
                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                new object[] { part.GateName.ToUpperInvariant() }
                            );
                        bNoErrorFound = false;
                        break;
                    // Within the open-coil family only the NormallyOpen and NormallyClosed gates
                    // are rejected; other gate types fall through with no error.
                    case FamilyType.OpenCoil:
                        switch (part.GateFacade.GateType)
                        {
                            case GateTypeInternal.NormallyOpen:
                            case GateTypeInternal.NormallyClosed: // UNCOND-NO, UNCOND-NC
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                        new object[] { part.GateName.ToUpperInvariant() }
                                    );
                                bNoErrorFound = false;
                                break;
                        }

                        break;
                    // Arithmetic and counter-coil families are refused only for the S7plus_1500
                    // scope and pass for every other plus scope.
                    case FamilyType.OneBitArithmetic:   // S_ADD, S_SUB, S_MUL, S_DIV, S_MOD
                    case FamilyType.TwoBitArithmetic:   // S_ADDR, S_SUBR, S_MULR, S_DIVR
                    case FamilyType.CounterCoil:
                        if (Parent.PLC.PlcScope == PlcScope.S7plus_1500)
                        {
                            NetCheckErrorLogger.GenerateError
                                (
                                    part.UId,
                                    BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                    new object[] { part.GateName.ToUpperInvariant() }
                                );
                            bNoErrorFound = false;
                        }

                        break;
                    // The families in this and the following no-op cases are explicitly accepted
                    // with no extra rule, so they go straight to the data-type check.
                    case FamilyType.ExtensibleInputOneOrMany:
                    case FamilyType.ExtensibleInput:
                    case FamilyType.LREFExtensibleInputTwoOrMany:
                        break;
                    case FamilyType.S_Move: //S_MOVE
                    case FamilyType.ReturnValue:
                    case FamilyType.FcCoil:
                    case FamilyType.BitField: // S_CLR, S_SET, S_SSET
                    case FamilyType.Switch:
                    case FamilyType.Demux:
                    case FamilyType.JumpList:
                    case FamilyType.Return:
                        break;
                    // Variant families need the S7plus_HMI or S7plus scope, or a target for which
                    // CheckIsPLC1200Version41OrLater holds; all three conditions failing gives an
                    // error.
                    case FamilyType.VariantGet: // GET_VARIANT,
                    case FamilyType.VariantPut:
                    case FamilyType.VariantCount:
                    case FamilyType.VariantContactsSingleOperand:
                    case FamilyType.VariantContacts2INs:
                        if ((Parent.PLC.PlcScope != PlcScope.S7plus_HMI)
                        && (!IdentInfo.CheckIsPLC1200Version41OrLater(Parent))
                        && (Parent.PLC.PlcScope != PlcScope.S7plus))
                        {
                            NetCheckErrorLogger.GenerateError
                                (
                                    part.UId,
                                    BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                    new object[] { part.GateName.ToUpperInvariant() }
                                );
                            bNoErrorFound = false;
                        }

                        // Independently of the scope test, the type-of-DB comparisons also need
                        // language level 6, so such a gate can log two errors.
                        switch (part.GateFacade.GateType)
                        {
                            case GateTypeInternal.EQ_TypeOfDB:
                            case GateTypeInternal.NE_TypeOfDB:
                                if (!SyntaxChecker.IsUsedPlcLanguageLevel6)
                                {
                                    NetCheckErrorLogger.GenerateError
                                        (
                                            part.UId,
                                            BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                            new object[] { part.GateName.ToUpperInvariant() }
                                        );
                                    bNoErrorFound = false;
                                }

                                break;
                        }

                        break;
                    // Unlike the other variant contacts, the type-id contacts are rejected on
                    // every plus target.
                    case FamilyType.VariantTypeIdContacts:
                        NetCheckErrorLogger.GenerateError
                            (
                                part.UId,
                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                new object[] { part.GateName.ToUpperInvariant() }
                            );
                        bNoErrorFound = false;
                        break;
                    case FamilyType.LowerUpperBound:
                        // Bound instructions are only allowed when the target's language level is
                        // at least Level6 according to IdentInfo.
                        if (!IdentInfo.CheckLanguageLevel(Parent, PlcLanguageLevel.Level6))
                        {
                            NetCheckErrorLogger.GenerateError
                                (
                                    part.UId,
                                    BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                    new object[] { part.GateName.ToUpperInvariant() }
                                );
                            bNoErrorFound = false;
                        }

                        break;
                    case FamilyType.AssignmentAttempt: // VAR_TEST
                        // VAR_TEST is allowed on the S7plus scope, and on S7plus_HMI only when
                        // CheckVersion(2, 5) is not negative; any other scope, or an HMI version
                        // comparing below 2.5, logs the error.
                        var plc = Parent.PLC;
                        if (((plc.PlcScope != PlcScope.S7plus_HMI) && (plc.PlcScope != PlcScope.S7plus))
                         || ((plc.PlcScope == PlcScope.S7plus_HMI) && (plc.VersionInfo.CheckVersion(2, 5) < 0)))
                        {
                            NetCheckErrorLogger.GenerateError
                                (
                                    part.UId,
                                    BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                    new object[] { part.GateName.ToUpperInvariant() }
                                );
                            bNoErrorFound = false;
                        }

                        break;
                    case FamilyType.Jump:
                    case FamilyType.JumpNot:
                        break;
                    case FamilyType.GetError: // GET_ERROR,
                    case FamilyType.GetErrorID: // GET_ERROR_ID
                        break;
                    case FamilyType.GetBlockName:
                        break;
                    case FamilyType.IecCounter:
                    case FamilyType.IecTimer:
                        break;
                    case FamilyType.Runtime:
                        break;
                    case FamilyType.GraphSupervisionCoil:
                        break;
                    default:
                        break;
                }

                // A false result normally carries the offending type name, which selects the
                // data-type error; an empty parameter array falls back to the plain gate-type
                // error.
                if ((bNoErrorFound) && !CheckSrcDestTypeOnPart(part.SrcType, part.DestType, out var errorParams))
                {
                    if (errorParams.Length != 0)
                    {
                        NetCheckErrorLogger.GenerateError
                            (
                                part.UId,
                                BlockLogicError.BL_ILLEGAL_DATA_TYPE_FOR_GATE_TYPE_NET_INFO,
                                errorParams
                            );
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError
                            (
                                part.UId,
                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                new object[] { part.GateName.ToUpperInvariant() }
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Tests that the part's source and destination types appear in m_TypesOnTarget, comparing
        /// the enum's upper-cased name against the list. ANY, POINTER and REF_TO are exempt even
        /// when they are not in the list. On failure errorParam holds the display string of the
        /// rejected type; on success it stays an empty array. The destination is only examined when
        /// the source name is found in the list. Example: a source that is listed and a destination
        /// that is neither listed nor exempt return false with the destination's display string.
        /// </summary>
        private bool CheckSrcDestTypeOnPart(TypeClass src, TypeClass dest, out object[] errorParam)
        {
            // Initialised up front because the out parameter must be assigned on every path,
            // including success.
            errorParam = new object[0];

            if (!m_TypesOnTarget.Contains(EnumConverter.ToString<TypeClass>(src).ToUpperInvariant()))
            {
                if ((src != TypeClass.ANY) && (src != TypeClass.POINTER) && (src != TypeClass.REF_TO))
                {
                    errorParam = new object[]
                        {OperandTypeUtilites.AsString(src)};
                    return false;
                }
            }
            else if (!m_TypesOnTarget.Contains(EnumConverter.ToString<TypeClass>(dest).ToUpperInvariant()))
            {
                if ((dest != TypeClass.ANY) && (dest != TypeClass.POINTER) && (dest != TypeClass.REF_TO))
                {
                    errorParam = new object[]
                        {OperandTypeUtilites.AsString(dest)};
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adapts an instruction part to the general EN/ENO overload; EN and ENO are nullable here,
        /// and an unset value is passed as the default of its type.
        /// </summary>
        private bool CheckEnEnoPins(IFLDInstructionPart polyPart)
        {
            return CheckEnEnoPins(polyPart.GenericInterface, polyPart.EN.GetValueOrDefault(), polyPart.ENO.GetValueOrDefault());
        }

        /// <summary>
        /// Checks every part of the current net against a classic target and logs errors per part.
        /// A gate that is not valid for classic targets is rejected outright. Move only has its
        /// card count checked, and ResetIECTimerCoil is always rejected; neither of these two goes
        /// through the data-type check. Every other gate passes the family rules below and then, if
        /// none fired, CheckSrcDestTypeOnPart.
        /// </summary>
        private void CheckForClassicTargetParts()
        {
            foreach (var part in Net.Parts.Values)
            {
                if (part.GateFacade.ValidForClassicTargets())
                {
                    if (part.GateFacade.GateType == GateTypeInternal.Move)
                    {
                        // TryGetSingleCard must succeed before the count is compared; a part whose
                        // count cannot be read this way gets no card error. The error passes 1 as
                        // the expected count.
                        if (part.TryGetSingleCard(out var instr) && instr != 1)
                        {
                            NetCheckErrorLogger.GenerateError
                                (
                                    part.UId,
                                    BlockLogicError.BL_COUNT_OF_CARDS_DOES_NOT_MATCH_OP_NET_INFO,
                                    new object[] { 1 }
                                );
                        }
                    }
                    else if (part.GateFacade.GateType == GateTypeInternal.ResetIECTimerCoil)
                    {
                        NetCheckErrorLogger.GenerateError
                            (
                                part.UId,
                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                new object[] { part.GateName.ToUpperInvariant() }
                            );
                    }
                    else
                    {
                        // Same role as in the plus check: any family rule that logs an error turns
                        // off the later data-type check for this part.
                        var bNoErrorFound = true;
                        switch (part.GateFacade.FamilyFacade.FamilyType)
                        {
                            // In the exponent family only the EXPT gate is refused; other gates of
                            // that family are accepted.
                            case FamilyType.BinaryExpt:
                                if (part.GateFacade.GateType == GateTypeInternal.Expt)
                                {
                                    NetCheckErrorLogger.GenerateError
                                        (
                                            part.UId,
                                            BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                            new object[] { part.GateName.ToUpperInvariant() }
                                        ); //EXPT
                                    bNoErrorFound = false;
                                }

                                break;
                            // In this extensible family only CALC is refused on classic targets.
                            case FamilyType.ExtensibleInputOneOrMany:
                                if (part.GateFacade.GateType == GateTypeInternal.Calc)
                                {
                                    NetCheckErrorLogger.GenerateError
                                        (
                                            part.UId,
                                            BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                            new object[] { part.GateName.ToUpperInvariant() }
                                        ); //CALC
                                    bNoErrorFound = false;
                                }

                                break;
                            case FamilyType.S_Move: //S_MOVE
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                        new object[] { part.GateName.ToUpperInvariant() }
                                    ); //S_MOVE
                                bNoErrorFound = false;
                                break;
                            case FamilyType.Switch:
                            case FamilyType.JumpList:
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                        new object[] { part.GateName.ToUpperInvariant() }
                                    );
                                bNoErrorFound = false;
                                break;
                            // Among IEC timers only TONR is rejected; the other timer gates pass.
                            case FamilyType.IecTimer:
                                switch (part.GateFacade.GateType)
                                {
                                    case GateTypeInternal.TONR:
                                        NetCheckErrorLogger.GenerateError
                                            (
                                                part.UId,
                                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                                new object[] {part.GateName.ToUpperInvariant()}
                                            );
                                        bNoErrorFound = false;
                                        break;
                                }

                                break;
                            // This is the reverse of the plus rule: here exactly the UDT set/reset
                            // coils and PtCoil are rejected, and other super-coil gates pass.
                            case FamilyType.SuperCoil:
                            case FamilyType.SuperCoilIECTimer:
                            case FamilyType.SuperCoilUnconditional:
                                switch (part.GateFacade.GateType)
                                {
                                    case GateTypeInternal.SetUDTCoil:
                                    case GateTypeInternal.ResetUDTCoil:
                                    case GateTypeInternal.SetUDTIECCounterCoil:
                                    case GateTypeInternal.ResetUDTIECCounterCoil:
                                    case GateTypeInternal.PtCoil:
                                        NetCheckErrorLogger.GenerateError
                                            (
                                                part.UId,
                                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                                new object[] { part.GateName.ToUpperInvariant() }
                                            );
                                        bNoErrorFound = false;
                                        break;
                                }

                                break;
                            // Every variant family, including the type-id contacts, is unavailable
                            // on classic targets.
                            case FamilyType.VariantGet: // GET_VARIANT,
                            case FamilyType.VariantPut:
                            case FamilyType.VariantCount:
                            case FamilyType.VariantTypeIdContacts:
                            case FamilyType.VariantContacts2INs:
                            case FamilyType.VariantContactsSingleOperand:
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                        new object[] { part.GateName.ToUpperInvariant() }
                                    );
                                bNoErrorFound = false;
                                break;
                            case FamilyType.LowerUpperBound:
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                        new object[] { part.GateName.ToUpperInvariant() }
                                    );
                                bNoErrorFound = false;
                                break;
                            // In this family only the four listed MUX variants are rejected.
                            case FamilyType.BinaryNoTemplates:
                                switch (part.GateFacade.GateType)
                                {
                                    case GateTypeInternal.MuxDWInt:
                                    case GateTypeInternal.MuxDInt:
                                    case GateTypeInternal.MuxDWord:
                                    case GateTypeInternal.MuxLInt:
                                        NetCheckErrorLogger.GenerateError
                                            (
                                                part.UId,
                                                BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                                new object[] { part.GateName.ToUpperInvariant() }
                                            );
                                        bNoErrorFound = false;
                                        break;
                                }

                                break;
                        }

                        if (bNoErrorFound && !CheckSrcDestTypeOnPart(part.SrcType, part.DestType, out var errorParams))
                        {
                            if (errorParams.Length != 0)
                            {
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_DATA_TYPE_FOR_GATE_TYPE_NET_INFO,
                                        errorParams
                                    );
                            }
                            else
                            {
                                NetCheckErrorLogger.GenerateError
                                    (
                                        part.UId,
                                        BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                                        new object[] { part.GateName.ToUpperInvariant() }
                                    );
                            }
                        }
                    }
                }
                else
                {
                    NetCheckErrorLogger.GenerateError
                        (
                            part.UId,
                            BlockLogicError.BL_ILLEGAL_GATE_TYPE_NET_INFO,
                            new object[] { part.GateName.ToUpperInvariant() }
                        );
                }
            }
        }

        /// <summary>
        /// Fills the target-dependent fields that the checks in this class read, so it must run
        /// before them. With a syntax-checker container, the values come from SyntaxChecker while
        /// the container registration is active, and the registration is disposed before returning.
        /// Without one, the values are taken from the parent PLC's MDD; if there is no parent or
        /// MDD, the fields other than m_IecTypecheckInFLG keep their previous values.
        /// </summary>
        private void Init()
        {
            if (CompileUnit != null)
            {
                var language = CompileUnit.ProgrammingLanguageString;
                m_LanguageString = language.ToString();
            }

            // in the DOL production line the syntax check container is not used.
            // so we have to make sure that we don't mix some global properties.
            if (m_SyntaxCheckerAndParserContainer != null)
            {
                // The SyntaxChecker reads below rely on this registration being active, which is
                // why they sit inside the using block.
                using (m_SyntaxCheckerAndParserContainer.Register())
                {
                    m_IecTypecheckInFLG = m_SyntaxCheckerAndParserContainer.GetIECTypeCheckInFLG();
                    m_FullLRealSupport = SyntaxChecker.FullLRealSupport;
                    m_MaxOperandForJL = SyntaxChecker.MaxOperandForJL;
                    m_TypesOnTarget = SyntaxChecker.TypesOnTarget;
                    // Without a parent the plus-target flag is left unchanged even though the
                    // other values were read.
                    if (Parent != null)
                        m_IsPlusTarget = Parent.PLC.IsPlusPLC;
                }
            }
            else
            {
                // Without the container the IEC type check in FLG is always switched off.
                m_IecTypecheckInFLG = false;
                var currentMdd = Parent?.PLC;
                var mdd = currentMdd?.MDD;
                if (mdd != null)
                {
                    m_IsPlusTarget = currentMdd.IsPlusPLC;
                    // LReal support and the jump-list limit are only taken when the compile
                    // attributes implement the plus-service interface; otherwise both keep their
                    // previous values.
                    if (mdd.CompileAttributes is IMDDPlusServiceCompile attributes)
                    {
                        // An S7plus_HMI scope enables full LReal support regardless of the
                        // attribute.
                        m_FullLRealSupport = currentMdd.PlcScope == PlcScope.S7plus_HMI ||
                                             attributes.FullLRealSupport;
                        m_MaxOperandForJL = attributes.MaxOperandForJL;
                    }

                    // A new list is built from the edit attributes, so later changes to it do not
                    // affect the MDD's own collection.
                    m_TypesOnTarget = new List<string>(mdd.EditAttributes.AllDataTypes);
                }
            }
        }

        /// <summary>
        /// Logs the given error unless BL_NO_INTERFACE_SPECIFIED is already logged for the same
        /// UId, so an element already reported as having no interface gets no second message.
        /// </summary>
        private void GenerateErrorMove(ErrorInfo errorInfo)
        {
            if (!NetCheckErrorLogger.IsMessageAlreadyLogged
                    (errorInfo.UId, BlockLogicError.BL_NO_INTERFACE_SPECIFIED, null))
                NetCheckErrorLogger.GenerateError(errorInfo);
        }

        /// <summary>
        /// Explicit interface implementation that forwards straight to the logger, letting callers
        /// holding only the interface report errors for this net.
        /// </summary>
        void IFLDNetCheck.GenerateError(int uid, BlockLogicError blockLogicError, params object[] err_args)
        {
            NetCheckErrorLogger.GenerateError(uid, blockLogicError, err_args);
        }

        /// <summary>
        /// Validates the address of a reference that has no resolved Ident. A null reference logs
        /// nothing. With neither Ident nor display name, the element gets the missing-address
        /// error. With only a display name, the name is parsed as an operand, but only when no
        /// error is already recorded for the reference's own UId. Errors are logged against uid,
        /// which may differ from r.UId.
        /// </summary>
        private void GenerateErrorNullIdent(IFLDBaseReference r, int uid)
        {
            if ((r != null) && (r.Ident == null) && (r.DisplayName == null))
            {
                NetCheckErrorLogger.GenerateError(uid, BlockLogicError.BL_CONTACT_GATE_HAS_NO_ADDRESS_INFORMATION);
            }
            else if ((r != null) && (r.Ident == null))
            {
                // semi-automatic generated addresses are always valid, if grammar is correct
                var checkSemiAutomatisch
                    = !NetCheckErrorLogger.CheckForUidErrorMessage(r.UId);

                if (checkSemiAutomatisch)
                {
                    // CheckInputString may already log a more specific error for uid, so a failing
                    // name can produce this syntax error in addition to that one.
                    if (!CheckInputString(r.DisplayName, CurrentMnemonic, uid, out var dispNameXml))
                    {
                        NetCheckErrorLogger.GenerateError
                            (uid, BlockLogicError.BL_OPERAND_SYNTAXERROR, dispNameXml);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as the first reference on any connected wire already carries the
        /// missing-address error. Connections without a wire are skipped, and only the first
        /// reference of each wire is looked at, so later references on the same wire are ignored.
        /// </summary>
        private bool CheckMandatoryErrorMessageOnPart(IFLDPart part)
        {
            foreach (var connection in part.AccessHelper.GetConnections())
            {
                IFLDReference iflReference = null;
                if (connection.Wire != null)
                {
                    iflReference = connection.Wire.AccessHelper.GetReferences().FirstOrDefault();
                }

                if ((iflReference != null) && NetCheckErrorLogger.IsMessageAlreadyLogged(iflReference.UId,
                        BlockLogicError.BL_CONTACT_GATE_HAS_NO_ADDRESS_INFORMATION, null))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks that an operand string tokenises with the given mnemonic and has an acceptable
        /// shape. The input is trimmed and XML-decoded first, and dispName receives that decoded
        /// text on every path, so callers can reuse it in messages. Each failing rule logs its own
        /// error and the method returns false. Example: a name ending in a dot such as "Tag."
        /// tokenises but its last token is ".", giving the unexpected-end error.
        /// </summary>
        private bool CheckInputString(string input, Mnemonic currentMnemonic, int uid, out string dispName)
        {
            var ret = true;

            input = input.Trim();
            dispName = input = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.DecodeString(input);

            // A tokenising failure stops the later shape checks, because ret is then false.
            if (!ParserUtilities.StringToTokenArray(currentMnemonic, input, out var tokenStrings, out var tokenTypes))
            {
                NetCheckErrorLogger.GenerateError(uid, BlockLogicError.BL_OPERAND_SYNTAXERROR, input);
                ret = false;
            }

            if (ret && (tokenStrings != null) && (tokenStrings.Length > 0))
            {
                if (tokenStrings[tokenStrings.Length - 1] == ".")
                {
                    NetCheckErrorLogger.GenerateError(uid, BlockLogicError.BL_OPERAND_SYNTAX_UNEXPECTED_END);
                    ret = false;
                }
                else if ((tokenStrings.Length == 2) && (tokenTypes[tokenStrings.Length - 1] == TokenType.ABS_CLADDR))
                {
                    if ((tokenTypes[0] != TokenType.IDENTIFIER)
                     && (tokenTypes[0] != TokenType.INDIRECT)
                     && (tokenTypes[0] != TokenType.ABS_CLADDR))
                    {
                        NetCheckErrorLogger.GenerateError(uid, BlockLogicError.BL_OPERAND_SYNTAXERROR, tokenStrings[tokenStrings.Length - 1]);
                        ret = false;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// check connections (for transform-able points)
        /// </summary>
        /// <param name="conn">connection list</param>
        /// <param name="checkIsWireConnected">check if connections are only wires</param>
        /// <param name="checkIsNoOpenBranch">check if connection is an open branch</param>
        /// <returns></returns>
        private bool CheckConnections(IFLDList<IFLDWireConnection> conn, bool checkIsWireConnected,
            bool checkIsNoOpenBranch)
        {
            var bRes = true;

            if (conn.Count == 0)
            {
                bRes = false;
            }

            for (var i = 0; i < conn.Count; i++)
            {
                if (checkIsWireConnected && !(conn[i] is IFLDPartConnection))
                {
                    bRes = false;
                    break;
                }

                if (checkIsNoOpenBranch)
                {
                    // An entry that is not a part connection cannot be an open branch, so it
                    // passes this test.
                    if (conn[i] is IFLDPartConnection conn1 && conn1.IsOpenBranch)
                    {
                        bRes = false;
                        break;
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// Returns true when at least one entry is an IFLDReference; an empty list gives false.
        /// </summary>
        private bool CheckIsWireReference(IFLDList<IFLDWireConnection> conn)
        {
            var bRes = false;

            for (var i = 0; i < conn.Count; i++)
            {
                if (conn[i] is IFLDReference)
                {
                    bRes = true;
                    break;
                }
            }

            return bRes;
        }


        /// <summary>
        /// Only wires whose connections are all part connections, at least one and none an open
        /// branch, get the pin-type comparison; any other wire is skipped here without an error.
        /// </summary>
        private void CheckWireType()
        {
            foreach (var wire in Net.Wires.Values)
            {
                if (CheckConnections(wire.Connections, true, true))
                {
                    // Going through CheckConnections first ensures that every AsPartConnection
                    // used by CompareTypeBetweenWires refers to a part connection.
                    if (!CompareTypeBetweenWires(wire.Connections))
                    {
                        NetCheckErrorLogger.GenerateError(wire.UId, BlockLogicError.BL_NET_SRC_DEST_PIN_TYPE_CONFLICT);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false if two connections on the wire have different pin types. Each connection
        /// whose part is not a Joker is compared with every connection whose part has not been
        /// visited yet, and its part is then marked visited, so later rounds skip parts already
        /// used as a source. Joker parts are never used as a source but are still compared when
        /// another connection is the source. Example: with pins A, B, C where only C differs, round
        /// one compares A with B and C and finds the mismatch.
        /// </summary>
        private bool CompareTypeBetweenWires(IFLDList<IFLDWireConnection> conn)
        {
            var bRes = true;

            for (var i = 0; i < conn.Count; i++)
            {
                var type1 = GetWirePinType(conn[i].AsPartConnection);
                if (conn[i].AsPartConnection.Part.GateFacade.GateType != GateTypeInternal.Joker)
                {
                    for (var j = 0; j < conn.Count; j++)
                    {
                        if ((!ReferenceEquals(conn[i].AsPartConnection.UId, conn[j].AsPartConnection.UId))
                         && (!conn[j].AsPartConnection.Part.Visited))
                        {
                            var type2 = GetWirePinType(conn[j].AsPartConnection);
                            if (type1 != type2)
                            {
                                // The loop keeps going after a mismatch so that every part gets
                                // marked, which the reset loop relies on.
                                bRes = false;
                            }
                        }
                    }
                }

                conn[i].AsPartConnection.Part.Visited = true;
            }

            // Visited is state stored on the parts themselves, so it is cleared for every
            // connected part before returning; without this the next wire sharing a part would
            // skip it.
            for (var i = 0; i < conn.Count; i++)
            {
                conn[i].AsPartConnection.Part.Visited = false;
            }

            return bRes;
        }

        #endregion FLD Net - Checks
    }
}
