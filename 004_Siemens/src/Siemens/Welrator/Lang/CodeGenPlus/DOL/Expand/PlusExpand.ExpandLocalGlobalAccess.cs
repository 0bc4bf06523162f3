using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
  /// <summary>
  /// Represents the PLUS expand process. 
  /// This expansion expands the statements in the compiled code.
  /// </summary>
  public sealed partial class PlusExpand : PlusExpandBase
  {
    #region Private methods

    /// <summary>
    /// Expands the local and global access by replacing the local and global variables with AR registers.
    /// </summary>
    /// <param name="plusStatements">Statements of the network</param>
    /// <param name="stmtIndex">Index of current PlusStatement</param>
    /// <param name="plusStatement">Current PlusStatement</param>
    /// <param name="realStatement">Real PlusStatement</param>
    /// <param name="refParaPos">ref Parameter positions</param>
    /// <param name="localParaPos">Indizes of the local variables with direct access</param>
    /// <param name="globalParaPos">Indizes of the global variables with direct access</param>
    /// <param name="dataTypeAccessPos">Indizes of the data type accesses</param>
    /// <param name="behindTcsInfo">Describes positions and associated statements behind tocs network(s)</param>
    private IPlusStatement ExpandLocalGlobalAccess(IList<IBaseStatement> plusStatements, int stmtIndex, 
      IPlusStatement plusStatement, IPlusStatement realStatement, 
      int[] refParaPos, int[] localParaPos, int[] globalParaPos, int[] dataTypeAccessPos, 
      BehindTcsInfo behindTcsInfo)
    {
      int paraCount = 
        (refParaPos == null ? 0 : refParaPos.Length) + 
        (localParaPos == null ? 0 : localParaPos.Length) + 
        (globalParaPos == null ? 0 : globalParaPos.Length) +
        (dataTypeAccessPos == null ? 0 : dataTypeAccessPos.Length);

      // Each per-operand array is indexed by the operand position of plusStatement, so all of them
      // have exactly Operands.Length entries.
      IIdent[] expandedParas = new IIdent[plusStatement.Operands.Length];
      IIdent[] readWriteParas = new IIdent[plusStatement.Operands.Length];
      IIdent[] readWriteParasAdditionalInfo = new IIdent[plusStatement.Operands.Length];
      bool[] doFreeExtentedIdent = new bool[plusStatement.Operands.Length];
      ActualAccessInfo[] expandedParasInfo = new ActualAccessInfo[plusStatement.Operands.Length];
      bool slicedIRead = false;
      // extend Language level 2 handling
      bool stringCharEnoSet = false;
      INativeIdent eno = null;

      bool isAnyMove = PlusExpandUtilities.IsAnyMove(realStatement);
      if (isAnyMove)
      {
        // For any-move statements the statement itself serves as the real statement, so read and
        // write checks use its own operands.
        realStatement = plusStatement;
      }

      // When the IEC timer special returns a statement, its operation, types and flags are kept
      // and only the UId is copied; otherwise a fresh statement mirrors the original.
      IPlusStatement newPlusStatement = CheckAndCreateIECTIMER_Specials(plusStatement);
      if (newPlusStatement == null)
      {
        newPlusStatement = this.NewPlusStatement(plusStatement.Operation);
        newPlusStatement.Types = plusStatement.Types;

        PlusExpandUtilities.CopyFlagsAndCondition(newPlusStatement, plusStatement);
        newPlusStatement.UId = plusStatement.UId;
      }
      else
      {
        newPlusStatement.UId = plusStatement.UId;
      }

      // A CBR that points back to a real statement and operand marks a sliced read; both ids must
      // be set (not -1) for this to hold.
      if(plusStatement.Operation == PlusOperator.CBR &&
         plusStatement.RealStatUId != -1 &&
         plusStatement.RealStatOpdNumber != -1)
      {
        slicedIRead = true;
      }

      if (realStatement == null)
      {
        realStatement = plusStatement;
      }

      bool isValidMoveMemStatement = PlusExpandUtilities.IsScatterGatherOrMoveBlkWithValidCount(realStatement);
      this.ConvertToMoveMem(isValidMoveMemStatement, newPlusStatement, plusStatement);

      // Handle start lifetimes
      PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);

      // These cursors walk the sorted position arrays in step with the operand index. Each one
      // advances only when its next entry equals the current index.
      int refPos = 0;
      int localPos = 0;
      int globalPos = 0;
      int dataTypePos = 0;
      int numOfStrPos = 0;      //to count the number of srting positions, used to index EnoVariable array.
      
      // expand all local and global variables with direct access within one PlusStatement
      for (int index = 0; index < plusStatement.Operands.Length; ++index)
      {
        IReference reference = plusStatement.Operands[index];
        IIdent replacement = reference.Operand;
        IList<IIdent> reservedIdentsUID = PlusExpandUtilities.ReserveIdentsForKeepAliveOperand(plusStatements, stmtIndex, plusStatement, reference);
        int contextUId = (plusStatement.Operation == PlusOperator.CBR ? this.GetRealStatementUId(plusStatement) : reference.UId);
        int tcsStatementUId = this.GetTcsStatementUId(plusStatement, behindTcsInfo, index);

        // The context UId and the expand callback are pushed for this operand and popped on
        // dispose, so nested expansion sees them only while this operand is being processed.
        ContextUIds.Push(contextUId);
        this.m_ExpandCallbacks.Push(this.CreateExpandCallback(tcsStatementUId));

        using (OnDispose.Invoke(() =>
        {
          this.m_ExpandCallbacks.Pop();
          ContextUIds.Pop();
        }))
        {
          // For a sliced read (CBR with a real statement), access direction and keep-alive are
          // looked up on the real statement's operand, not on this CBR operand.
          int persistedOperandIndex = slicedIRead ? plusStatement.RealStatOpdNumber : index;
          bool isExpanded = false;
          bool addMinimalGrantToParentAccess = false;
          IdentContainer container = null;
          ActualAccessInfo info = this.ParamManager.GetActualInfos(replacement, true);
          expandedParasInfo[index] = info;
          KeyValuePair<int, int> key = new KeyValuePair<int, int>(plusStatement.UId, index);

          // An ident stored earlier for this statement and operand is reused instead of being
          // expanded again. The cursors must still advance past this index, or later operands
          // would be matched against the wrong positions.
          if (ReplacementIdents.Count > 0 && ReplacementIdents.TryGetValue(key, out container))
          {
            // sliced test case 13
            if(info.IsIECTIMER)
            {
              newPlusStatement.Operation = plusStatement.Operation;
              newPlusStatement.Types = plusStatement.Types;
            }

            if (PlusExpandUtilities.IsSliceSequenceNeeded(replacement)
              && plusStatement.IsReadWriteAccess(index))
            {
                container.CheckForSameOriginalIdent(replacement);

              readWriteParas[index] = container.ReplacedIdent;
              expandedParas[index] = container.SliceAccess;
            }
            else
            {
                container.CheckForSameOriginalIdent(replacement);
              expandedParas[index] = container.ReplacedIdent;
            }

            // Move reference objects in correct position
            if ((refParaPos != null) && (refPos < refParaPos.Length) && (refParaPos[refPos] == index))
            {
              ++refPos;
            }
            if ((localParaPos != null) && (localPos < localParaPos.Length) && (localParaPos[localPos] == index))
            {
              ++localPos;
            }
            if ((globalParaPos != null) && (globalPos < globalParaPos.Length) && (globalParaPos[globalPos] == index))
            {
              ++globalPos;
            }
            if ((dataTypeAccessPos != null) && (dataTypePos < dataTypeAccessPos.Length) && (dataTypeAccessPos[dataTypePos] == index))
            {
              ++dataTypePos;
            }

            // The entry is consumed once, and the ident is marked so that its extended lifetime is
            // released after the final operand is set.
            this.ReplacementIdents.Remove(key);
            doFreeExtentedIdent[index] = true;

            continue;
          }

          if (!isAnyMove)
          {
            // Extended lifetime is requested either by the KeepAlive flag or by a complete sliced
            // read, and only when the operand's access info supports it.
            if (reference.KeepAlive
              || (slicedIRead && plusStatement.RealStatUId != -1 && plusStatement.RealStatOpdNumber != -1))
            {
              if (PlusExpandUtilities.SupportsExtentedLifetime(info))
              {
                if (reference.KeepAlive && slicedIRead)
                {
                  // This check cannot fail here, because slicedIRead already guarantees both ids
                  // are set. It only guards the keep-alive plus sliced combination against future
                  // changes.
                  if (plusStatement.RealStatUId == -1 || plusStatement.RealStatOpdNumber == -1)
                  {
                    throw new PlusExpandException("TCS statement without realstatement or operand can not have keep alive flag set");
                  }
                }

                // non native weigth castings doesn't support extended lifetime
                if ((realStatement.Operation != PlusOperator.RTOW) && (realStatement.Operation != PlusOperator.DTOW))
                {
                  UseExtentedLifetime = true;
                  SetCurrentKeepAliveOperand(realStatement.UId, persistedOperandIndex);
                }
              }
            }
          }

          // A write can also come indirectly, through an add-offset statement whose operand is
          // written, so that case counts as a write access too.
          bool isVarWriteAccess = realStatement.IsWriteAccess(persistedOperandIndex) ||
                                  IsAddOffSetWithWriteAccessOperand(plusStatements, stmtIndex, realStatement, persistedOperandIndex);
          // String character reads and writes that the operation does not handle natively get
          // extracted into STR_GET and STR_SET below. CBR statements are excluded from both.
          bool isStringChar_READ = (realStatement.IsReadAccess(persistedOperandIndex) &&
                                   info.IsStringChar && !PlusExpandUtilities.IsStringCharReadOperation(realStatement.Operation) && (realStatement.Operation != PlusOperator.CBR));
          bool isStringChar_WRITE = (plusStatement.IsWriteAccess(index) &&
                                   info.IsStringChar && !PlusExpandUtilities.IsStringCharWriteOperation(plusStatement.Operation) && (plusStatement.Operation != PlusOperator.CBR));

          if (!isValidMoveMemStatement && replacement is IOperand)
          {
            addMinimalGrantToParentAccess = 
              PlusExpandUtilities.GrantToParent(realStatement.Operation, persistedOperandIndex, replacement as IOperand);
          }

          // The grant access can only be extended kept alive (internally reserved) if an original read/write access statements is being created. 
          // Since MOVE_BLK and SCATTER/GATHER statements are handled differently (their original access statements are never created) we cannot 'reserve' an access here.
          bool allowGrantExtending =
            PlusExpandUtilities.ChecksGrantSize(realStatement.Operation, persistedOperandIndex, info) && !isValidMoveMemStatement;

          // grant size kept alive has priority compared to extended lifetime because it follows the complete rule inheritance style
          // of a user statement.

          // see also PlusExpandHelper: UseExtentedLifetime can only be true at teh moment when statements which support it "somehow" are detected
          // as "copy" statements (IsNativeReferenceCopy, IsCast16To16(, isImmediateMovePossible)
          // extended lifetime forces us also to take all indexes in a native variable (e.g. a[3][v1]=0 move for both indexes)
          if (UseExtentedLifetime  || (newPlusStatement.Operation == PlusOperator.CBR))
          {
            if (PlusExpandUtilities.IsVariableIndexedAccess(replacement)
              && this.DIManager.IsDebuggingEnabled)
            {
              // variable index support in combination with extended lifetime: the index ident may be written some clock cycles before using 
              // it, therefore we need to take extra care about the lifetime. we have minimal support in codegen: the index ident is "synchronized"
              // in the moment of the TCS network.
              this.DIManager.Reset();

              // flags for current statement
              this.DIManager.CreateIndexTCS = true;
            }
          }

          // String character access goes through temporary slots, so extended lifetime is switched
          // off for this operand.
          if (isStringChar_READ || isStringChar_WRITE)
          {
            this.UseExtentedLifetime = false;
          }

          // true: ":P" pointer area access grant size handling with memory area transformation in 1:1 copy statements
          // the extended lifetime by Operand.KeepAlive or versioned TCS statements 
          // is implemented by the code for the keep alive variable (parameter name in GetActualInfos!), but we need 
          // to respect the different area in the grant access preparation!
          bool usePointerDirectAccess = PlusExpandUtilities.isPtrDirectAccessUsed(plusStatement, index);

          // optimization for 1:1 copy without slice access: omit unnecessary MOVE by creating an NADDR_DIRECT GRANT with source variable
          bool usePointerDirectAccessFasterVersion = usePointerDirectAccess
            && (!PlusExpandUtilities.IsSliceSequenceNeeded(replacement))
            && (!PlusExpandUtilities.isIEC_TimerReadHandlingNecessary(plusStatement, info));

          // The grant length is only added for CBR statements or keep-alive operands whose operand
          // type needs it.
          bool addGrantLength = PlusExpandUtilities.IsGrantLengthNeeded(info.Operand)
            && ((plusStatement.Operation == PlusOperator.CBR) || reference.KeepAlive);

          // extended lifetime is a "native" object/entity.
          // - test c_native_extended_lifetime, p.e. plus_002.mc_5, Op=134 SCATTER_BLK with one parameter -> xxdcr011.mdf

          // expand refs
          if (refParaPos != null && refPos < refParaPos.Length && refParaPos[refPos] == index)
          {
            // The last two flags follow the grant-length rule: the real statement being CBR, and
            // either a CBR or a keep-alive operand. A null result is treated as an internal error.
            expandedParas[index] = this.ExpandRef(info, InsertPos.End, false, 
              (realStatement.Operation == PlusOperator.CBR), (plusStatement.Operation == PlusOperator.CBR) || reference.KeepAlive);
            if (expandedParas[index] == null)
            {
              throw new PlusExpandException("Expanded IReferenceOperand cannot be null!");
            }

            ++refPos;

            isExpanded = true;
          }
          // expand local variables
          else if (localParaPos != null && localPos < localParaPos.Length && localParaPos[localPos] == index)
          {
            expandedParas[index] = this.ExpandParameter(info, addMinimalGrantToParentAccess, isVarWriteAccess, 
              (realStatement.Operation == PlusOperator.CBR), InsertPos.End, false, allowGrantExtending, addGrantLength, usePointerDirectAccessFasterVersion, true);
            // If local expansion yields nothing, the operand is used unchanged.
            if (expandedParas[index] == null)
            {
              expandedParas[index] = info.Operand;
            }

            ++localPos;

            isExpanded = true;
          }
          // expand global variables - OB1 migration d_migration_basic_2, s_7
          else if (globalParaPos != null && globalPos < globalParaPos.Length && globalParaPos[globalPos] == index)
          {
            // When a DB block constant is needed, the global is turned into its DB number. First a
            // pointer is built with NADDR_DIRECT, then MOVE_DBNO reads the number from it into a
            // DInt slot.
            if (PlusExpandUtilities.IsDBBlockConstantNeeded(realStatement, index, info.Operand))
            {
              // e.g. LAR -> MOVE_DBNO
              INativeIdent globalPointer = this.NewLocalPointer();
              IPlusStatement addPlusStatement = CreateNADDR_DIRECT(globalPointer, replacement);
              ExpandedLinkList.AddPStmntEnd(addPlusStatement);

              INativeIdent dbNo = this.NewLocalSlot(TypeClass.DInt);
              addPlusStatement = CreateMOVE_DBNO(dbNo, globalPointer);
              ExpandedLinkList.AddPStmntEnd(addPlusStatement);
              expandedParas[index] = dbNo;
            }
            else
            {
              expandedParas[index] = this.ExpandGlobal(isVarWriteAccess, allowGrantExtending, addMinimalGrantToParentAccess,
                (realStatement.Operation == PlusOperator.CBR), info, InsertPos.End, false, usePointerDirectAccessFasterVersion, true);
            }

            ++globalPos;

            isExpanded = true;
          }
          // expand data type access
          else if (dataTypeAccessPos != null && dataTypePos < dataTypeAccessPos.Length && dataTypeAccessPos[dataTypePos] == index)
          {
            // A data type access is resolved for both memory areas. The SEL then picks the DB
            // number using the Bool just stored, which returns the volatile one or the classic
            // one.
            IIdent FC3Selector = this.NewLocalSlot(TypeClass.Bool);
            this.AddPStmnt(CreateST(FC3Selector), InsertPos.End);

            IIdent FC501ClassicDBNo = this.ExpandDataTypeAccess(info, MemoryArea.Classic);
            IIdent FC501NampDBNo = this.ExpandDataTypeAccess(info, MemoryArea.Nena_Volatile);

            IIdent FC501DBNo = this.NewLocalSlot(TypeClass.DWord);
            this.AddPStmnt(CreateSEL(false, false, TypeClass.DWord, FC501DBNo, 
              FC3Selector, FC501NampDBNo, FC501ClassicDBNo), InsertPos.End);

            expandedParas[index] = FC501DBNo;
            ++dataTypePos;

            isExpanded = true;
          }

          // Check if master read access of slice sequence is needed witch the rest of the slice handling is becoming:
          // x := "IecNamp-Timer-Read(s7t#1.5s) at value timer array, slice access for timbase: slice access for value timer, slice access for remaining timer value 
          // and it is not a write access
          if (PlusExpandUtilities.IsSliceSequenceNeeded(replacement))
          {
            // The slice read is generated unless the operand is only written; read/write operands
            // still need their current value.
            if (!isVarWriteAccess || realStatement.IsReadWriteAccess(persistedOperandIndex))
            {
              IIdent readVar = expandedParas[index];
              if (readVar == null)
              {
                // AP262222: do not apply the (usePointerDirectAccessFasterVersion && IsDBBlockConstantNeeded(readVar)) version in a Slice-IRead handling.
                // The slice identifier takes care about the index access in the right way (IDENTMAN/INT). Some lines below a "ptr direct access variant" in NADDR_GRANT will be created.
                readVar = replacement;
              }

              // If nothing was expanded, the raw replacement is passed, so the slice identifier
              // itself resolves any index access.
              IIdent readSeqVar = this.GenSliceReadAccess(realStatement.Cond, null, info, readVar, InsertPos.End);

              // For read/write operands the read result is kept apart from the write target, so
              // the target in expandedParas stays intact for the later write-back.
              if (plusStatement.IsReadWriteAccess(index))
              {
                readWriteParas[index] = readSeqVar;
              }
              else
              {
                if (expandedParas[index] != null)
                  readWriteParasAdditionalInfo[index] = expandedParas[index];

                if (usePointerDirectAccess)
                {
                  // test cases: BDR030210, BDR026857_v08 & BDR013432.mdf

                  // create NADDR_DIRECT GRANT: "MOVE : IecReadVar -> QtmpClassicRead", "NADDR_DIRECT : GRANT = IecReadSize: QtmpClassicRead -> QlocPtr", "OP : QlocPtr"
                  ActualAccessInfo actualInfo = this.ParamManager.GetActualInfos(readSeqVar, true);

                  // With pointer direct access, the slice result is first copied to a temporary
                  // and then addressed through a granted pointer. The grant size is the actual bit
                  // size rounded up to bytes, which CalcSizeInBytes is expected to do, for example
                  // 12 bits giving 2 bytes.
                  IInterfaceAccess tmpSource = this.NewTempLocal(info.ParameterArea, actualInfo.Type);
                  this.AddPStmnt(CreateMOVE(actualInfo.Type, tmpSource, readSeqVar), InsertPos.End);

                  INativeIdent localPointer = this.NewLocalPointer();
                  int nSize = PlusExpandUtilities.CalcSizeInBytes(actualInfo.SizeInBitsActual);
                  this.AddPStmnt(CreateNADDR_DIRECT_GRANT(true, nSize, localPointer, tmpSource), InsertPos.End);
                  expandedParas[index] = localPointer;
                }
                else
                {
                  expandedParas[index] = readSeqVar;
                }
              }

              isExpanded = true;
            }
          }
          // IREAD
          IIdent tmpTransformTarget = null;
          bool doAdd = false;
          if (realStatement.IsReadAccess(persistedOperandIndex))
          {
            // AddNativeRealMove may defer a transformation. Only when doAdd is set does its target
            // replace the operand: the write-side slot for read/write operands, the read operand
            // otherwise.
            tmpTransformTarget = this.AddNativeRealMove(realStatement, expandedParas[index], persistedOperandIndex, false, out doAdd);
          }

          // deferred IREAD transformation until the memory area of the source/target operand is known.
          if (doAdd)
          {
            if (realStatement.IsWriteAccess(persistedOperandIndex))
            {
              readWriteParas[index] = tmpTransformTarget;
            }
            else
            {
              expandedParas[index] = tmpTransformTarget;
            }
          }

          if (isExpanded)
          {
            // The same temporary-plus-granted-pointer pattern applies when an IEC timer read was
            // generated and pointer direct access is used.
            if (CreateIEC_TimerRead(plusStatement, expandedParas, expandedParasInfo, index) && usePointerDirectAccess)
            {
              // AP128682: test_timer_read_byand_direct_access_v1, ByAnd direct access in the same statement must work!
              // create NADDR_DIRECT GRANT: "MOVE : IecReadVar -> QtmpClassicRead", "NADDR_DIRECT : GRANT = IecReadSize: QtmpClassicRead -> QlocPtr", "OP : QlocPtr"
              ActualAccessInfo actualInfo = this.ParamManager.GetActualInfos(expandedParas[index], true);

              IInterfaceAccess tmpSource = this.NewTempLocal(info.ParameterArea, actualInfo.Type);
              this.AddPStmnt(CreateMOVE(actualInfo.Type, tmpSource, expandedParas[index]), InsertPos.End);

              INativeIdent localPointer = this.NewLocalPointer();
              int nSize = PlusExpandUtilities.CalcSizeInBytes(actualInfo.SizeInBitsActual);
              this.AddPStmnt(CreateNADDR_DIRECT_GRANT(true, nSize, localPointer, tmpSource), InsertPos.End);
              expandedParas[index] = localPointer;
            }

            if (isStringChar_READ)
            {
              TypeClass strPosType;
              IIdent strPosIdent = this.ExpandStrPosIdent(replacement, out strPosType);

              // add ENO handling
              stringCharEnoSet = realStatement.Eno;
              // The ENO slot is stored before every STR_GET except the first. For a single string
              // position it is created after the loop instead.
              if (stringCharEnoSet == true && numOfStrPos>0)
              {
                if (eno == null)
                  eno = this.NewLocalSlot(TypeClass.Bool);

                this.ExpandedLinkList.AddPStmntEnd(this.CreateST(eno));
              }

              TypeClass srcArrayType = info.Type;
              IIdent expandIdentDate = this.NewLocalSlot(srcArrayType);
              // The character type follows the source: Char for String, and WChar otherwise.
              this.ExpandedLinkList.AddPStmntEnd(this.CreateSTR_GET(stringCharEnoSet, realStatement.Cond, srcArrayType, expandIdentDate,
                                        (srcArrayType == TypeClass.String) ? TypeClass.Char : TypeClass.WChar,
                                        expandedParas[index], strPosType, strPosIdent));
              // The string position counter is raised after each STR_GET, and the ENO logic above
              // and after the loop depends on it.
              ++numOfStrPos;

              if (stringCharEnoSet == true && eno != null)
              {
                // NOTE: a correct link configuration requires the initial eno info to be TRUE (see ClearEno):
                // SomeStrChar:    IF(mainEno) { SomeCreateStr }
                // SET_ENO:               mainEno := mainEno & SomeEno

                // Language level 2: entities are retained in AR1/AR2 (e.g. within a parameterized subnetwork) and not 
                // hold in a accumulator variable (double assignToParent support).
                if (LanguageLevel >= 2)
                  this.ExpandedLinkList.AddPStmntEnd(this.CreateA_ST(eno, eno));
                else
                {
                  // <!> This A_BOOL <=> ST combination is used to limit life time of entities inserted for SomeBranch expansion
                  this.ExpandedLinkList.AddPStmntEnd(this.CreateA_BOOL(eno));
                  this.ExpandedLinkList.AddPStmntEnd(this.CreateST(eno));
                }
              }
              if (plusStatement.IsWriteAccess(index))
              {
                readWriteParas[index] = expandIdentDate;
              }
              else
              {
                expandedParas[index] = expandIdentDate;
              }
            }
          }

          // Extended lifetime is reset for every operand, so a keep-alive flag never carries over
          // to the next one.
          this.UseExtentedLifetime = false;
        }

        // Idents reserved for this operand's keep-alive are released whether or not it was
        // expanded.
        PlusExpandUtilities.UnReserveIdentsForKeepAliveOperand(reservedIdentsUID);

      } // end foreach

      // A statement with exactly one string character read and ENO set still needs an ENO slot,
      // stored here ahead of the main statement.
      if (eno == null && stringCharEnoSet && (numOfStrPos == 1))
      {
        // necessary for new 21 statements inserted by ExpandNativeStatements
        eno = this.NewLocalSlot(TypeClass.Bool);
        this.ExpandedLinkList.AddPStmntEnd(this.CreateST(eno));
      }

      // The rewritten statement goes after all operand preparation statements, and the ENO combine
      // comes right after it.
      this.ExpandedLinkList.AddPStmntEnd(newPlusStatement);

      // set eno
      if (eno != null)
      {
        this.ExpandedLinkList.AddPStmntEnd(this.CreateA_BOOL(eno));
      }

      // fill expanded Instructions
      int index2 = 0;
      // The second pass walks the operands again, so the position cursors restart from zero.
      refPos = 0;
      localPos = 0;
      globalPos = 0;
      dataTypePos = 0;
      for (int index = 0; index < plusStatement.Operands.Length; ++index)
      {
        // For CAL and CC, only operand 0 is rewritten here. The loop stops at operand 1, releasing
        // that operand's extended ident if it was marked.
        if((newPlusStatement.Operation == PlusOperator.CAL
            ||newPlusStatement.Operation == PlusOperator.CC) && index >= 1)
        {
          if(doFreeExtentedIdent[index])
          {
            ReleaseExtentedIdent(newPlusStatement.UId, index);
          }
          break;
        }

        // don't re-alloc replaced paramter IDs and inherit AP128311_QtmpDourReadStr-fix
        IIdent replacedParam = null;

        IIdent operand = plusStatement.Operands[index].Operand;
        // Keep-alive is set again for this pass, so that write-back temporaries get an extended
        // lifetime as well.
        if (plusStatement.Operands[index].KeepAlive
             && PlusExpandUtilities.SupportsExtentedLifetime(this.ParamManager.GetActualInfos(operand, true)))
        {
          UseExtentedLifetime = true;
          SetCurrentKeepAliveOperand(realStatement.UId, index);
        }

        if (refParaPos != null && refPos < refParaPos.Length && refParaPos[refPos] == index)
        {
          if (expandedParas[index2] != null)
          {
            replacedParam = expandedParas[index2];
          }
        }
        else if (localParaPos != null && localPos < localParaPos.Length && localParaPos[localPos] == index)
        {
          if (expandedParas[index2] != null)
          {
            replacedParam = expandedParas[index2];
          }
        }
        else if (globalParaPos != null && globalPos < globalParaPos.Length && globalParaPos[globalPos] == index)
        {
          if (expandedParas[index2] != null)
          {
            replacedParam = expandedParas[index2];
          }
        }
        else if (dataTypeAccessPos != null && dataTypePos < dataTypeAccessPos.Length && dataTypeAccessPos[dataTypePos] == index)
        {
          if (expandedParas[index2] != null)
          {
            replacedParam = expandedParas[index2];
          }
        }

        bool isSliceWriteHandled = false;
        if (PlusExpandUtilities.IsSliceSequenceNeeded(operand))
        {
          if (newPlusStatement.IsWriteAccess(index)
            || plusStatement.IsReadWriteAccess(index))
          {
            // Add Length-Gauge NADDR_DIRECT GRANT handling in this special statement. See git checkin-message: "AP194129 direct access MW1000 in IRead produced in several CPUx18x models ERR0 / Ctrl1 incorrect behavior" for an explanation/example why this is needed. 

            // determine type and size
            TypeClass type;
            int size_bytes;
            int number_of_slices;
            // For a slice write, the slice width and count come from the operand, and a native
            // slot of that type receives the value unless a read/write slot already holds it.
            PlusExpandUtilities.GetSliceWidthAndNumber(operand, out type, out size_bytes, out number_of_slices);

            ActualAccessInfo info = expandedParasInfo[index2];

            if (replacedParam == null)
            {
              replacedParam = operand;
            }

            IIdent readVar = null;
            if (plusStatement.IsReadWriteAccess(index))
            {
              readVar = readWriteParas[index];
            }
            else
            {
              // allocate native identifier for read of slice sequence otherwise Gate-PA(B)-in/out mapping fails for slice set
              INativeIdent readVarNative = this.NewLocalSlot(type);
              readVar = readVarNative;
            }

            IIdent writeVar = readVar;
            
            if (newPlusStatement.IsWriteAccess(index))
            {
              // in read/write access the result is already written to port
              bool isTransformationRequired = false;

              // deferred IREAD transformation until the memory area of the source/target operand is known.
              writeVar = this.AddNativeRealMove(newPlusStatement, readVar, index, true, out isTransformationRequired);
            }

            // The slice write reads from readVar and writes into the original destination, and it
            // is emitted ahead of the main statement.
            this.GenSliceWriteAccess(plusStatement.Cond, info, readVar, replacedParam, InsertPos.End);

            // store writeVar in "replacement", for later replacement by reference
            replacedParam = writeVar;
            isSliceWriteHandled = true;
          }
        }

        if (!isSliceWriteHandled && newPlusStatement.IsWriteAccess(index))
        {
          // write access
          IIdent currentParam = readWriteParas[index];
          // FIX for STR operations which use different types in RD and WR accesses.
          // See also the handling of a similar situation in method PlusExpandHelper.HandleNoAssignedOutputs.
          if (newPlusStatement.IsWriteAccess(index) && (expandedParasInfo[index]).IsStringChar && 
            !(PlusExpandUtilities.IsStringCharWriteOperation(newPlusStatement.Operation)))
          {
            TypeClass paramType = (expandedParasInfo[index]).Type;

            IIdent tempStorage = null;

            if (currentParam != null)
            {
              // read first transformations: original read access statement already created an intermediate result in "currentParam"
              tempStorage = currentParam;
            }
            else
            {
              // write first transformations: create and store in intermediate result
              tempStorage = this.NewLocalSlot(paramType);
            }

            // overwrite write-only operand with tempStorage (intermediate result)
            newPlusStatement.SetOperand(index, 0, tempStorage);

            // ENO is created only in the very first STR operation within the statement
            stringCharEnoSet = realStatement.Eno;
            if (stringCharEnoSet == true)
            {
              if (eno == null)
                eno = this.NewLocalSlot(TypeClass.Bool);

              this.ExpandedLinkList.AddPStmntEnd(this.CreateST(eno));
            }

            TypeClass replacedParamPosType;
            IIdent replacedParamSet = this.ExpandStrPosIdent(operand, out replacedParamPosType);
            this.ExpandedLinkList.AddPStmntEnd(this.CreateSTR_SET(stringCharEnoSet, realStatement.Cond,
                                                              (paramType == TypeClass.String) ? TypeClass.Char : TypeClass.WChar,
                                                              replacedParam, paramType, tempStorage,
                                                              replacedParamPosType, replacedParamSet));

            if (eno != null)
            {
              // TA-case can be inlined, would not be in branch when eno != null
              // --> A_BOOL could be taken from parent branch --> if-struct is wrong!
              this.ExpandedLinkList.AddPStmntEnd(this.CreateA_BOOL(eno));
            }
            replacedParam = tempStorage;
          }
          else if (currentParam != null && currentParam is INativeIdent)
          {
            // write-access to slice section is inserted in the readWriteVars array. 
            // Test case: bdr011337 for modification of IW1000
            // The access is handled by Siemens.Simatic.Lang.CodeGenPlus.Lib.CastLib::GenSliceWriteAccess

            // read/write access: destination in native variable kept alive until last read access
            this.ExpandedLinkList.AddPStmntEnd(this.CreateMOVE(((IOperand)currentParam).Type.TypeClass, replacedParam, currentParam));
            replacedParam = currentParam;
          }
          else
          {
            // do not use this path in native IREAD case, operand 0 -> INT is lost and IDENTMAN will 
            // fail in C2 blocks because the source is not an INT but an REAL. Test cases see INT_to_IECTIMER_extended_specials_v4
            bool isTransformationRequired = false;

            replacedParam = this.AddNativeRealMove(newPlusStatement, replacedParam, index, true, out isTransformationRequired);
          }
        }

        // don't re-alloc replaced paramter IDs and inherit AP128311_QtmpDourReadStr-fix
        if(replacedParam != null)
        { 
          if (!isAnyMove)
          {
            if (slicedIRead && plusStatement.RealStatUId != -1 && plusStatement.RealStatOpdNumber != -1
                 && PlusExpandUtilities.SupportsExtentedLifetime(this.ParamManager.GetActualInfos(operand, true))
                 && (realStatement.Operation != PlusOperator.RTOW) && (realStatement.Operation != PlusOperator.DTOW))
            {
              // After a complete sliced read, the final ident is stored under the real statement's
              // UId and operand. When that statement is expanded, it reuses the ident instead of
              // reading again.
              ReplacementIdents[new KeyValuePair<int, int>(plusStatement.RealStatUId, plusStatement.RealStatOpdNumber)] = 
                new IdentContainer(replacedParam, readWriteParasAdditionalInfo[index], operand);
            }
          }

          newPlusStatement.SetOperand(index, 0, replacedParam);
          if(doFreeExtentedIdent[index])
          {
            ReleaseExtentedIdent(newPlusStatement.UId, index);
          }
        }
        else
        {
          newPlusStatement.SetOperand(index, 0, operand);
        }

        // AP207332
        IReference operandRef = plusStatement.Operands[index];

        // The cursors advance only here, so the classification above stays aligned with the first
        // pass.
        if (refParaPos != null && refPos < refParaPos.Length && refParaPos[refPos] == index)
        {
          ++refPos;
        }
        if (localParaPos != null && localPos < localParaPos.Length && localParaPos[localPos] == index)
        {
          ++localPos;
        }
        if (globalParaPos != null && globalPos < globalParaPos.Length && globalParaPos[globalPos] == index)
        {
          ++globalPos;
        }
        if (dataTypeAccessPos != null && dataTypePos < dataTypeAccessPos.Length && dataTypeAccessPos[dataTypePos] == index)
        {
          ++dataTypePos;
        }

        newPlusStatement.Operands[index].UId = operandRef.UId;

        ++index2;

        this.UseExtentedLifetime = false;
      } // end foreach

      // add or modify GRANT-length attribute of NADDR_GRANT after overall expansion
      this.PatchMoveMemConstant(newPlusStatement);

      // weighting info
      if (plusStatement.Operation == PlusOperator.MOVEW 
        || plusStatement.Operation == PlusOperator.BLKMOV 
        || plusStatement.Operation == PlusOperator.SGW 
        || plusStatement.Operation == PlusOperator.SGDW 
        || plusStatement.Operation == PlusOperator.SPNR)
      {
        ActualAccessInfo info = null;
        // For a copy operation the penalty size comes from operand 2, or from operand 1 when
        // operand 2 is an indirect native access. The byte count is added only when operand 0 is a
        // constant.
        if (!(((IBaseStatement)plusStatement).Operands[2].Operand is INativeIndirect))
        {
          info = this.ParamManager.GetActualInfos(((IBaseStatement)plusStatement).Operands[2].Operand, true);
        }
        else
        {
          info = this.ParamManager.GetActualInfos(((IBaseStatement)plusStatement).Operands[1].Operand, true);
        }
        IConstant ic = ((IBaseStatement)plusStatement).Operands[0].Operand as IConstant;
        if (ic != null)
          this.AddPenaltyBytes(ic.ConstantValue.DintVal, info.GetPenaltyBytes());
      }
      else if (plusStatement.Operation == PlusOperator.SPLR)
      {
        int index = 0;
        // SPLR has the source at 3 or 2 and the count at 1 or 0, depending on whether it has 4
        // operands.
        if (((IBaseStatement)plusStatement).Operands.Length == 4)
          index = 3;
        else
          index = 2;
        ActualAccessInfo info = null;
        IIdent source = ((IBaseStatement)plusStatement).Operands[index].Operand;
        if (!(source is INativeIndirect))
        {
          info = this.ParamManager.GetActualInfos(source, true);
        }
        else
        {
          info = this.ParamManager.GetActualInfos(((IBaseStatement)plusStatement).Operands[index - 1].Operand, true);
        }
        int srcOperand = ((IBaseStatement)plusStatement).Operands.Length == 4 ? 1 : 0;
        IConstant ic = ((IBaseStatement)plusStatement).Operands[srcOperand].Operand as IConstant;
        if (ic != null)
          this.AddPenaltyBytes(ic.ConstantValue.DintVal, info.GetPenaltyBytes());
      }
      else if (plusStatement.Operation == PlusOperator.BLKCLR)
      {
        ActualAccessInfo info = this.ParamManager.GetActualInfos(((IBaseStatement)plusStatement).Operands[0].Operand, true);
        IConstant iLen = ((IBaseStatement)plusStatement).Operands[1].Operand as IConstant;
        if (iLen != null)
          this.AddPenaltyBytes(iLen.ConstantValue.DintVal, info.GetPenaltyBytes());
      }

      // End lifetimes are copied last, so they apply to the fully rewritten statement.
      PlusExpandUtilities.CopyEndLifetimes(plusStatement, newPlusStatement);
      return newPlusStatement;
    }

    #endregion
  }
}
