/*
 * Builds the intermediate statement for a fill-style gate that has a source input, a count input
 * and an output pin. GetPartType and PlusTypeConversion report pin types and element types to the
 * generator. GenBinary then emits the statement. For a user-type source it converts the count to a
 * byte count first, either folded into a constant or computed at run time by an extra multiply
 * statement. The input convert operands and the output debug operand are then linked to the
 * resulting real statement.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
  using System;
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
  using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

  internal class MoveFillIGate : BinaryGate
  {
    public MoveFillIGate( IFLDFamily family, GateTypeInternal type )
     : base( family, type )
    {
    }

    /// <summary>
    /// The pin index picks the type: the source takes its type from the first operand's ident, the
    /// count is reported as Uint, and every higher index is Void.
    /// </summary>
    public override Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetPartType( IFLDPart part, int index, int totalTypes, IPlusStatement st )
    {
      switch ( index )
      {
        case 0: // Source
          return part.Net.Dependency.IdentInfo.TypeFromIdent( st.Operands[0].Operand );
        case 1: // Count (type is adjusted in GenBinary)
          return TypeClass.Uint;
        default: // Destination
          return TypeClass.Void;
      }
    }

    public override Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass PlusTypeConversion( IIdentInfo identInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass partType, IList<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> allowedTypes )
    {
      // String and DateAndTime/Dtl map to Byte, WString maps to Word, Array and Struct are
      // returned unchanged, and any other type is left to the base gate.
      switch ( partType )
      {
        case TypeClass.String:
          return TypeClass.Byte;
        case TypeClass.WString:
          return TypeClass.Word;
        case TypeClass.DateAndTime:
          return TypeClass.Byte;
        case TypeClass.Dtl:
          return TypeClass.Byte;
        case TypeClass.Array:
        case TypeClass.Struct:
          break;
        default:
          return base.PlusTypeConversion( identInfo, partType, allowedTypes );
      }
      return partType;
    }

    public override IPlusStatement GenBinary( IFLDPartConnection con, IFLDPlusFragment frag, PlusOperator op, IIdent inputIdent, IIdent countIdent, TypeClass srcTyp1, TypeClass srcTyp2,
        IFLDPartConnection input1Con, IFLDPartConnection input2Con, out IImplicitConvertHelper compilerConvertHelper, IConvertibleOperand in1ConvertOperand,
        IConvertibleOperand in2ConvertOperand )
    {
      if ( input1Con == null )
        throw new ArgumentNullException( "input1Con" );
      if ( input2Con == null )
        throw new ArgumentNullException( "input2Con" );

      compilerConvertHelper = null;

      // The destination ident comes from the wire on the Out pin; with no ident, dstTyp stays
      // Undefined and only a Bool source can select the Bool variant.
      IFLDPartConnection toCon = con.Part.AccessHelper.GetConnection( PinNames.Out );
      IIdent toIdent = toCon.Wire.PlusGeneratorWireData().Reference.Ident;
      
      INativeIdent count1NatIdent = null;

      TypeClass dstTyp = toIdent == null ? TypeClass.Undefined : frag.IdentInfo.TypeFromIdent( toIdent );
      TypeClass srcIdentTyp = frag.IdentInfo.TypeFromIdent( inputIdent );

      // A Bool on either side switches Byte_Fill_I or Word_Fill_I to its Bool variant and makes
      // the statement type the count's unsigned type. Any other operator keeps its value.
      if ( TypeClass.Bool == srcTyp1 || TypeClass.Bool == dstTyp )
      {
        switch ( op )
        {
          case PlusOperator.Byte_Fill_I:
            op = PlusOperator.Byte_Fill_IBool;
            break;
          case PlusOperator.Word_Fill_I:
            op = PlusOperator.Word_Fill_IBool;
            break;
        }
        srcTyp1 = frag.IdentInfo.UnsignedTypeFromIdent( countIdent );
      }

      // If the input is a user type, move the whole block instead.
      if ( frag.IdentInfo.IsUserType( srcIdentTyp ) )
      {
        // The source is then handled as raw bytes, so the count must be scaled by the user type's
        // byte length.
        uint byteLength = frag.IdentInfo.ByteLengthFromUserTypeIdent( inputIdent );
        srcTyp1 = TypeClass.Byte;
        if ( countIdent is IConstant )
        {
          // A constant count is folded here: a 12-byte type with count 3 gives a constant count of
          // 36.
          byteLength *= ( countIdent as IConstant ).ConstantValue.DwordVal;
          countIdent = frag.CreateConstantRef( TypeClass.Uint, con.Net.Dependency.IdentManager, (int)byteLength, "MovBlkCount" );
        }
        else
        {
          // A variable count needs a Udint temporary that holds count times byte length at run
          // time. The temporary is released after the main statement is built.
          count1NatIdent = frag.GetNativeIdent( con, TypeClass.Udint );
          IIdent byteLengthIdent = frag.CreateConstantRef( TypeClass.Udint, con.Net.Dependency.IdentManager, (int)byteLength, "MovBlkCount" );
          int langId = con.GetLanguageElementId();
          // The multiply is guarded by the same enable pin as the main statement and has Eno set,
          // so it runs under the same condition.
          IPlusStatement cstatement = frag.GeneratesWithType( TypeClass.Udint, PlusOperator.t_Mul, con, count1NatIdent.ToReference( langId ), countIdent.ToReference( input2Con.Wire.GetReverseLookupUId() ), byteLengthIdent.ToReference( langId ) );
          PlusGenerator.SetCondFromPin( con, cstatement, PinNames.InEnable, frag );
          cstatement.Eno = true;
          countIdent = count1NatIdent;
        }
      }

      // Operands are the output pin, the source and the (possibly scaled) count, each tagged with
      // the reverse-lookup id of its input wire.
      IPlusStatement statement = frag.GeneratesWithType( srcTyp1, op, con, PinID.Get( PinNames.Out ), inputIdent.ToReference( input1Con.Wire.GetReverseLookupUId() ), countIdent.ToReference( input2Con.Wire.GetReverseLookupUId() ) );

      // When the statement carries a second type, that slot gets the unsigned type of the final
      // count ident, which may be the Udint temporary.
      if ( statement.Types.Length > 1 )
      {
        statement.Types[1] = frag.IdentInfo.UnsignedTypeFromIdent( countIdent );
      }

      statement.NoInterrupt = con.Part.GateFacade.NonInteruptable();
      PlusGenerator.SetCondFromPin( con, statement, PinNames.InEnable, frag );
      statement.Eno = !con.Part.DisableENO;
      con.Part.GateFacade.ConvertOperandTypes( statement );

      if ( count1NatIdent != null )
      {
        // The temporary is released against the statement that reads it, and that statement is
        // then marked conditional.
        frag.ReleaseNativeIdent( count1NatIdent, statement );
        statement.Cond = true;
      }

      // The real statement is taken after all settings above, and both input convert operands are
      // finalized and linked to it.
      IRealStatement realStatement = statement.ToRealStatement();

      in1ConvertOperand.FinalizeConvert();
      in1ConvertOperand.LinkOperandToRealStatement( realStatement );
      in2ConvertOperand.FinalizeConvert();
      in2ConvertOperand.LinkOperandToRealStatement( realStatement );

      // The output wire's debug operand is linked to the same real statement, and the debug RLO is
      // attached to the gate's part.
      IDebugOperand dbgOp = frag.DebugInfo.ReadOperand( toCon.Wire );

      dbgOp.LinkOutputOperandToRealStatement( realStatement );
      dbgOp.Attach( toCon.Wire, null );

      frag.DebugRlo = frag.DebugInfo.ReadRlo().Attach( con.Part );

      return statement;
    }
  }
}
