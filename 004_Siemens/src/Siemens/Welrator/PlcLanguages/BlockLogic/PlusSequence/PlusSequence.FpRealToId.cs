/*
 * Translates FP REALTOID statements into PLUS statements, with one method per operand form, as the
 * region text above each method shows. Every method follows the same shape. It requests a break
 * instruction when the statement has a breakpoint, then picks native identifiers: address-register
 * locals, accumulators, local slots or the statement's own operand. It then builds one to four
 * PLUS statements whose operands are filled by position, reads debug values for chosen
 * identifiers, and passes them to DisplayRlo plus DisplayAddress or DisplayValue. Each method
 * returns a Sequence bound to itself, so invoking the result translates with the same method
 * again.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.BlockEditing;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Common.DOLExternal.Diagnostics;
using Siemens.Welrator.Lang.Common.DOLExternal.Diagnostics.Exceptions;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Descriptions;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.ReferenceModel;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.ReferenceModel.ReferenceTargets;
using Siemens.Welrator.Lang.DataPool.DOLExternal;
using Siemens.Welrator.Lang.Exceptions.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.BlockScopeMember;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal.Resource.Resolvers;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal.Resource.TypeInfo;
using Siemens.Welrator.Lang.ObjectBase.DOLExternal.Attributes;
using Siemens.Welrator.Lang.PLInternal.Internal;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.Diagnostics;
using Siemens.Welrator.Lang.Toolbox.DOLInternal.Diagnostic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.AwlTypes.Description;
using Siemens.Welrator.Lang.Types.DOLInternal.TargetTypeSystemDescriptions;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
  /// <summary>
  /// The PLUS Sequence Interpreter
  /// </summary>
  partial class PlusSequence
  {
    #region S56: FP REALTOID DW#16#000ACE44,A
    /// <summary>
    /// Emits two UNARY_OP_REAL_TO_LINT64 statements over the block's address-register locals. In
    /// the first, typed LINT, operand 0 is the AR1 offset local and operand 1 the AR2 offset local.
    /// The second, typed REAL, uses the AR1 and AR2 range locals in the same positions.
    /// </summary>
    Sequence S56(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      // The break instruction is requested before any PLUS statement is created for this
      // statement.
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      INativeIdent regHi0 = m_StlBlockInformation.LocalAR1Offset;
      INativeIdent regLo0 = m_StlBlockInformation.LocalAR2Offset;
      IPlusStatement plus1 = null;
      INativeIdent lint0 = m_StlBlockInformation.LocalAR1Range;
      INativeIdent lint1 = m_StlBlockInformation.LocalAR2Range;

      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64

        );
      // Types[0] is LINT here and REAL for plus1 although both use the same operator, so the two
      // statements differ only by type and by which pair of locals they use.
      plus0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus0.SetOperand( 
        0,
        0,
        regHi0
        );
      plus0.SetOperand( 
        1,
        0,
        regLo0
        );

      plus1 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64

        );
      plus1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL;
      plus1.SetOperand( 
        0,
        0,
        lint0
        );
      plus1.SetOperand( 
        1,
        0,
        lint1
        );

      // Each local is read with the type of the statement it belongs to: regHi0 as LINT and lint0
      // as REAL. DisplayAddress receives the range value first and the offset value second.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueACCU = DebugInfo.Read( regHi0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueInput = DebugInfo.Read( lint0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL );

      DisplayRlo( Statement, RLO_INFO );
      DisplayAddress( Statement, OPERAND_INFO, debugValueInput, debugValueACCU );

      // Simulated chain:
      return new Sequence( S56 );
    }
    #endregion
    #region S57: FP REALTOID P##AREA_5,A(M)
    /// <summary>
    /// Handles the form whose source is ACCU1: a single REAL_TO_AR_PAIR statement with the LINT
    /// range slot as operand 0, the offset slot as operand 1 and ACCU1 as operand 2. No Types entry
    /// is set, unlike the UNARY_OP_REAL_TO_LINT64 forms.
    /// </summary>
    Sequence S57(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      // The same two slot helpers are used by S58, S59, S62 and S63, always with the range slot
      // fetched first and the offset slot second.
      INativeIdent lint0 = LOCAL_SLOT8_AR_RANGE( Statement );  // LINT Range
      INativeIdent addr1 = LOCAL_SLOT32_AR_OFFSET( Statement ); // LInt
      INativeIdent acc0 = GetACCU (1) ;   // REAL
      
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.REAL_TO_AR_PAIR
        );
      plus0.SetOperand( 
        0,
        0,
        lint0
        );
      plus0.SetOperand( 
        1,
        0,
        addr1
        );
      plus0.SetOperand( 
        2,
        0,
        acc0
        );


      // As in S56 and S61, the offset slot is read as LINT and the range slot as REAL, and the
      // range value is shown first.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueParam = DebugInfo.Read( addr1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueResult = DebugInfo.Read( lint0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL );

      DisplayRlo( Statement, RLO_INFO );
      DisplayAddress( Statement, OPERAND_INFO, debugValueResult, debugValueParam );

      // Simulated chain:
      return new Sequence(S57);
    }
    #endregion
    #region S58: FP REALTOID P##AREA_5,A(M)
    /// <summary>
    /// Same statement layout as S57, except that operand 2 is the statement's first operand instead
    /// of ACCU1. S59 builds identical statements for the symbolic form.
    /// </summary>
    Sequence S58(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      INativeIdent lint0 = LOCAL_SLOT8_AR_RANGE( Statement );  // LINT Range
      INativeIdent addr1 = LOCAL_SLOT32_AR_OFFSET( Statement ); // LInt
      // Operands[0] is indexed without a count check, so the statement must carry at least one
      // operand for this form.
      IIdent symbol0 = Statement.Operands[0].Operand;   //REAL 
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.REAL_TO_AR_PAIR
        );
      plus0.SetOperand( 
        0,
        0,
        lint0
        );
      plus0.SetOperand( 
        1,
        0,
        addr1
        );
      // Operand 2 is given debug uid 0, so no debug info uid is requested for the source here,
      // unlike S63 and S64.
      plus0.SetOperand( 
        2,
        0,
        symbol0
        );

      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueParam = DebugInfo.Read( addr1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueResult = DebugInfo.Read( lint0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL );

      DisplayRlo( Statement, RLO_INFO );
      DisplayAddress( Statement, OPERAND_INFO, debugValueResult, debugValueParam );

      // Simulated chain:
      return new Sequence(S58);
    }
    #endregion
    #region S59: FP REALTOID Symbol,A(NM)


    /// <summary>
    /// Builds the same REAL_TO_AR_PAIR statement as S58 for the symbolic operand form; a change to
    /// one of the two should be checked against the other.
    /// </summary>
    Sequence S59(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      INativeIdent lint0 = LOCAL_SLOT8_AR_RANGE( Statement );  // LINT Range
      INativeIdent addr1 = LOCAL_SLOT32_AR_OFFSET( Statement ); // LInt
      IIdent symbol0 = Statement.Operands[0].Operand;   //REAL 
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.REAL_TO_AR_PAIR
        );
      plus0.SetOperand( 
        0,
        0,
        lint0
        );
      plus0.SetOperand( 
        1,
        0,
        addr1
        );
      plus0.SetOperand( 
        2,
        0,
        symbol0
        );

      // Debug reads and display order match S57 and S58.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueParam = DebugInfo.Read( addr1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueResult = DebugInfo.Read( lint0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL );

      DisplayRlo( Statement, RLO_INFO );
      DisplayAddress( Statement, OPERAND_INFO, debugValueResult, debugValueParam );

      // Simulated chain:
      return new Sequence(S59);
    }
    #endregion
    #region S61: FP REALTOID DW DW,AD
    /// <summary>
    /// Mirrors S56 with the address registers swapped. AR2 offset and range come first in each
    /// statement and AR1 second, and the debug values follow the swapped locals.
    /// </summary>
    Sequence S61(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      INativeIdent regHi0 = m_StlBlockInformation.LocalAR2Offset;
      INativeIdent regLo0 = m_StlBlockInformation.LocalAR1Offset;
      IPlusStatement plus1 = null;
      INativeIdent lint0 = m_StlBlockInformation.LocalAR2Range;
      INativeIdent lint1 = m_StlBlockInformation.LocalAR1Range;

      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64

        );
      plus0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus0.SetOperand( 
        0,
        0,
        regHi0
        );
      plus0.SetOperand( 
        1,
        0,
        regLo0
        );

      // Apart from the swapped locals, this statement matches plus1 in S56, including its REAL
      // type.
      plus1 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64
        );

      plus1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL;
      plus1.SetOperand( 
        0,
        0,
        lint0
        );
      plus1.SetOperand( 
        1,
        0,
        lint1
        );

      // debugValue1 is the LINT offset read and debugValue0 the REAL range read. DisplayAddress
      // takes debugValue0 first, which keeps the range-then-offset order of S56.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue1 = DebugInfo.Read( regHi0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue0 = DebugInfo.Read( lint0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL );

      DisplayRlo( Statement, RLO_INFO );
      DisplayAddress( Statement, OPERAND_INFO, debugValue0, debugValue1 );

      // Simulated chain:
      return new Sequence(S61);
    }
    #endregion
    #region S62: FP REALTOID ACCU2-LO,STAT.lreal_var
    /// <summary>
    /// Uses STORE_REAL_TO_AR_PAIR, which takes the statement's operand first and the range and
    /// offset slots after it. This reverses the REAL_TO_AR_PAIR layout of S57 to S59.
    /// </summary>
    Sequence S62(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      IIdent symbol0 = Statement.Operands[0].Operand;    //REAL 
      INativeIdent lint0 = LOCAL_SLOT8_AR_RANGE( Statement );  // LINT Range
      INativeIdent addr1 = LOCAL_SLOT32_AR_OFFSET( Statement ); // LInt
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.STORE_REAL_TO_AR_PAIR
        );
      plus0.SetOperand( 
        0,
        0,
        symbol0
        );
      plus0.SetOperand( 
        1,
        0,
        lint0
        );
      plus0.SetOperand( 
        2,
        0,
        addr1
        );


      // The operand itself is read as LINT. DisplayValue is given the same LINT type explicitly
      // rather than deriving it from the debug value as S64 does.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue0 = DebugInfo.Read( symbol0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );

      DisplayRlo( Statement, RLO_INFO );
      DisplayValue( Statement, OPERAND_INFO, debugValue0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );

      // Links the debug value to operand index 1 of plus0, which is the range slot, with
      // KeepRealStatementOperandAlive; S63 links index 0 instead.
      SetRealStatement( debugValue0, plus0, 1, RealStatementLinkMode.KeepRealStatementOperandAlive );

      // Simulated chain:
      return new Sequence(S62);
    }
    #endregion
    #region S63: FP REALTOID STAT.lreal_var, STAT.real_var
    /// <summary>
    /// Same statement as S62, with two differences: operand 0 gets a fresh debug info uid instead
    /// of 0, and the real-statement link points at that operand.
    /// </summary>
    Sequence S63(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      IIdent symbol0 = Statement.Operands[0].Operand;    //REAL 
      INativeIdent lint0 = LOCAL_SLOT8_AR_RANGE( Statement );  // LINT Range
      INativeIdent addr1 = LOCAL_SLOT32_AR_OFFSET( Statement ); // LInt
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.STORE_REAL_TO_AR_PAIR
        );
      // The uid comes from GetNextDebugInfoUid on the statement's UId; it is the only uid
      // requested in this method.
      plus0.SetOperand(0, GetNextDebugInfoUid(Statement.UId), symbol0);
      plus0.SetOperand( 
        1,
        0,
        lint0
        );
      plus0.SetOperand( 
        2,
        0,
        addr1
        );


      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue0 = DebugInfo.Read( symbol0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );

      DisplayRlo( Statement, RLO_INFO );
      DisplayValue( Statement, OPERAND_INFO, debugValue0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );

      // Index 0 is the statement operand that carries the uid assigned above.
      SetRealStatement( debugValue0, plus0, 0, RealStatementLinkMode.KeepRealStatementOperandAlive );

      // Simulated chain:
      return new Sequence(S63);
    }
    #endregion
    #region S64: FP REALTOID ACCU2-LO,ACCU1-LO
    /// <summary>
    /// Works in two steps. First a UNARY_OP_REAL_TO_LINT64 typed LINT takes ACCU2 as operand 0 and
    /// ACCU1 as operand 1. Then a LOAD_CONVERT writes ACCU1 from the statement operand, so ACCU1
    /// appears in both statements.
    /// </summary>
    Sequence S64(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      // Here lint0 is ACCU2 and acc0 is ACCU1; no address-register slot helper is used in this
      // form.
      INativeIdent lint0 = GetACCU (2) ;  // LINT Range
      INativeIdent acc0 = GetACCU (1) ;   // LInt
      IIdent symbol0 = Statement.Operands[0].Operand;   //REAL 
      IPlusStatement plus1 = null;
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64
        );
      plus0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus0.SetOperand( 
        0,
        0,
        lint0
        );
      plus0.SetOperand( 
        1,
        0,
        acc0
        );

      // The operand is read before plus1 is created and without a type, so its display type is
      // later taken from the debug value itself.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueParam = DebugInfo.Read( symbol0 );

      plus1 = NewPlusStatement( 
        Statement,
        PlusOperator.LOAD_CONVERT
        );
      plus1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      // Types[0] is the LINT target and Types[1] the source type chosen from the statement's
      // width, so this one method serves every width that GetOperandTypeFromWidth maps.
      plus1.Types[1] = GetOperandTypeFromWidth( Statement.Width );
      plus1.SetOperand( 
        0,
        0,
        acc0
        );
      plus1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), symbol0);

      DisplayRlo( Statement, RLO_INFO );
      DisplayValue( Statement, OPERAND_INFO, debugValueParam, GetOperandTypeFromDebugValue( debugValueParam ) );

      // Links to operand 1 of plus1, the converted source, using KeepReadOperandAlive rather than
      // the KeepRealStatementOperandAlive mode of S62 and S63.
      SetRealStatement( debugValueParam, plus1, 1, RealStatementLinkMode.KeepReadOperandAlive );

      // Simulated chain:
      return new Sequence(S64);
    }
    #endregion
    #region S65: FP REALTOID "Z_REAL1_heapb".lreal_myVar[LW#16#0](M)
    /// <summary>
    /// Creates four statements in order. It converts ACCU2 to ACCU1 as in S64, then SAVEs the local
    /// pointer from the operand's area. Next it INIT_SLOTs the source-pointer slot from a DINT
    /// constant and the operand. Last it does a LOAD_CONVERT into ACCU1 from the indirection built
    /// on the pointer and that slot.
    /// </summary>
    Sequence S65(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      INativeIdent lint0 = GetACCU (2) ;  // LINT Range
      INativeIdent acc0 = GetACCU (1) ;   // LInt
      IPlusStatement plus1 = null;
      INativeIdent reglo0 = GetLocalPtr() ;   // PTR
      IIdent area0 = SIMATIC_AREA( Statement, 0u ) ;    //  REAL 
      IPlusStatement plus2 = null;
      INativeIdent tmp0 = GetLocalSlot( Location.IOSlot_SrcPtr ) ;  // PTR
      // Built with TypeClass.DINT from the fixed value and used only as operand 1 of INIT_SLOT.
      IConstant const0 = GetConstant( TypeClass.DINT, ( ( Int64 ) ( 0x00FFFFFF ) ) ) ;   // DINT
      IIdent symbol0 = Statement.Operands[0].Operand;   //REAL 
      // The indirection over reglo0 and tmp0 is formed before the statements that fill them are
      // created. It is consumed only by the debug read and by plus3.
      INativeIndirect ind0 = INDIRECT_PTR_SLOT_OFFSET( reglo0, tmp0 ) ;   // Reference 
      IPlusStatement plus3 = null;
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64
        );
      plus0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus0.SetOperand( 
        0,
        0,
        lint0
        );
      plus0.SetOperand( 
        1,
        0,
        acc0
        );
      plus1 = NewPlusStatement( 
        Statement,
        PlusOperator.SAVE
        );
      plus1.SetOperand( 
        0,
        0,
        reglo0
        );
      // The area operand gets a debug info uid, while INIT_SLOT operand 2 below gets 0. That is
      // the only difference from S66.
      plus1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), area0);
      plus2 = NewPlusStatement( 
        Statement,
        PlusOperator.INIT_SLOT
        );
      plus2.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus2.SetOperand( 
        0,
        0,
        tmp0
        );
      plus2.SetOperand( 
        1,
        0,
        const0
        );
      plus2.SetOperand(
        2,
        0,
        symbol0
        );

      // ind0 is read without a type, so GetOperandTypeFromDebugValue decides how it is shown; tmp0
      // is read as LINT and shown as extra address info.
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueIdx = DebugInfo.Read( ind0 );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue0 = DebugInfo.Read( tmp0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );

      plus3 = NewPlusStatement( 
        Statement,
        PlusOperator.LOAD_CONVERT
        );
      plus3.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus3.Types[1] = GetOperandTypeFromWidth( Statement.Width );
      plus3.SetOperand( 
        0,
        0,
        acc0
        );
      // GetNextDebugInfoUid is called again here, so this operand asks for its own uid after the
      // one given to area0.
      plus3.SetOperand( 
        1,
        GetNextDebugInfoUid( Statement.UId ),
        ind0
        );

      DisplayRlo( Statement, RLO_INFO );
      DisplayValue( Statement, OPERAND_INFO, debugValueIdx, GetOperandTypeFromDebugValue( debugValueIdx ) );
      DisplayAddress( Statement, EXTRA_INFO, debugValue0 );

      // Simulated chain:
      return new Sequence(S65);
    }
    #endregion
    #region S66: FP REALTOID "Z_REAL1_heapb".lreal_myVar[DBW#16#2](M)
    /// <summary>
    /// Identical to S65 except that INIT_SLOT operand 2 also receives a debug info uid, so three
    /// uids are requested instead of two.
    /// </summary>
    Sequence S66(IAwlStatement Statement)
    {
      #region Breakpoint instruction
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction( Statement );
      }
      #endregion

      IPlusStatement plus0 = null;
      INativeIdent lint0 = GetACCU ( 2 );  // LINT Range
      INativeIdent acc0 = GetACCU ( 1 );   // LInt
      IPlusStatement plus1 = null;
      INativeIdent reglo0 = GetLocalPtr();   // PTR
      IIdent area0 = SIMATIC_AREA( Statement, 0u );    //  REAL 
      IPlusStatement plus2 = null;
      INativeIdent tmp0 = GetLocalSlot( Location.IOSlot_SrcPtr );  // PTR
      IConstant const0 = GetConstant( TypeClass.DINT, ( ( Int64 )( 0x00FFFFFF ) ) );   // DINT
      IIdent symbol0 = Statement.Operands[0].Operand;    //REAL 
      INativeIndirect ind0 = INDIRECT_PTR_SLOT_OFFSET( reglo0, tmp0 );   // Reference 
      IPlusStatement plus3 = null;
      plus0 = NewPlusStatement( 
        Statement,
        PlusOperator.UNARY_OP_REAL_TO_LINT64
        );
      plus0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus0.SetOperand( 
        0,
        0,
        lint0
        );
      plus0.SetOperand( 
        1,
        0,
        acc0
        );
      plus1 = NewPlusStatement( 
        Statement,
        PlusOperator.SAVE
        );
      plus1.SetOperand( 
        0,
        0,
        reglo0
        );
      plus1.SetOperand(1, GetNextDebugInfoUid(Statement.UId), area0);
      plus2 = NewPlusStatement( 
        Statement,
        PlusOperator.INIT_SLOT
        );
      plus2.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus2.SetOperand( 
        0,
        0,
        tmp0
        );
      plus2.SetOperand( 
        1,
        0,
        const0
        );
      // This is the second of the three GetNextDebugInfoUid calls, between the area operand and
      // the indirect load operand.
      plus2.SetOperand(
        2,
        GetNextDebugInfoUid(Statement.UId),
        symbol0
        );

      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValueIdx = DebugInfo.Read( ind0 );
      Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue0 = DebugInfo.Read( tmp0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT );

      plus3 = NewPlusStatement( 
        Statement,
        PlusOperator.LOAD_CONVERT
        );
      plus3.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT;
      plus3.Types[1] = GetOperandTypeFromWidth( Statement.Width );
      plus3.SetOperand( 
        0,
        0,
        acc0
        );
      plus3.SetOperand( 
        1,
        GetNextDebugInfoUid( Statement.UId ),
        ind0
        );

      DisplayRlo( Statement, RLO_INFO );
      DisplayValue( Statement, OPERAND_INFO, debugValueIdx, GetOperandTypeFromDebugValue(debugValueIdx) );
      DisplayAddress( Statement, EXTRA_INFO, debugValue0 );



      // Simulated chain:
      return new Sequence(S66);
    }
    #endregion
  }
}
