/*
 * Expands one actual parameter of a block call through a numbered expansion sequence, and adds the
 * special conversions, copy actions and array-bound setup that go with it. ExpandSequence first
 * resolves operands with indirect DB access into a prepared ident and saves it in DIManager. It
 * then dispatches on the sequence number and finally clears the actual info's AccessIdent.
 * DoSpecialCopyInConverts and DoSpecialCopyOutConverts are linked through AccessIdent, so the
 * copy-out side can reuse the temporary the copy-in side filled. AddCopyInTCS and AddCopyOutTCS
 * consume the saved DIManager entries, and the debug helpers look up language elements from the
 * context UIDs.
 */
#region using

using System;
using System.Linq;
using System.Runtime.InteropServices;

using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLCommon;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

#endregion using

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    ///<summary>
    ///	Defines a PRIVATE expander class.
    ///</summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        ///<summary>
        /// Handles conversions in copy-in.
        ///</summary>
        ///<param name="formalParameter"> Formal Parameter</param>
        ///<param name="actualParameter"> Actual Parameter</param>
        ///<param name="newActPara">  New ActualAccessInfo constructing a new operand (usually temp local), which holds the conversions result.</param>
        ///<param name="impliciter"> Implicit converter helper.</param>
        private void DoSpecialCopyInConverts(
            FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, out ActualAccessInfo newActPara, ICallExpandImplicitConvertHelper impliciter)
        {
            // Start from the unchanged actual parameter, so every branch below that does not match
            // returns the caller's info as it was.
            newActPara = actualParameter;
            // A null actual parameter needs no conversion; the original info is returned.
            if (actualParameter.ActualMatrixType == ActualParameterType.ActParaNull)
            {
                return;
            }

            var operand = actualParameter.Operand;
            IIdent convIdent = null;
            IIdent accessedTempIdent = null;

            // Special conversions are handled completely inside this block, which always ends in
            // the return below and never reaches the IEC timer, string, char or slice branches.
            if (PlusExpandUtilities.IsSpecialConvert(formalParameter.Type, actualParameter.Type, operand, impliciter))
            {
                if (formalParameter.DoCopyIn)
                {
                    // The actual is expanded into a temporary at copy-in, and the formal's
                    // DoCopyOut flag is passed for both flags. For an in/out parameter the access
                    // is therefore prepared for the copy-out side as well.
                    accessedTempIdent =
                        ExpandAccess(
                            actualParameter, InsertPos.CopyIn, formalParameter.DoCopyOut, formalParameter.DoCopyOut);

                    if (formalParameter.Type == TypeClass.STRING || formalParameter.Type == TypeClass.WSTRING)
                    {
                        var isString = formalParameter.Type == TypeClass.STRING;
                        var typeFactory =
                            API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory();
                        var t = typeFactory.CreateType(formalParameter.Type, 0, String.Empty);
                        // For a STRING or WSTRING formal, the conversion target is created here
                        // rather than by CreateConvert: a temp local of the formal type with size
                        // 24 for STRING and 48 for WSTRING.
                        convIdent = NewTempLocal(formalParameter.ParameterArea, t, isString ? 24 : 48);
                        // Before the conversion, a MOVE at copy-in writes the native constant 1
                        // into the new temp. It is a BYTE move of a USINT for STRING and a WORD
                        // move of an INT for WSTRING.
                        ExpandedLinkList.AddPStmntCopyIn(
                            CreateMOVE(
                                (isString ? TypeClass.BYTE : TypeClass.WORD),
                                convIdent,
                                NewNativeConstant(
                                    (isString ? TypeClass.USINT : TypeClass.INT),
                                    (isString ? OperandWidth.Byte : OperandWidth.Word),
                                    1)));
                    }

                    // AccessIdent is set before CreateConvert so that the copy-out side can
                    // convert back from the same temporary instead of expanding the evtalin
                    // second time.
                    actualParameter.AccessIdent = accessedTempIdent;

                    // Convert Source
                    CreateConvert(
                        formalParameter.BlockParameterInfo,
                        actualParameter,
                        formalParameter.Type,
                        ref convIdent,
                        actualParameter.Type,
                        ref accessedTempIdent,
                        InsertPos.CopyIn,
                        impliciter);
                    // convIdent is passed by ref, so for non-string formals CreateConvert supplies
                    // the target it created. Either way, the result temp becomes the parameter
                    // actually handed to the callee.
                    newActPara = ParamManager.GetActualInfos(convIdent);

                }
                else
                {
                    // Without copy-in, nothing is read from the actual. The callee only gets a
                    // fresh temp of the formal type, which the copy-out side converts from later.
                    newActPara =
                        ParamManager.GetActualInfos(
                            NewTempLocal(formalParameter.ParameterArea, formalParameter.Type));
                }
                // Returning here keeps a specially converted parameter from also passing through
                // the IEC timer, string, char or slice handling below.
                return;
            }
            
            // An IEC timer member passed to a VARIANT, ANY or POINTER formal is first copied into
            // a temp local with the actual's software type and bit size, and the callee receives
            // that temp.
            if (actualParameter.IsIECTIMER && (
                formalParameter.Type == TypeClass.VARIANT ||
                formalParameter.Type == TypeClass.ANY ||
                formalParameter.Type == TypeClass.POINTER)
                )
            {
                //copy-in of an IEC-timer member to a temporary local
                convIdent = NewTempLocal(actualParameter.ParameterArea, actualParameter.SwType, actualParameter.SizeInBitsActual);
                newActPara = ParamManager.GetActualInfos(convIdent);
                // Both copy-out flags are false, because ExpandSequence rejects IEC timer members
                // for copy-out before any sequence runs.
                accessedTempIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false);
                CreateIECTimerAccess(actualParameter, accessedTempIdent, newActPara.Operand);
            }
            else if (formalParameter.Type == TypeClass.STRING || formalParameter.Type == TypeClass.WSTRING)
            {
                // Only constant operands are rewritten; a non-constant actual for a STRING or
                // WSTRING formal is returned unchanged. The object cast makes the check test the
                // runtime type of the operand.
                if ((object)actualParameter.Operand is IConstant)
                {
                    if (actualParameter.Type == TypeClass.CHAR || actualParameter.Type == TypeClass.WCHAR)
                    {
                        var cActualParam = (actualParameter.Operand as IConstant);
                        // A CHAR or WCHAR constant is rebuilt as a string constant of the formal's
                        // type from its StringVal, so no runtime conversion code is emitted.
                        var convConstant = NewStringConstant(formalParameter.Type, cActualParam.ConstantValue.StringVal);
                        newActPara = ParamManager.GetActualInfos(convConstant);
                    }
                }                
            }
            else if (formalParameter.Type == TypeClass.CHAR || formalParameter.Type == TypeClass.WCHAR)
            {
                if ((object)actualParameter.Operand is IConstant)
                {
                    if (actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
                    {
                        var cActualParam = (actualParameter.Operand as IConstant);
                        // This mirrors the string case: a STRING or WSTRING constant becomes a
                        // CHAR or WCHAR constant of the formal's type, built from the same
                        // StringVal.
                        var convConstant = NewCharConstant(formalParameter.Type, cActualParam.ConstantValue.StringVal);
                        newActPara = ParamManager.GetActualInfos(convConstant);
                    }
                }
            }
            else if (formalParameter.Type == TypeClass.VARIANT || formalParameter.Type == TypeClass.ANY || formalParameter.Type == TypeClass.POINTER)
            {
                // A slice actual needs extra handling only for VARIANT, ANY and POINTER formals;
                // any other actual keeps its original info.
                if (PlusExpandUtilities.IsSliceSequenceNeeded(actualParameter.Operand))
                {
                    if (formalParameter.Type == TypeClass.ANY || formalParameter.Type == TypeClass.POINTER)
                    {
                        // ANY and POINTER formals hand the slice to DoSliceAnyConversion, which
                        // replaces newActPara. The return skips the VARIANT temp handling below.
                        DoSliceAnyConversion(newActPara, out newActPara);
                        return;
                    }

                    //slice sequence for the actual parameter is required
                    convIdent = NewTempLocal(actualParameter.ParameterArea, actualParameter.SwType, actualParameter.SizeInBitsActual);
                    // For VARIANT, both access flags are true, so the expanded access can serve
                    // both the copy-in read and a later copy-out write.
                    accessedTempIdent = ExpandAccess(actualParameter, InsertPos.CopyIn, true, true);
                    newActPara = ParamManager.GetActualInfos(convIdent);

                    // Storing the access ident lets DoSpecialCopyOutConverts pass the same access
                    // to GenSliceWriteAccess instead of expanding the actual again. The slice is
                    // then read into convIdent at copy-in.
                    actualParameter.AccessIdent = accessedTempIdent;
                    GenSliceReadAccess(false, convIdent, actualParameter, accessedTempIdent, InsertPos.CopyIn);
                }
            }
        }

        ///<summary>
        ///	Function handles spezial conversions for copy out
        ///	parameters. The source parameter "oldActualParameter"
        ///	will be converted to the type of the destination	parameter "ActualParameter".
        ///</summary>
        ///<param name="formalParameter">The formal parameter</param>
        ///<param name="oldActualParameter"></param>
        ///<param name="actualParameter"></param>
        ///<param name="impliciter"> Impliciter</param>
        private void DoSpecialCopyOutConverts(
            FormalAccessInfo formalParameter,
            ActualAccessInfo oldActualParameter,
            ActualAccessInfo actualParameter,
            ICallExpandImplicitConvertHelper impliciter)
        {
            // The copy-out side mirrors DoSpecialCopyInConverts: a null actual parameter generates
            // nothing.
            if (oldActualParameter.ActualMatrixType == ActualParameterType.ActParaNull)
            {
                return;
            }

            var actParameterIdent = oldActualParameter.Operand;
            // The same IsSpecialConvert test as on copy-in is used, so both sides agree on whether
            // a special conversion applies to this pair of types.
            if (PlusExpandUtilities.IsSpecialConvert(
                formalParameter.Type, oldActualParameter.Type, actParameterIdent, impliciter))
            {
                // Conversion back runs only for copy-out formals, and only when the destination
                // info is a different object from the old actual. Passing the same object for both
                // skips it.
                if (formalParameter.DoCopyOut && !ReferenceEquals(oldActualParameter, actualParameter))
                {
                    IIdent accessedTempIdent = null;

                    // Reuse the temporary that DoSpecialCopyInConverts stored in AccessIdent when
                    // there is one. Otherwise, the old actual is expanded now at copy-out with
                    // only the second flag set.
                    if (oldActualParameter.AccessIdent != null)
                    {
                        accessedTempIdent = oldActualParameter.AccessIdent;
                    }
                    else
                    {
                        accessedTempIdent =
                        ExpandAccess(oldActualParameter, InsertPos.CopyOut, false, true);
                    }
                    IIdent dest = actualParameter.Operand;

                    // The old actual's type and access temp sit in the argument slots that the
                    // copy-in call fills with the formal type and the conversion temp. The actual
                    // parameter's type and operand sit where the copy-in call puts the source, so
                    // the conversion runs in the opposite direction of the copy-in one.
                    CreateConvert(
                        formalParameter.BlockParameterInfo,
                        oldActualParameter,
                        oldActualParameter.Type,
                        ref accessedTempIdent,
                        actualParameter.Type,
                        ref dest,
                        InsertPos.CopyOut,
                        impliciter);
                }
            }
            else
            {
                // Outside special conversions, only a VARIANT formal with a slice actual needs
                // copy-out work. The copy is written back through the AccessIdent stored at
                // copy-in.
                if (!ReferenceEquals(oldActualParameter,actualParameter) && formalParameter.Type == TypeClass.VARIANT && PlusExpandUtilities.IsSliceSequenceNeeded(oldActualParameter.Operand))
                {
                    GenSliceWriteAccess(false, oldActualParameter, actualParameter.Operand, oldActualParameter.AccessIdent, InsertPos.CopyOut);
                }
            }
        }

        /// <summary>
        ///	Function expands the sequences that are given in
        ///	in BlockClass.cs.
        ///</summary>
        ///<param name="sequenceNumber"> SequenceNumber</param>
        ///<param name="formalParameter"> Formal Parameter</param>
        ///<param name="actualParameter"> Actual Parameter</param>
        ///<param name="impliciter"> Implicit Conversion Helper</param>
        ///<param name="callerType"> Caller Block Class</param>
        ///<param name="calleeType"> Callee Block Class</param>
        ///<param name="callInfo"> Call Information</param>
        private void ExpandSequence(int sequenceNumber, FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter, BlockClass callerType, BlockClass calleeType, ICallInfo callInfo)
        {
            // The copy-out check on IEC timer members runs before any sequence or indirect DB
            // preparation, so no statements are generated for a call that is rejected.
            if (formalParameter.DoCopyOut && actualParameter != null && actualParameter.IsIECTIMER)
            {
                // IEC-Timermember is not writable
                throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
            }

            // Indirect DB operands are resolved first, so every sequence below works on a prepared
            // ident rather than on the indirect access.
            if (actualParameter.Operand is IIndirectDBAccess)
            {
                // Before processing an operand that contains indirect db access we need to prepare it i.e.
                // we need to evaluate absolute offsets.

                InsertPos insPos = formalParameter.DoCopyIn ? InsertPos.CopyIn : InsertPos.CopyOut;
                // The prepared access is placed at copy-in whenever the formal copies in, and at
                // copy-out only for pure output formals. Copy-out use is requested only when the
                // formal does both.
                var preparedIdent = ExpandIndirectDBAccess(
                    false, actualParameter, formalParameter.DoCopyIn && formalParameter.DoCopyOut, insPos, true);
                // The prepared ident is saved under the original operand's RefId, where
                // GetSavedDIIdent can find it. The expansion then continues with fresh actual
                // infos built from the prepared ident.
                DIManager.SaveDIIdent(actualParameter.Operand.RefId, preparedIdent);

                // Continue expansion with the new main operand
                actualParameter = ParamManager.GetActualInfos(preparedIdent);
            }

            // The sequence numbers are not contiguous, and each ExpSequence method gets only the
            // arguments it takes. Sequences 15, 33 and 44 are always given the copy-in insert
            // position by this dispatcher.
            switch (sequenceNumber)
            {
                case 1:
                    ExpSequence1(formalParameter, actualParameter, impliciter);
                    break;
                case 2:
                    ExpSequence2(formalParameter, actualParameter, impliciter);
                    break;
                case 3:
                    ExpSequence3(formalParameter, actualParameter, impliciter);
                    break;
                case 4:
                    ExpSequence4(formalParameter, actualParameter, impliciter);
                    break;
                case 5:
                    ExpSequence5(formalParameter, actualParameter, impliciter);
                    break;
                case 6:
                    ExpSequence6(formalParameter, actualParameter, impliciter);
                    break;
                case 7:
                    ExpSequence7(formalParameter, actualParameter, impliciter);
                    break;
                case 8:
                    ExpSequence8(formalParameter, actualParameter, impliciter);
                    break;
                case 9:
                    ExpSequence9(formalParameter, actualParameter);
                    break;
                case 10:
                    ExpSequence10(formalParameter, actualParameter, impliciter, callInfo);
                    break;
                case 11:
                    ExpSequence11(formalParameter, actualParameter);
                    break;
                case 12:
                    ExpSequence12(formalParameter, actualParameter, impliciter);
                    break;
                case 13:
                    ExpSequence13(formalParameter, actualParameter);
                    break;
                case 14:
                    ExpSequence14(formalParameter, actualParameter);
                    break;
                case 15:
                    ExpSequence15(formalParameter, actualParameter, InsertPos.CopyIn);
                    break;
                case 16:
                    ExpSequence16(formalParameter, actualParameter, impliciter);
                    break;
                case 17:
                    ExpSequence17(formalParameter, actualParameter, impliciter);
                    break;
                case 18:
                    ExpSequence18(formalParameter, actualParameter, impliciter);
                    break;
                case 19:
                    ExpSequence19(formalParameter, actualParameter, impliciter);
                    break;
                case 20:
                    ExpSequence20(formalParameter, actualParameter, impliciter, callInfo);
                    break;
                case 21:
                    ExpSequence21(formalParameter, actualParameter);
                    break;
                case 22:
                    ExpSequence22(formalParameter, actualParameter, callerType, calleeType);
                    break;
                case 25:
                    ExpSequence25(formalParameter, actualParameter, callerType, calleeType);
                    break;
                case 28:
                    ExpSequence28(formalParameter, actualParameter, impliciter);
                    break;
                case 29:
                    ExpSequence29(formalParameter, actualParameter);
                    break;
                case 30:
                    ExpSequence30(formalParameter, actualParameter, impliciter);
                    break;
                case 31:
                    ExpSequence31(formalParameter, actualParameter, impliciter, callInfo);
                    break;
                case 32:
                    ExpSequence32(formalParameter, actualParameter);
                    break;
                case 33:
                    ExpSequence33(formalParameter, actualParameter, InsertPos.CopyIn);
                    break;
                case 34:
                    ExpSequence34(formalParameter, actualParameter);
                    break;
                case 35:
                    ExpSequence35(formalParameter, actualParameter);
                    break;
                case 36:
                    ExpSequence36(formalParameter, actualParameter);
                    break;
                case 37:
                    ExpSequence37(formalParameter, actualParameter);
                    break;
                case 38:
                    ExpSequence38(formalParameter, actualParameter);
                    break;
                case 39:
                    ExpSequence39(formalParameter, actualParameter);
                    break;
                case 40:
                    ExpSequence40(formalParameter, actualParameter);
                    break;
                case 41:
                    ExpSequence41(formalParameter, actualParameter);
                    break;
                case 42:
                    ExpSequence42(formalParameter, actualParameter);
                    break;
                case 43:
                    ExpSequence43(formalParameter, actualParameter);
                    break;
                case 44:
                    ExpSequence44(formalParameter, actualParameter, InsertPos.CopyIn);
                    break;
                case 45:
                    ExpSequence45(formalParameter, actualParameter);
                    break;
                case 46:
                    ExpSequence46(formalParameter, actualParameter);
                    break;
                case 47:
                    ExpSequence47(formalParameter, actualParameter);
                    break;
                case 48:
                    ExpSequence48(formalParameter, actualParameter);
                    break;
                case 49:
                    ExpSequence49(formalParameter, actualParameter);
                    break;
                case 50:
                    ExpSequence50(formalParameter, actualParameter);
                    break;
                case 51:
                    ExpSequence51(formalParameter, actualParameter);
                    break;
                case 52:
                    ExpSequence52(formalParameter, actualParameter);
                    break;
                case 53:
                    ExpSequence53(formalParameter, actualParameter);
                    break;
                case 54:
                    ExpSequence54(formalParameter, actualParameter);
                    break;
                case 55:
                    ExpSequence55(formalParameter, actualParameter);
                    break;
                case 56:
                    ExpSequence56(formalParameter, actualParameter);
                    break;
                case 57:
                    ExpSequence57(formalParameter, actualParameter);
                    break;
                case 58:
                    ExpSequence58(formalParameter, actualParameter);
                    break;
                case 59:
                    ExpSequence59(formalParameter, actualParameter);
                    break;
                case 60:
                    ExpSequence60(formalParameter, actualParameter);
                    break;
                case 61:
                    ExpSequence61(formalParameter, actualParameter);
                    break;
                case 70:
                    ExpSequence70(formalParameter, actualParameter);
                    break;
                case 71:
                    ExpSequence71(formalParameter, actualParameter);
                    break;
                case 72:
                    ExpSequence72(formalParameter, actualParameter);
                    break;
                case 73:
                    ExpSequence73(formalParameter, actualParameter);
                    break;
                case 74:
                    ExpSequence74(formalParameter, actualParameter);
                    break;
                case 75:
                    ExpSequence75(formalParameter, actualParameter);
                    break;
                case 76:
                    ExpSequence76(formalParameter, actualParameter);
                    break;
                case 77:
                    ExpSequence77(formalParameter, actualParameter);
                    break;
                case 78:
                    ExpSequence78(formalParameter, actualParameter);
                    break;
                case 79:
                    ExpSequence79(formalParameter, actualParameter);
                    break;
                case 80:
                    ExpSequence80(formalParameter, actualParameter);
                    break;
                case 81:
                    ExpSequence81(formalParameter, actualParameter);
                    break;
                case 82:
                    ExpSequence82(formalParameter, actualParameter);
                    break;
                case 83:
                    ExpSequence83(formalParameter, actualParameter);
                    break;
                case 84:
                    ExpSequence84(formalParameter, actualParameter);
                    break;
                case 85:
                    ExpSequence85(formalParameter, actualParameter);
                    break;
                case 86:
                    ExpSequence86(formalParameter, actualParameter);
                    break;
                case 87:
                    ExpSequence87(formalParameter, actualParameter);
                    break;
                case 89:
                    ExpSequence89(formalParameter, actualParameter);
                    break;
                case 90:
                    ExpSequence90(formalParameter, actualParameter);
                    break;
                case 92:
                    ExpSequence92(formalParameter, actualParameter);
                    break;
                case 93:
                    ExpSequence93(formalParameter, actualParameter);
                    break;
                case 94:
                    ExpSequence94(formalParameter, actualParameter);
                    break;
                case 95:
                    ExpSequence95(formalParameter, actualParameter);
                    break;
                case 96:
                    ExpSequence96(formalParameter, actualParameter);
                    break;
                case 97:
                    ExpSequence97(formalParameter, actualParameter);
                    break;
                case 98:
                    ExpSequence98(formalParameter, actualParameter);
                    break;
                case 99:
                    ExpSequence99(formalParameter, actualParameter);
                    break;
                case 100:
                    ExpSequence100(formalParameter, actualParameter);
                    break;
                case 131:
                    ExpSequence131(formalParameter, actualParameter);
                    break;
                case 132:
                    ExpSequence132(formalParameter, actualParameter);
                    break;
                case 133:
                    ExpSequence133(formalParameter, actualParameter);
                    break;
                case 134:
                    ExpSequence134(formalParameter, actualParameter);
                    break;
                case 135:
                    ExpSequence135(formalParameter, actualParameter);
                    break;
                case 136:
                    ExpSequence136(formalParameter, actualParameter, impliciter);
                    break;
                case 137:
                    ExpSequence137(formalParameter, actualParameter, impliciter);
                    break;
                case 138:
                    ExpSequence138(formalParameter, actualParameter, impliciter, callInfo);
                    break;
                case 139:
                    ExpSequence139(formalParameter, actualParameter);
                    break;
                case 140:
                    ExpSequence140(formalParameter, actualParameter);
                    break;
                case 141:
                    ExpSequence141(formalParameter, actualParameter);
                    break;
                case 142:
                    ExpSequence142(formalParameter, actualParameter, impliciter);
                    break;
                case 143:
                    ExpSequence143(formalParameter, actualParameter);
                    break;
                case 144:
                    ExpSequence144(formalParameter, actualParameter);
                    break;
                case 145:
                    ExpSequence145(formalParameter, actualParameter);
                    break;
                case 799:
                    ExpSequence799(formalParameter, actualParameter);
                    break;
                case 800:
                    ExpSequence800(formalParameter, actualParameter);
                    break;
                case 801:
                    ExpSequence801(formalParameter, actualParameter);
                    break;
                case 806:
                    ExpSequence806(formalParameter, actualParameter);
                    break;
                case 807:
                    ExpSequence807(formalParameter, actualParameter);
                    break;
                case 996:
                    ExpSequence996(formalParameter, actualParameter);
                    break;
                case 997:
                    ExpSequence997(formalParameter, actualParameter);
                    break;
                case 998:
                    ExpSequence998(formalParameter, actualParameter);
                    break;
                case 999:
                    ExpSequence999(formalParameter, actualParameter);
                    break;
                case 1000:
                    ExpSequence1000(formalParameter, actualParameter);
                    break;
                case 1001:
                    ExpSequence1001(formalParameter, actualParameter);
                    break;
                default:
                    // Any number without a case, including the gaps between the listed ones,
                    // aborts the expansion with the offending number in the message.
                    throw new PlusExpandException("Sequencenumber not valid: " + sequenceNumber);
            }

            // AccessIdent lives only for one expansion, so any reuse of the copy-in temporary by
            // copy-out code must happen inside the sequence call above. This also keeps a stale
            // temp from leaking into the next expansion of the same info.
            actualParameter.AccessIdent = null;
        }

        ///<summary>
        /// When an OB1 reads or writes a TEMP variable, a temporary variable TCS must be added.
        /// The adding is done by ExpandAPConversions, in which also parameters are handled.
        /// In case of TEMP parameters, the target of the reference will be the temporary variable
        /// in the OB1. Therefore, in cases where a parameter is converted and still refers to
        /// this other variable, we have to add a copyin/out action of the ref target.
        ///</summary>
        ///<param name="parameterSection"></param>
        ///<param name="actualParameter"></param>
        private void AddCopyInTCS(
            Section parameterSection,
            ActualAccessInfo actualParameter)
        {
            // An actual parameter without an operand has nothing to copy.
            var arg = actualParameter.Operand;
            if (arg == null)
            {
                return;
            }

            // Only operands whose RefId has an ident saved in DIManager get the extra copy action.
            // For any other operand the method returns without emitting code.
            var argRefIdent = DIManager.GetSavedDIIdent(((IIdent)arg).RefId);
            if (argRefIdent == null)
            {
                return;
            }

            // IN and INOUT parameters both need the ref target copied in. The statement type is
            // built from the actual's software type and the operand's bit size.
            if (parameterSection == Section.IN || parameterSection == Section.INOUT)
            {
                // copyin/copyout must be added
                var st = Type.FromTypeAndSize(actualParameter.SwType, actualParameter.Operand.BitSize);
                // Each statement produced by the copy-in callbacks is appended at the copy-in
                // insert position.
                CallCopyInCallBacks((IOperand)argRefIdent, st, stmt => AddPStmnt(stmt, InsertPos.CopyIn), actualParameter);
            }

            // An IN parameter has no copy-out, so its saved entry is dropped here. For INOUT the
            // entry is kept so that AddCopyOutTCS can still find it; that method removes it.
            if (parameterSection == Section.IN)
            {
                DIManager.RemoveSavedDIIdent(((IIdent)arg).RefId);
            }
        }

        /// <summary>
        /// Fills the callback in the debug manager with the full statement UID - using
        ///  the first context UID and the context separation bits.
        ///</summary>
        ///<returns>
        /// The full statement UID (16 Bit) if the context hold valid
        ///	first context UID. Otherwise 0 will be returned.
        ///</returns>
        public override int GetNextStatementUID()
        {
            int compileUnitId;
            int languageElementId;

            // The UID comes from the first language element found in the context; see
            // TryToGetNextLanguageElementOfContext for the search order.
            if (this.TryToGetNextLanguageElementOfContext(out compileUnitId, out languageElementId))
            {
                return this.GetNextDebugInfoUid(compileUnitId, languageElementId);
            }

            // 0 is returned when debugging is disabled or no context UID resolves to a language
            // element.
            return 0;
        }

        /// <summary>
        /// Gets the language element identifier of context.
        ///</summary>
        private int GetLanguageElementIdOfContext()
        {
            int compileUnitId;
            int languageElementId;

            // Uses the same search as GetNextStatementUID but returns only the element id, without
            // creating a debug info UID.
            if (this.TryToGetNextLanguageElementOfContext(out compileUnitId, out languageElementId))
            {
                return languageElementId;
            }

            // 0 means no language element was found, the same convention GetNextStatementUID uses.
            return 0;
        }

        /// <summary>
        /// Gets the language element identifier of context.
        ///</summary>
        ///<param name="compileUnitId">The compile unit identifier.</param>
        ///<param name="languageElementId">The language element identifier.</param>
        public bool TryToGetNextLanguageElementOfContext(
            out int compileUnitId, out int languageElementId)
        {
            // Both outputs start at -1, so a false return always leaves -1 in them, whichever exit
            // is taken.
            languageElementId = -1;
            compileUnitId = -1;
            // With debugging disabled, no context UID is looked at at all.
            if (!this.DIManager.IsDebuggingEnabled)
            {
                return false;
            }

            // The context UIDs are checked in order, and the first one that resolves to a language
            // element wins.
            foreach (var curDebugInfoUid in this.ContextUIds)
            {
                // Only positive UIDs are looked up. For example, with context UIDs -3, 0 and 17,
                // the first two are skipped and only 17 is passed to the debug info creator.
                if (curDebugInfoUid != 0 && (curDebugInfoUid >= 0))
                {
                    // Only the first language element of the UID is used; a UID without elements
                    // is skipped and the search moves to the next one.
                    var le = this.m_DebugInfoCreator
                               .GetLanguageElements(curDebugInfoUid)
                               .FirstOrDefault();
                    if (le != null)
                    {
                        languageElementId = le.ElementId;
                        compileUnitId = le.CompileUnitId;
                        return true;
                    }
                }
            }

            return false;
        }

        ///<summary>
        /// Add copy-out statement to access de-assembled DI-Operand.
        ///</summary>
        ///<param name="parameterSection">	Code section</param>
        ///<param name="actualParameter">	Link between DI-Idents and Operands for Callback</param>
        private void AddCopyOutTCS(Section parameterSection, ActualAccessInfo actualParameter)
        {
            // Like AddCopyInTCS, this only acts for operands whose RefId has a saved DI ident.
            var arg = actualParameter.Operand;
            if (arg == null)
            {
                return;
            }

            var argRefIdent = DIManager.GetSavedDIIdent(((IIdent)arg).RefId);
            if (argRefIdent == null)
            {
                return;
            }

            // Only OUT, INOUT and RETURN parameters write back, and their copy-out callbacks
            // append statements at the copy-out insert position. Every other section emits nothing
            // here.
            switch (parameterSection)
            {
                case Section.OUT:
                case Section.INOUT:
                case Section.RETURN:
                    {
                        // The type is built from the operand's own bit size, which here is the
                        // same object as actualParameter.Operand.
                        var st = Type.FromTypeAndSize(actualParameter.SwType, arg.BitSize);
                        CallCopyOutCallBacks((IOperand)argRefIdent, st, stmt => AddPStmnt(stmt, InsertPos.CopyOut), actualParameter);
                    }
                    break;
            }

            // The saved entry is removed for every section once an entry was found, so a second
            // copy-out call for the same RefId returns early.
            DIManager.RemoveSavedDIIdent(((IIdent)arg).RefId);
        }

        /// <summary>
        /// Generate dynamic array bounds and attach it to the pointer parameter.
        ///</summary>
        ///<param name="formalParameter"> Formal Parameter</param>
        ///<param name="actualParameter"> Actual Parameter</param>
        private void GenerateDynamicArrayBounds(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            //handle V7.1 block languange level
            if (this.LanguageLevel < 6)
            {
                // Blocks below language level 6 get no bound information, even for variable-length
                // or VARIANT formals.
                return;
            }

            //array with variable length or variant data
            if (
                (PlusExpandUtilities.IsOneOfTheFormalArraydimensionsOfVariableLength(formalParameter)
                || (formalParameter.Type == TypeClass.VARIANT && IsTargetSupportingReferences()))
                && PlusExpandUtilities.IsTheActualParameterAnArrayWithFixedBounds(actualParameter))
            {
                //generation of array boundaries and corresponding code
                this.GenerateAndSetDynamicArrayBounds(
                    this.NewCallPointer(formalParameter.NativeLocation), actualParameter.Operand, InsertPos.CopyIn);
            }
        }

        /// <summary>
        /// Generates the and set dynamic array bounds.
        ///</summary>
        ///<param name="destIdent">The dest ident.</param>
        ///<param name="srcIdent">The src ident.</param>
        ///<param name="insertPos">The insert position.</param>
        private void GenerateAndSetDynamicArrayBounds(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent destIdent, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent srcIdent, InsertPos insertPos)
        {
            // The outputs are zero-initialized because they are passed as out arguments to both
            // generators in the condition below.
            var boundaryInfoStructOffset = 0U;
            var boundaryInfoLength = 0U;
            var numberOfDimensions = 0;
            // The absolute global access generator is tried first. Because of short-circuit
            // evaluation, the type-data generator runs only when it returns false, and then
            // srcIdent must be an ISimaticStorage or the cast throws.
            if (this.GenerateArrayBoundsInfoForAbsoluteGlobalAccess(srcIdent, out boundaryInfoStructOffset, out boundaryInfoLength, out numberOfDimensions) ||
                GenerateDynamicArrayBounds(((ISimaticStorage)srcIdent).GetMember().TypeData, out boundaryInfoStructOffset, out boundaryInfoLength, out numberOfDimensions))
            {
                // The area for the bound information is derived from the calling block's type, so
                // the caller must be an IIECPLObject.
                var blckType = PlusExpandUtilities.BlockTypeToMC7PlusArea(((IIECPLObject)this.Caller).Blocktype, true);
                // SET_BOUNDS gets 2n+1 values for n dimensions, the same count
                // GetBoundaryInformationStruct writes: one dimension count plus a lower and upper
                // bound per dimension. For example, 2 dimensions give 5.
                this.AddPStmnt(
                    this.CreateSET_BOUNDS(
                            destIdent,
                            (numberOfDimensions * 2) + 1,
                            this.NewAreaAccess(blckType, boundaryInfoStructOffset, boundaryInfoLength)),
                    insertPos);
            }
        }

        /// <summary>
        /// Generates the array bounds info.
        ///</summary>
        ///<param name="srcIdent">The src ident.</param>
        ///<param name="boundaryInfoStructOffset">The boundary info struct offset.</param>
        ///<param name="boundaryInfoLength">Length of the boundary info.</param>
        ///<param name="numberOfDimensions">The number of dimensions.</param>
        ///<returns></returns>
        private bool GenerateArrayBoundsInfoForAbsoluteGlobalAccess(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent srcIdent, out uint boundaryInfoStructOffset, out uint boundaryInfoLength, out int numberOfDimensions)
        {
            // All outputs are zero, and false is returned, when srcIdent is not an absolute global
            // access.
            boundaryInfoStructOffset = 0U;
            boundaryInfoLength = 0U;
            numberOfDimensions = 0;
            var absGlobalAccess = srcIdent as IAbsoluteGlobalAccessInternal;
            if (absGlobalAccess != null)
            {
                // The target's byte order is passed on so that the bound values are stored in the
                // layout the target reads.
                bool isLittle = this.IsTargetLittleEndian();
                // The bounds go into the block's immediate long table through DynamicArrayBounds,
                // which reports where they ended up through the offset and length outputs.
                var dynArrBounds = new DynamicArrayBounds(this.m_ImmediateLongTable, isLittle);

                // Each dimension becomes a (lower, upper) pair in declaration order. For example,
                // bounds [1..10, 0..3] become (1,10) and (0,3).
                var bounds = absGlobalAccess.Bounds.Select(
                        a => new Tuple<int, int>(a.LowerBound, a.UpperBound)).ToList();

                // The result of FillDynamicArrayBounds is returned unchanged, so a false from it
                // also makes the caller try the type-data generator.
                return dynArrBounds.FillDynamicArrayBounds(
                    bounds, out boundaryInfoStructOffset, out boundaryInfoLength, out numberOfDimensions);
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is target supporting references].
        ///</summary>
        ///<returns></returns>
        private bool IsTargetSupportingReferences()
        {
            // The reference check is made against the PLC of the current block, which must
            // implement ITargetInfoProvider.
            return PlusExpandUtilities.DoesPLCSupportReferences(((ITargetInfoProvider)this.m_block).PLC);
        }

        /// <summary>
        /// Gets the boundary information struct.
        ///</summary>
        ///<param name="boundaryInfo">The boundary info.</param>
        ///<param name="isLittle">if set to <c>true</c> [is little].</param>
        ///<returns></returns>
        private byte[] GetBoundaryInformationStruct(BoundaryInformation boundaryInfo, bool isLittle)
        {
            // The struct starts with the dimension count, encoded in the requested byte order.
            var ret = GetBytes(boundaryInfo.dimensions, isLittle);

            // Each dimension then adds its lower bound followed by its upper bound. For example, 2
            // dimensions with bounds 0..9 and 1..3 give the sequence 2, 0, 9, 1, 3; bounds must
            // hold at least dimensions entries.
            for (int i = 0; i < boundaryInfo.dimensions; i++)
            {
                ret = AddBytes(ret, GetBytes(boundaryInfo.bounds[i].lower, isLittle));
                ret = AddBytes(ret, GetBytes(boundaryInfo.bounds[i].upper, isLittle));
            }

            // The result is the concatenation built by AddBytes, with dimensions * 2 + 1 encoded
            // values in total.
            return ret;
        }
    }
}
