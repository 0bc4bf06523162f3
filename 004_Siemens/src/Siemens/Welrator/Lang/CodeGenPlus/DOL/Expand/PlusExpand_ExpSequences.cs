using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.External.Interface;
using Siemens.Welrator.Lang.CodeGenPlus.Impl;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
	public sealed partial class PlusExpand : PlusExpandBase
	{
    // needs array access or reference sequence at l1 and pointer sequole for FC
    private void ExpSequence15ParaStat(AccessInfoBase destParam,
      ActualAccessInfo actualParameter, InsertPos insertPos)
    {
      ////  l1: MOVE_MREF &spare, <app>   ;; second indirect access
      ////      ADDOFF ptr,B#16#88,var    ;; var ident of formal param
      ////      MOVE   ptr2,%AR1
      ////      MOVE_MREF &var,ptr        ;; pointer to actual instance
      ////      INC_REF a? ("instance backlink")
      ////      fin:

      INativeIdent ptrHeap = null;

      // This is evaluated once, and it controls whether ptrHeap is set, which in turn picks the
      // pointer source below.
      bool needArrayAccessOrRefSeq = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand);

      IIdent anyVarIdentPtr;
      IIdent anyVarIdent;
      IIdent anyDBIdent;

      // propagadion of type from actual parameter to variable sequendce P_PSTR_TO_X via pstmnt
      ExpandAnyAccessIdents(destParam, true, false, out anyVarIdentPtr, out anyVarIdent, out anyDBIdent);

      if (needArrayAccessOrRefSeq)
      {
        // The pointer returned here is stored into the Any's variable part. Otherwise a pointer is
        // built from the own-instance interface area further down.
        ptrHeap = ExpandAccess(actualParameter, insertPos, 
          false /* don't need read access */,
          false /* don't need write access */,
          false /* no need to create variable temp, is pointer to const itself */,
          false /* don't need final waiting loop */,
          false) as INativeIdent;
      }

      // Only a non-typesafe actual area or an instance-of access can go on a formal Any. Any other
      // operand reaches the throw below, before its ANY header is written. The array or reference
      // expansion above may already have been emitted by then.
      if (!PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) ||
        actualParameter is ActualInstanceOfAccessInfo)
      {
        INativeIdent ptrInst = null;

        IIdent destPointer = anyVarIdentPtr;

        // The header constant depends on both the actual parameter and the block's programming
        // language.
        IIdent headerConstant = NewNativeConstant(TypeClass.DWORD, OperandWidth.DW, PlusExpandUtilities.GetAnyHeaderConstant(actualParameter, GetProgrammingLanguage()));

        // The formal area decides how the header is stored. A non-typesafe formal gets a plain
        // DWORD MOVE, and a typesafe formal gets PUTU_PTR.
        if (!PlusExpandUtilities.IsTypeSafe(destParam.ParameterArea))
        {
          // P_PSTR_TO_X -> MOVE_MREF
          AddPStmnt(CreateMOVE(TypeClass.DWORD, destPointer,
            headerConstant), insertPos);
        }
        else
        {
          //typesafe: PUTUX -> MOVE_MREF
          IConstant length = NewNativeConstant(TypeClass.BYTE, OperandWidth.B, 4);

          // PUTU_PTR receives the byte count 4, which is the width of the DWORD header constant.
          AddPStmnt(NewPlusStatement(PlusOperator.PUTU_PTR, TypeArray(new TypeClass[]{PlusExpandUtilities.GetBasicType(TypeClass.DWORD)}), new IIdent[]{length, destPointer, headerConstant}), insertPos);
        }

        // P_PSTR_TO_X -> MOVE_MREF
        if (ptrHeap != null)
        {
          AddPStmnt(CreateMOVE_MREF(anyVarIdent, ptrHeap), insertPos);
        }
        else
        {
          // The value -1 is always replaced by one of the two branches below.
          int offset = -1;

          if (actualParameter is ActualInstanceOfAccessInfo)
          {
            // An instance-of access takes its offset from OffsetCl instead of GetOffset().
            offset = ((ActualInstanceOfAccessInfo) actualParameter).OffsetCl;
          }
          else
          {
            offset = actualParameter.GetOffset();
          }

          ptrInst = NewLocalPointer();

          // The pointer is the block's own instance interface-variable area plus the actual
          // parameter's offset.
          AddPStmnt(CreateADDOFF(ptrInst, NewBlockPtrOwnInst(
            ParameterArea.AT_InterfaceVar), offset), insertPos);

          AddPStmnt(CreateMOVE_MREF(anyVarIdent, ptrInst), insertPos);
        }

        // The reference count is raised after the pointer is stored, whichever branch produced it.
        IncRefForInterfaceVar(actualParameter, anyVarIdent, insertPos);
      }
      else
      {
        // This is reached only for a typesafe actual area that is not an instance-of access. The
        // ANY header has not been written at this point.
        throw new PlusExpandException("Typesafe actual operand on formal Any is not allowed.");
      }
    }

    // @Sequence
    // ParaStat: formalparameter [ancestor-typed] IN/OUT/IN_OUT of any datatype
    // actual parameter operand
    //       /   \                           /     \-\
    // not byte  byte                      sectio-1/2/3
    //
    //  l1:       MOVE arg,loc
    //            MOVE loc,spare
    //            MOVE_DIRECT arg,loc
    private void ExpSequence16(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // Copy-in must stay ahead of copy-out. The copy-out step depends on the AccessIdent that
      // copy-in stores.
      if (formalParameter.DoCopyIn)
      {
        ExpSequence16In(formalParameter, actualParameter, impliciter);
      }

      if (formalParameter.DoCopyOut)
      {
        ExpSequence16Out(formalParameter, actualParameter, impliciter);
      }
    }

    // @Sequence
    // ParaStat: formalparameter [ancestor-typed] IN/IN_OUT of any datatype
    // actual parameter operand
    //       /   \                           /     \-\
    // not byte  byte                       sectio-1/2/3
    //
    //  l1:       MOVE_DIRECT arg,loc
    private void ExpSequence16In(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter,
      ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent srcExpand = null;
      // The ancestor-typed formal is addressed through a call slot, whereas static formals use an
      // instance-relative constant offset.
      IIdent destExpand = NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn,
          formalParameter.DoCopyOut /*read*/,
          formalParameter.DoCopyOut /*write*/,
          false /* no need to create a variable temp, there already is one */,
          true /* final loop */,
          false);

        // Keep this expanded access on the actual parameter so ExpSequence16Out can reuse it. The
        // dispatcher runs copy-in before copy-out, and the read/write flags above are DoCopyOut,
        // so the same access also supports the later write.
        actualParameter.AccessIdent = srcExpand;
      }
      else
      {
        // This is a read-only expansion at CopyIn with a final wait loop. No AccessIdent is
        // stored, so copy-out expands its own access.
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
      }

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyIn);
    }

    // ET/LD_Q/ST for IEC_TIMER(IN)
    private void CreateIECTimerAccess(ActualAccessInfo actualParameter, IIdent actParam, IIdent formParam)
    {
      // Plain TIMER/COUNTER operands use a single ET. Anything else is treated as an IEC timer or
      // counter member, read with LD_Q and stored with ST.
      if (actualParameter.Type == TypeClass.TIMER || actualParameter.Type == TypeClass.COUNTER)
      {
        ExpandedLinkList.AddPStmntCopyIn(CreateET(actualParameter.Type, formParam, actParam));
      }
      else
      {
        // The operand here is expected to be an ISimaticStorage so its parent type can be checked.
        ISimaticStorage operand = actualParameter.Operand as ISimaticStorage;
        TypeClass srcType = TypeClass.TIMER;

        // The source type defaults to TIMER and becomes COUNTER only when the parent is an
        // IEC_COUNTER.
        if (operand.ParentOperandType == TypeClass.IEC_COUNTER)
        {
          srcType = TypeClass.COUNTER;
        }
        ExpandedLinkList.AddPStmntCopyIn(CreateLD_Q(srcType, actParam));
        ExpandedLinkList.AddPStmntCopyIn(CreateST(formParam));
      }
    }


    // @Sequence
    // ParaStat: formalparameter [ancestor-typed] IN/OUT of any datatype
    // actual parameter operand
    //       /   \                           /     \-\
    // not byte  byte                       sectio-1/2/3
    //
    //  l1:       MOVE loc,spare
    private void ExpSequence16Out(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter,
      ICallExpandImplicitConvertHelper impliciter)
    {
      // An IEC_TIMER member is rejected before any copy-out instruction is emitted.
      if (actualParameter.IsIECTIMER)
      {
        throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
      }

      IIdent srcExpand = null;
      IIdent destExpand = NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

      // An access saved by copy-in is reused so both directions address the same element. Without
      // one, for example on a pure OUT where copy-in never ran, a fresh write-only access is
      // expanded at CopyOut.
      if (actualParameter.AccessIdent != null)
      {
        srcExpand = actualParameter.AccessIdent;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyOut,
        false /*read*/,
        true /*write*/,
          false /* no need to create a variable temp, there already is one */,
          true /* final loop */,
          false);
      }

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyOut);
    }

    // @Sequence
    // ParaStat: formalparameter [static] IN/OUT/IN_OUT of any datatype
    // actual parameter operand
    //       /   \                           /     \-\                  /     \-\
    // not byte  byte                       sectio-1/2/3              DB   DI/I/TEMP
    //
    //  l1:       MOVE_DIRECT arg,loc
    //  l2:       MOVE arg,loc
    private void ExpSequence17(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      if (formalParameter.DoCopyIn)
      {
        // The && binds tighter than ||, so the Section.I test applies only to IInterfaceAccess
        // operands. This condition is repeated for copy-out below, and both copies must stay
        // identical or the in and out paths pick different sequences.
        if (actualParameter.Operand.Scope == OperandScope.MW /*covers: instance DB, output, loacl and temp*/ ||
            actualParameter.Operand is /*instance DB or referenced AS IDENT*/ IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == Section.I ||
            actualParameter.Operand.Scope == OperandScope.PM /*constant*/ || actualParameter.Operand.Scope == OperandScope.NONE /*constant: CONST STRING, I feel lost*/)
        {
          ExpSequence17NotInstLocalIn(formalParameter, actualParameter, impliciter);
        }
        else
        {
          ExpSequence17InstIn(formalParameter, actualParameter, impliciter);
        }
      }

      if (formalParameter.DoCopyOut)
      {
        // This must be the same test as the copy-in branch above, so one parameter uses matching
        // NotInstLocal or Inst paths in both directions.
        if (actualParameter.Operand.Scope == OperandScope.MW /*covers: instance DB, output, loacl and temp*/ ||
            actualParameter.Operand is /*instance DB or referenced AS IDENT*/ IInterfaceAccess && ((IInterfaceAccess)actualParameter.Operand).Section == Section.I ||
            actualParameter.Operand.Scope == OperandScope.PM /*constant*/ || actualParameter.Operand.Scope == OperandScope.NONE /*constant: CONST STRING, I feel lost*/)
        {
          ExpSequence17NotInstLocalOut(formalParameter, actualParameter, impliciter);
        }
        else
        {
          ExpSequence17InstOut(formalParameter, actualParameter, impliciter);
        }
      }
    }

    private void ExpSequence17NotInstLocalIn(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent srcExpand = null;

      // A type operand is written by ExpSequence21 as a block number or DB reference. The early
      // return skips TransferValue and any copy-out handling in this method.
      if (actualParameter.Operand is ITypeOperand)
      {
        //data/time contant on a static input can be an immediate value at compile time

        ExpSequence21(formalParameter, actualParameter);

        //tranfer is done
        return;
      }

      //call the access expression
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn,
          formalParameter.DoCopyOut /*read*/,
          formalParameter.DoCopyOut /*write*/,
          false /* no need to create a variable temp, there already is one */,
          true /* final loop */,
          false);

        // Stored for ExpSequence17NotInstLocalOut, which looks it up only in its own
        // array/reference branch.
        actualParameter.AccessIdent = srcExpand;
      }
      else if (actualParameter.IsInNative)
      {
        //get the location of the actual parameter as source expansion
        srcExpand = actualParameter.Operand;
      }
      else
      {
        // This is a read-only expansion. Copy-out will expand its own write access.
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
      }

      //get the location of the formal parameter
      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyIn);
    }

    private void ExpSequence17InstIn(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent srcExpand = null;

      //get the location of the formal parameter
      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      //call the access expression
      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn,
          formalParameter.DoCopyOut /* read */,
          formalParameter.DoCopyOut /* write */,
          false /* no need to create a variable temp, there already is one */,
          true /* final loop */,
          false);

        actualParameter.AccessIdent = srcExpand;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
      }

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyIn);
    }

    private void ExpSequence17NotInstLocalOut(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // An IEC_TIMER member is rejected before any copy-out instruction is emitted.
      if (actualParameter.IsIECTIMER)
      {
        throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
      }

      IIdent srcExpand = null;

      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        // The saved access is consulted only for array or reference operands. Every other operand
        // is taken directly or expanded again for write.
        if (actualParameter.AccessIdent != null)
        {
          srcExpand = actualParameter.AccessIdent;
        }
        else
        {
          srcExpand = ExpandAccess(actualParameter, InsertPos.CopyOut,
          false /*read*/,
          true /*write*/,
            false /* no need to create a variable temp, there already is one */,
            true /* final loop */,
            false);
        }
      }
      else if (actualParameter.IsInNative)
      {
        //get the location of the actual parameter as source expansion
        srcExpand = actualParameter.Operand;
      }
      else
      {
        // Write-only expansion at CopyOut for operands that are neither array/reference nor
        // native.
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyOut, 
          false /*read*/, 
          true /*write*/, 
          false, /*createVariableTempForRefAndArray*/
          true /*waitLoopAtEnd*/,
          false);
      }

      // The destination is built after the source expansion, so its statements follow the source
      // access.
      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyOut);
    }

    private void ExpSequence17InstOut(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter,
      ICallExpandImplicitConvertHelper impliciter)
    {
      // An IEC_TIMER member is rejected before any copy-out instruction is emitted.
      if (actualParameter.IsIECTIMER)
      {
        throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
      }

      IIdent srcExpand = null;

      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      // An AccessIdent saved by copy-in is reused. Without one, a new write access is expanded at
      // CopyOut.
      srcExpand = actualParameter.AccessIdent ?? ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyOut);
    }

    // @Sequence
    // ParaStat: formalparameter [static] BLOCK_TYPE
    // actual parameter operand
    //         /     \-\               /   \         /  \
    //  number constant-1/2      not FB/function    DB temp/I/Q
    //                              |
    //                              +-------\                      /    \
    //  l1:                                  MOVE loc,<constant>   DI instance
    //  l2:                                  MOVE <constant>,loc  other
    private void ExpSequence18(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // Copy-in runs before copy-out so that ExpSequence18Out can reuse the access stored by
      // ExpSequence18In.
      if (formalParameter.DoCopyIn)
      {
        ExpSequence18In(formalParameter, actualParameter, impliciter);
      }

      if (formalParameter.DoCopyOut)
      {
        ExpSequence18Out(formalParameter, actualParameter, impliciter);
      }
    }
    private void ExpSequence18In(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent baseIdent = actualParameter.Operand;
      if (actualParameter.IsIECTIMER)
      {
        baseIdent = IdentManager.IdentFactory.GetTempParentIdent((ISimaticStorage)baseIdent);
      }

      IIdent srcExpand = null;

      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn,
          formalParameter.DoCopyOut, //read
          formalParameter.DoCopyOut, //write
          false /*no need to create a variable temp, there already is one */,
          true /*final loop */,
          false);

        actualParameter.AccessIdent = srcExpand;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
      }

      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyIn);
    }

    private void ExpSequence18Out(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // An IEC_TIMER member is rejected before any copy-out instruction is emitted.
      if (actualParameter.IsIECTIMER)
      {
        throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
      }

      IIdent srcExpand = null;

      if (actualParameter.AccessIdent != null)
      {
        srcExpand = actualParameter.AccessIdent;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);
      }

      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyOut);
    }

    // @Sequence
    // ParaStat: formalparameter [static] ANY
    // actual parameter operand
    //       /   \                           /     \-\
    // number constant-1/2        DB temp/Q/I/M/DI/instance    other
    //
    //  l1:       MOVE arg,loc
    //  l2:       MOVE_DIRECT arg,loc
    private void ExpSequence19(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // Copy-in runs before copy-out so that ExpSequence19Out can reuse the AccessIdent set here.
      if (formalParameter.DoCopyIn)
      {
        ExpSequence19In(formalParameter, actualParameter, impliciter);
      }

      if (formalParameter.DoCopyOut)
      {
        //MOVE loc, spare
        //MOVE spare, arg
        ExpSequence19Out(formalParameter, actualParameter, impliciter);
      }

    }

    private void ExpSequence19In(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent srcExpand = null;

      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn,
          formalParameter.DoCopyOut, //read
          formalParameter.DoCopyOut, //write
          false /*no need to create a variable temp, there already is one */,
          true /*final loop */,
          false);

        actualParameter.AccessIdent = srcExpand;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
      }

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyIn);
    }

    private void ExpSequence19Out(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // An IEC_TIMER member is rejected before any copy-out instruction is emitted.
      if (actualParameter.IsIECTIMER)
      {
        throw new PlusExpandException("IEC_TIMER member not allowed for copy-out");
      }

      IIdent srcExpand = null;

      IIdent destExpand = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);

      if (actualParameter.AccessIdent != null)
      {
        srcExpand = actualParameter.AccessIdent;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyOut, false, true, false, true, false);
      }

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyOut);
    }

    /// <summary>
    /// ParaStat sequence 20 has no separate handling and is expanded exactly as sequence 10.
    /// </summary>
    private void ExpSequence20(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter, ICallInfo callInfo)
    {
      ExpSequence10ParaStat(formalParameter, actualParameter, impliciter, callInfo);
    }

    // @Sequence
    // ParaStat: formalparameter [static/List] ANY, PointerToBlockType
    // actual parameter operand type of any
    //        type of data block, FB/function
    //   |                |
    //  l1               l2
    //       l1: NADDR_DIRECT
    //           MOVE_DBNO
    //       l2: MOVE <actual-param>,<DW destination>
    private void ExpSequence21(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter)
    {
      ////  l1:  NADDR_DIRECT
      ////       MOVE_DBNO
      ////  l2:  MOVE <actual-param>,<DW destination>

      if (actualParameter.Operand is IDBBlock) // l1
      {
        // For a data block, its address is taken into a local pointer first. MOVE_DBNO then copies
        // the DB number from that pointer into the formal.
        INativeIdent ptrHeap = NewLocalPointer();

        // NADDR_DIRECT
        ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT(ptrHeap, actualParameter.Operand));

        // MOVE_DBNO
        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_DBNO(
          NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), ptrHeap));
      }
      else // l2
      {
        IIdent actValue = null;
        // actual parameter can be DI, SFB, DB, block type constant
        if (actualParameter.Operand is IConstant)
        {
          // A constant actual is moved as it stands.
          actValue = actualParameter.Operand;
        }
        else
        {
          // A block operand is reduced to its number in a WORD constant. For example, number 5
          // becomes WORD 5; the uint cast must fit OperandWidth.W.
          uint blockNumber = (uint)((ITypeOperand)actualParameter.Operand).Number;
          actValue = NewNativeConstant(TypeClass.WORD, OperandWidth.W, blockNumber);
        }

        ExpandedLinkList.AddPStmntCopyIn(
          CreateMOVE(TypeClass.WORD,
            NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool),//destination
            actValue));//actual value
      }
    }

    // @Sequence
    // ParaStat: formalparameter any pointer
    // actual parameter operand
    //        | |     \
    //  SFC/SFB DB/FC  DI __________
    //
    //  l1:    MOVE loc,BP_OWN_DI_DB   ;; o */
    //                                 ;; f 1 ;; o */
    //                                 ;; f 2 */
    //                                 ;; f 3 ;; o */
    //                                 ;; f 4 ;; o */
    //                                 ;; f 5 ;; o */
    //                                 ;; f 6 : o */
    //
    //  l2:    MOVE loc,BLOCK_SLOT      ;; partner case 1 */
    //         MOVE loc,BLOCK_SLOT      ;; partner case 2 */
    //  l3:    MOVE area1,area2         ;; emergency */
    // case 1: SFC/SFB => FC/DB
    // case 2: FC/DB => FC/DB
    private void ExpSequence22(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, BlockClass callerType, BlockClass calleeType)
    {
      ////  l1: MOVE loc,BP_OWN_DI_DB   ;; o */
      ////                              ;; f 1 ;; o */
      ////                              ;; f 2 */
      ////                              ;; f 3 ;; o */
      ////                              ;; f 4 ;; o */
      ////                              ;; f 5 ;; o */
      ////                              ;; f 6 ;; o */
      ////
      ////  l2: MOVE loc,BLOCK_SLOT     ;; partner case 1 */
      ////      MOVE loc,BLOCK_SLOT     ;; partner case 2 */

      // l1
      if (calleeType == BlockClass.FC || calleeType == BlockClass.SFC)
      {
        // When the callee is an FC or SFC, the value goes into a call slot. Other callees receive
        // it at the formal's offset in the called instance.
        ExpandedLinkList.AddPStmntCopyIn(
          CreateMOVE(TypeClass.WORD, 
          NewCallSlot(Location.POINTER, formalParameter.NativeLocation), 
          NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool)/*  source*/));
      }
      else // l2
      {
        ExpandedLinkList.AddPStmntCopyIn(
          CreateMOVE(TypeClass.WORD, 
          NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), 
          NewBlockPtrOwnInstIndirectConstOffset(actualParameter.ParameterArea, actualParameter.GetOffset(), actualParameter.IsByteBool) /*  source*/));
      }
    }

    // @Sequence
    // ParaStat: formalparameter BLOCK_TYPE
    // actual parameter operand of type number X constant
    // or
    // ParaStat: formalparameter ANY, ANY_POINTER
    // actual parameter operand
    //        |
    //  SFC/SFB/FC/DB
    //
    //  l1:   MOVE loc1,BLOCK_SLOT
    // MOVE slot,BLOCK_SLOT  partner case 1
    // MOVE slot,BP_OWN_DI_DB  partner case 2
    // MOVE_MREF loc1,BLOCK_SLOT  partner case 3
    //        l1: MOVE BLOCK_SLOT,BLOCK_SLOT ;; o */
    //                              ;; f 1 ;; o */
    //                              ;; f 2 */
    //                              ;; f 3 ;; o */
    //                              ;; f 4 : o */
    //                              ;; f 5 ;; o */
    //                  ;; f 6 ;; o */
    // case 1: SFC/SFB => FC/DB
    // case 2: FC/DB => FC/DB
    // case 3: FC/DB => SFC/SFB
    //
    private void ExpSequence25(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter, BlockClass callerType, BlockClass calleeType)
    {
      ////  l1:  MOVE BLOCK_SLOT,BLOCK_SLOT ;; o */
      ////                              ;; f 1 ;; o */
      ////                              ;; f 2 */
      ////                              ;; f 3 ;; o */
      ////                              ;; f 4 ;; o */
      ////                              ;; f 5 ;; o */
      ////                              ;; f 6 ;; o */

      // l1
      if (calleeType == BlockClass.FC || calleeType == BlockClass.SFC)
      {
        // The FC/SFC test here matches ExpSequence22, since those callees take parameters through
        // call slots.
        ExpandedLinkList.AddPStmntCopyIn(
          CreateMOVE(TypeClass.WORD, 
          NewCallSlot(Location.POINTER, formalParameter.NativeLocation), 
          NewBlockSlot(Location.POINTER, actualParameter.NativeLocation)));
      }
      else
      {
        // Non-FC/SFC callees receive the block slot value at the formal's offset in the called
        // instance.
        ExpandedLinkList.AddPStmntCopyIn(
          CreateMOVE(TypeClass.WORD, 
          NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool), 
          NewBlockSlot(Location.POINTER, actualParameter.NativeLocation)));
      }
    }

    // @Sequence
    // ParaStat: formalparameter [static] IEC_TIMER
    // actual parameter operand
    //       /   \                           /     \-\
    // number constant-1/2        DB temp/Q/I/M/DI/instance    other
    //
    //  l1:       MOVE arg,loc
    //  l2:       MOVE_DIRECT arg,loc
    private void ExpSequence28(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter, ICallExpandImplicitConvertHelper impliciter)
    {
      // ExpSequence28 has copy-in handling and a copy-out hook. Copy-in runs first.
      if (formalParameter.DoCopyIn)
      {
        ExpSequence28In(formalParameter, actualParameter, impliciter);
      }

      if (formalParameter.DoCopyOut)
      {
        ExpSequence28Out(formalParameter, actualParameter, impliciter);
      }

    }

    private void ExpSequence28In(FormalAccessInfo formalParameter,
      ActualAccessInfo actualParameter,
      ICallExpandImplicitConvertHelper impliciter)
    {
      IIdent srcExpand = null;
      // The formal is addressed through a call slot, as in ExpSequence16In, not through an
      // instance offset.
      IIdent destExpand = NewCallSlot(formalParameter.NativeRange, formalParameter.NativeLocation);

      if (PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand))
      {
        srcExpand = ExpandAccess(actualParameter,
          InsertPos.CopyIn,
          formalParameter.DoCopyOut /*read*/,
          formalParameter.DoCopyOut /*write*/,
           false /*no need to create a variable temp, there already is one */,
           true /*final loop */,
           false);

        // Keep this expanded access on the actual parameter, as the other copy-in sequences do for
        // their copy-out.
        actualParameter.AccessIdent = srcExpand;
      }
      else
      {
        srcExpand = ExpandAccess(actualParameter, InsertPos.CopyIn, false, false, false, true, false);
      }

      TransferValue(actualParameter, formalParameter, ref srcExpand, ref destExpand, impliciter, InsertPos.CopyIn);
    }
  }
}
