/*
 * Turns one two-operand comparison into a sequence of intermediate compiler statements and appends
 * them, in execution order, to a list the caller supplies. The Condition comes from the concrete
 * runtime type of the instance, and the shape of the statements comes from the comparison type
 * that GetComparisonType resolves. GenerateMC7p branches into one of several paths: integer
 * compares, string compares, native or pointer compares for VARIANT and ANY, a member-wise macro
 * for PointerToAreaBR, or time conversions followed by an integer compare. It then emits SetR_RNO
 * into an optional third actual value. The time paths pass the ENO flag of GenerateConvertTime on
 * to later statements, and ModifyMacroForNE rewrites Condition.Ne into an unsorted compare
 * preceded by SetETrue. The helpers here that take the list append to it in place, so later
 * statements rely on the temps, labels and flags set up by earlier ones.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Constants;
using Siemens.Welrator.PlcLanguages.Public.InstructionCompilerHelper;
using Siemens.Welrator.PlcLanguages.Public.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Block.Compiler.Library;
using Siemens.Welrator.Lang.Block.Compiler.Common.UDT;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Block.Compiler.BaseClasses;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Compiles a comparison of ActualValues[0] with ActualValues[1]. An optional ActualValues[2]
  /// receives SetR_RNO. The protected pointer-with-NULL and TYPEID helpers are not reached from
  /// GenerateMC7p itself.
  /// </summary>
  internal class CompareInstruction : BaseInstruction
  {
    internal CompareInstruction(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// Reports false for every comparison. The ENO flags that time conversions produce are handled
    /// inside GenerateMC7p, by chaining Cond and by choosing the Eno form of the compare operator.
    /// </summary>
    internal override bool IsENORelevant
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Entry point. It appends the whole statement sequence for this comparison to the list and
    /// returns nothing. A bad template or an unrecognised instance type throws before any statement
    /// is appended.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // The template must carry exactly one type value keyed SrcType, because GetComparisonType
      // indexes OperandTypeDict["SrcType"] without a guard of its own.
      if (InstructionTemplates.TemplateValueCount != 1 || !InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      Condition condition;
      // The condition depends only on which of the six type tests the instance passes, not on the
      // template. Each test maps to the Condition member of the same name, and anything else
      // throws.
      if (this is Eq)
      {
        condition = Condition.Eq;
      }
      else if (this is Ge)
      {
        condition = Condition.Ge;
      }
      else if (this is Gt)
      {
        condition = Condition.Gt;
      }
      else if (this is Le)
      {
        condition = Condition.Le;
      }
      else if (this is Lt)
      {
        condition = Condition.Lt;
      }
      else if (this is Ne)
      {
        condition = Condition.Ne;
      }
      else
      {
        throw new InvalidOperationException("Unknown compare instruction");
      }

      // Reused for each statement built below. In the time branches it briefly holds the returned
      // conversion statement, so that its Eno can be read or its Cond overwritten.
      IInstructionCompilerStatement instructionCompilerStatement;
      // A VARIANT template collapses to the operands' own type when both match and are not
      // structured. For example, two INT operands then take the default integer path instead of
      // the VARIANT branch.
      TypeClass srcType = GetComparisonType(); 
      // Becomes true only when the first time conversion reports that it can fail. It then drives
      // Cond on the second conversion and, in the TIME branch, the choice of compare operator.
      bool tempENO = false;

      switch (srcType)
      {
        // BOOL operands are not compared directly. Each is mapped onto its own UDINT temp through
        // three statements: an Add with constant 0, an Extend on the BOOL operand, and an Add of
        // constant 1 under Cond with Eno off.
        case TypeClass.BOOL:
        {
           // Create a zero local.
          INativeIdent zeroOperand1Ident = CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT);
          // Two separate temps are needed because both are read by the final compare. A single
          // shared temp would be overwritten by the right-hand sequence before the compare runs.
          INativeIdent zeroOperand2Ident = CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT);

          // Both constants are shared by the left and right sequences; only the temps differ.
          IConstant pZeroConstant = CreateTempConstantForNumber(0, TypeClass.UDINT);
          IConstant pOneConstant = CreateTempConstantForNumber(1, TypeClass.UDINT);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Add);
          instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.UDINT };
          // Each temp and constant reference is built with the UId of the actual value it belongs
          // to, so the generated statements stay tied to that source operand.
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, zeroOperand1Ident));
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, pZeroConstant));
          instructionCompilerStatementList.Add(instructionCompilerStatement);
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Extend);
          instructionCompilerStatement.AddReference(ActualValues[0]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Add);
          // Cond ties this Add to the result of the preceding Extend on the BOOL operand, and Eno
          // is explicitly switched off for it.
          instructionCompilerStatement.Cond = true;
          instructionCompilerStatement.Eno = false;
          instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.UDINT };
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, zeroOperand1Ident));
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, pOneConstant));
          instructionCompilerStatementList.Add(instructionCompilerStatement);


          // The same three-step sequence for the right operand, writing into zeroOperand2Ident.
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Add);
          instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.UDINT };
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, zeroOperand2Ident));
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, pZeroConstant));
          instructionCompilerStatementList.Add(instructionCompilerStatement);
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Extend);
          instructionCompilerStatement.AddReference(ActualValues[1]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Add);
          instructionCompilerStatement.Cond = true;
          instructionCompilerStatement.Eno = false;
          instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.UDINT };
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, zeroOperand2Ident));
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, pOneConstant));
          instructionCompilerStatementList.Add(instructionCompilerStatement);

          // Only the two temps are compared, typed as DINT, under the requested condition; the
          // BOOL operands themselves are not referenced here.
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReload);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.DINT };
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, zeroOperand1Ident));
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, zeroOperand2Ident));

          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
        break;
        // STRING and WSTRING both end in a single StringCompare, typed with srcType, so the
        // statement still records which of the two string classes is compared.
        case TypeClass.STRING:
        case TypeClass.WSTRING:
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.StringCompare);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1] { srcType };
          instructionCompilerStatement.AddReference(ActualValues[0]);
          instructionCompilerStatement.AddReference(ActualValues[1]);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
          break;
        // Reached when the comparison type stays VARIANT or is ANY, for example two operands of
        // the same structured type, or of different types under a VARIANT template. This branch
        // switches to the operands' declared type classes, not the base types that
        // GetComparisonType used.
        case TypeClass.VARIANT:
        case TypeClass.ANY:
        {
          TypeClass leftType = ((IOperand)ActualValues[0].Operand).Type.TypeClass;
          TypeClass rightType = ((IOperand)ActualValues[1].Operand).Type.TypeClass;

          // Create the native pointer we need.
          IIdent leftPointerIdent = null;
          IIdent rightPointerIdent = null;

          IReference leftNativeRef = ActualValues[0];
          IReference rightNativeRef = ActualValues[1];

          // An ANY operand is first copied into a temp pointer by CreateNativePointerForAny. The
          // new reference keeps the original operand's UId.
          if (leftType == TypeClass.ANY)
          {
            leftPointerIdent = CreateNativePointerForAny(instructionCompilerStatementList, ActualValues[0]);
            leftNativeRef = new InstructionCompilerReference(ActualValues[0].UId, leftPointerIdent);
          }

          if (rightType == TypeClass.ANY)
          {
            rightPointerIdent = CreateNativePointerForAny(instructionCompilerStatementList, ActualValues[1]);
            rightNativeRef = new InstructionCompilerReference(ActualValues[1].UId, rightPointerIdent);
          }

          // When both sides are of the same indirect kind, each is dereferenced through
          // VariantOrPointerToNativeIndirect at offset 0, and one NativeCompare carries the
          // condition.
          if ((leftType == TypeClass.VARIANT && rightType == TypeClass.VARIANT) ||
             (leftType == TypeClass.ANY && rightType == TypeClass.ANY))
          {
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NativeCompare);
            instructionCompilerStatement.Condition = condition;

            instructionCompilerStatement.AddReference(VariantOrPointerToNativeIndirect(leftNativeRef, 0, false));
            instructionCompilerStatement.AddReference(VariantOrPointerToNativeIndirect(rightNativeRef, 0, false));

            instructionCompilerStatementList.Add(instructionCompilerStatement);
          }
          else if ((leftType == TypeClass.VARIANT && rightType != TypeClass.VARIANT) || 
            (rightType == TypeClass.VARIANT && leftType != TypeClass.VARIANT) ||
            (leftType == TypeClass.ANY && rightType != TypeClass.ANY) || 
            (rightType == TypeClass.ANY && leftType != TypeClass.ANY))
          {
            IReference leftRef;
            IReference rightRef;

            // The left side counts as indirect whenever it is VARIANT or ANY. So in a
            // VARIANT-versus-ANY pair, the right operand is always converted with
            // NonVariantToNativeIndirect, which may append setup statements of its own.
            if (leftType == TypeClass.VARIANT || leftType == TypeClass.ANY)
            {
              leftRef = VariantOrPointerToNativeIndirect(leftNativeRef, 0, false);
              rightRef = NonVariantToNativeIndirect(instructionCompilerStatementList, ActualValues[1], rightType);
            }
            else
            {
              leftRef = NonVariantToNativeIndirect(instructionCompilerStatementList, ActualValues[0], leftType);
              rightRef = VariantOrPointerToNativeIndirect(rightNativeRef, 0, false);
            }

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NativeCompare);
            instructionCompilerStatement.Condition = condition;

            instructionCompilerStatement.AddReference(leftRef);
            instructionCompilerStatement.AddReference(rightRef);

            instructionCompilerStatementList.Add(instructionCompilerStatement);
          }
          else
          {
            // Neither operand is VARIANT or ANY here. PointerCompareDerefed takes three
            // references: a DWORD constant holding the type Rid of the left native operand, then
            // the left reference, then the right reference.
            IReference leftReferenceForPCMPD = leftNativeRef;

            // A dereferencing access that is not at its last level is first resolved to a native
            // indirect reference. A last-level dereference or a plain operand is passed on
            // unchanged.
            if (PlusExpandUtilities.IsAccessDeref(ActualValues[0].Operand) && !PlusExpandUtilities.IsAccessDerefAtLastLevel(ActualValues[0].Operand))
            {
              leftReferenceForPCMPD = NonVariantToNativeIndirect(instructionCompilerStatementList, ActualValues[0], leftType);
            }

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PointerCompareDerefed);
            instructionCompilerStatement.Condition = condition;
            // The Rid is read from leftNativeRef, not from leftReferenceForPCMPD, so it reflects
            // the left operand's own type even when the left reference was converted just above.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, CompilerTempIdentProvider.CreateTempConstant(((IOperand)leftNativeRef.Operand).Type.Rid, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(leftReferenceForPCMPD);
            instructionCompilerStatement.AddReference(rightNativeRef);
            
            instructionCompilerStatementList.Add(instructionCompilerStatement);
          }
          break;
        }
        // PointerToAreaBR operands use the member-wise macro. With null as macroEnoRef,
        // DTLInputValidation emits no SetR_RNO of its own, while the trailing SetR_RNO below still
        // applies.
        case TypeClass.PointerToAreaBR:
        {
          CreateDTLCompareMacro(instructionCompilerStatementList, condition, ActualValues[0], ActualValues[1], null);
          break;
        }
        // TIME operands are converted into LTIME temps and compared as LINT; an operand whose type
        // class is not TIME is used unchanged. Example, TIME versus TIME: both are converted, and
        // if the left conversion can fail, its ENO sets the right conversion's Cond and selects
        // IntegerCompareEnoNoReload.
        case TypeClass.TIME:
        {
          IReference timeAsDint1;
          IReference timeAsDint2;

          if (((IOperand)ActualValues[0].Operand).Type.TypeClass == TypeClass.TIME)
          {
            timeAsDint1 = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.LTIME);
            instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTIME, TypeClass.TIME, timeAsDint1, ActualValues[0]);
            // Only the left conversion decides tempENO. If the left operand is not TIME, tempENO
            // stays false, and a right-hand conversion then gets Cond false.
            tempENO = instructionCompilerStatement.Eno;
          }
          else
          {
            //It is a IDENT.
            timeAsDint1 = ActualValues[0];
          }

          if (((IOperand)ActualValues[1].Operand).Type.TypeClass == TypeClass.TIME)
          {
            timeAsDint2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.LTIME);
            instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTIME, TypeClass.TIME, timeAsDint2, ActualValues[1]);
            // Overwrites the GenerateEn Cond set inside GenerateConvertTime, chaining the right
            // conversion to the outcome of the left one.
            instructionCompilerStatement.Cond = tempENO;
          }
          else
          {
            //It is a IDENT.
            timeAsDint2 = ActualValues[1];
          }

          // ModifyMacroForNE runs after this choice, so for Condition.Ne the Eno form is replaced
          // by IntegerCompareNoReloadUnsorted whatever tempENO is.
          PlusOperator tempCMPI = tempENO ? PlusOperator.IntegerCompareEnoNoReload : PlusOperator.IntegerCompareNoReload;
          // Must run before the compare statement is created: it appends SetETrue to the list
          // first, then possibly swaps the operator.
          ModifyMacroForNE(instructionCompilerStatementList, condition, ref tempCMPI);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(tempCMPI);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.LINT };

          instructionCompilerStatement.AddReference(timeAsDint1);
          instructionCompilerStatement.AddReference(timeAsDint2);

          instructionCompilerStatementList.Add(instructionCompilerStatement);
          break;
        }
        // Both S5TIME operands are converted into WORD temps, and those temps are compared. Unlike
        // the TIME branch, the Eno form of the compare is used here regardless of tempENO, unless
        // ModifyMacroForNE replaces it.
        case TypeClass.S5TIME:
        {
          // The compare type is derived from WORD rather than S5TIME, matching the class of the
          // converted temps.
          srcType = CompilerUtility.MathTypeFromType(TypeClass.WORD);

          IReference s5TimeAsUdint1 = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.WORD);
          instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.WORD, TypeClass.S5TIME, s5TimeAsUdint1, ActualValues[0]);
          tempENO = instructionCompilerStatement.Eno;

          IReference s5TimeAsUdint2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.WORD);
          instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.WORD, TypeClass.S5TIME, s5TimeAsUdint2, ActualValues[1]);
          instructionCompilerStatement.Cond = tempENO;

          PlusOperator tempCMPI = PlusOperator.IntegerCompareEnoNoReload;
          ModifyMacroForNE(instructionCompilerStatementList, condition, ref tempCMPI);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(tempCMPI);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1] { srcType };

          instructionCompilerStatement.AddReference(s5TimeAsUdint1);
          instructionCompilerStatement.AddReference(s5TimeAsUdint2);

          instructionCompilerStatementList.Add(instructionCompilerStatement);
          break;
        }
        // Both DATE operands are converted into WORD temps, with the right conversion's Cond taken
        // from the left conversion's ENO. The compare type is the math type of DATE, computed
        // before the conversions. The compare itself references the original actual values held in
        // leftSrcRef and rightSrcRef.
        case TypeClass.DATE:
        {
          srcType = CompilerUtility.MathTypeFromType(srcType);

          IReference leftSrcRef = ActualValues[0];
          IReference rightSrcRef = ActualValues[1];

          IReference dateAsWord1 = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.WORD);
          instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.WORD, TypeClass.DATE, dateAsWord1, ActualValues[0]);
          tempENO = instructionCompilerStatement.Eno;

          IReference dateAsWord2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.WORD);
          instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.WORD, TypeClass.DATE, dateAsWord2, ActualValues[1]);
          instructionCompilerStatement.Cond = tempENO;
          
          PlusOperator tempCMPI = PlusOperator.IntegerCompareEnoNoReload;
          ModifyMacroForNE(instructionCompilerStatementList, condition, ref tempCMPI);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(tempCMPI);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1] { srcType };

          instructionCompilerStatement.AddReference(leftSrcRef);
          instructionCompilerStatement.AddReference(rightSrcRef);

          instructionCompilerStatementList.Add(instructionCompilerStatement);
          break;
        }
        // Both operands are converted into ULINT temps with the same ENO chaining. The compare is
        // then built on the original actual values, wrapped in new references with the false flag.
        case TypeClass.LTOD:
        case TypeClass.LTIME:
        {
          // We have to use here the real refereces.
          IReference leftSrcRef = ActualValues[0];
          IReference rightSrcRef = ActualValues[1];

          IReference lefttempRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.ULINT);
          instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.ULINT, srcType, lefttempRef, ActualValues[0]);
          tempENO = instructionCompilerStatement.Eno;

          IReference righttempRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.ULINT);
          instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.ULINT, srcType, righttempRef, ActualValues[1]);
          instructionCompilerStatement.Cond = tempENO;

          // Reassigned only after both conversions, because GenerateConvertTime must still receive
          // LTOD or LTIME as its source type rather than the math type.
          srcType = CompilerUtility.MathTypeFromType(srcType);
      
          PlusOperator tempCMPI = PlusOperator.IntegerCompareEnoNoReload;
          ModifyMacroForNE(instructionCompilerStatementList, condition, ref tempCMPI);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(tempCMPI);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1] { srcType };

          instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftSrcRef, false));
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightSrcRef, false));

          instructionCompilerStatementList.Add(instructionCompilerStatement);
          break;
        }
        // Every type class without its own case is mapped through MathTypeFromType and compared
        // directly on the original operands with IntegerCompareNoReload.
        default:
        {
          srcType = CompilerUtility.MathTypeFromType(srcType);

          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReload);
          instructionCompilerStatement.Condition = condition;
          instructionCompilerStatement.Types = new TypeClass[1]
          {
            srcType
          };

          instructionCompilerStatement.AddReference(ActualValues[0]);
          instructionCompilerStatement.AddReference(ActualValues[1]);

          instructionCompilerStatementList.Add(instructionCompilerStatement);
          break;
        }
      }

      // Runs after every branch. When a third actual value exists and is non-null, SetR_RNO
      // targets it; with only two values nothing more is appended.
      if (ActualValues.Count > 2 && ActualValues[2] != null)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetR_RNO);
        instructionCompilerStatement.AddReference(ActualValues[2]);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
    }

    /// <summary>
    /// For Condition.Ne only, appends SetETrue at the current end of the list and changes the
    /// caller's operator to IntegerCompareNoReloadUnsorted. Any other condition leaves both the
    /// list and cmpOperator untouched. Callers must invoke it before adding their compare, which
    /// still receives Condition.Ne as its Condition.
    /// </summary>
    protected void ModifyMacroForNE(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition condition, ref PlusOperator cmpOperator)
    {
      // In case of NE we do not have a CMP NE. So we have to special that.
      if (Condition.Ne == condition)
      {
        IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        //Now we have to change the tempCMPI from CMP NE to CMPU
        cmpOperator = PlusOperator.IntegerCompareNoReloadUnsorted;
      }
    }

    /// <summary>
    /// Appends whatever output initialisation InitConvertTimeOutputIfNeeded needs, then one
    /// ConvertGeneric from srcOperandReference into destOperandReference, typed {destType,
    /// srcType}. It returns that ConvertGeneric so callers can read its Eno or overwrite its Cond.
    /// </summary>
    protected override IInstructionCompilerStatement GenerateConvertTime(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass destType, TypeClass srcType, IReference destOperandReference, IReference srcOperandReference)
    {
      IInstructionCompilerStatement instructionCompilerStatement = null;
      instructionCompilerStatement = InitConvertTimeOutputIfNeeded(instructionCompilerStatementList, destType, srcType, destOperandReference, instructionCompilerStatement);

      // Eno is set only for the destination and source pairs that ConvertTimeCanFail reports; this
      // is the flag callers copy into tempENO.
      bool tempENOgeneric = ConvertTimeCanFail(destType, srcType);

      instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConvertGeneric);
      // Cond defaults to GenerateEn, and callers that convert a second operand overwrite it with
      // the first conversion's ENO.
      instructionCompilerStatement.Cond = GenerateEn;
      instructionCompilerStatement.Eno = tempENOgeneric;
      instructionCompilerStatement.Types = new TypeClass[2] { destType, srcType };

      instructionCompilerStatement.AddReference(destOperandReference);
      instructionCompilerStatement.AddReference(srcOperandReference);

      instructionCompilerStatementList.Add(instructionCompilerStatement);

      return instructionCompilerStatement;
    }

    /// <summary>
    /// Reads the template type and returns the real operand type instead if the template type is VARIANT and both operands have the same non-structured type.
    /// </summary>
    /// <returns>Returns the corresponding type for comparison.</returns>
    protected TypeClass GetComparisonType()
    {
      // GenerateMC7p checks that the SrcType key exists before it calls this method.
      TypeClass srcType = InstructionTemplates.OperandTypeDict["SrcType"];
      TypeClass leftType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler((IOperand)ActualValues[0].Operand);
      TypeClass rightType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler((IOperand)ActualValues[1].Operand);
      // Only a VARIANT template is narrowed, and only when both base types match. An ANY or
      // concrete template is returned as it is, and differing operand types keep VARIANT. Example:
      // two operands of one structured type keep VARIANT, because the negated IsStructuredDataType
      // check is false.
      if ((srcType == TypeClass.VARIANT) && (leftType == rightType))
      {
        // No conversion needed, we use the real type.
        if (!OperandTypeUtilites.IsStructuredDataType(rightType))
        {
          srcType = leftType;
        }
      }

      return srcType;
    }

    /// <summary>
    /// Compares one pointer-like operand against null, choosing the statements by srcType. VARIANT
    /// and BLOCK_FC use ConvertBoolToWord on the pointer, and POINTER compares against a
    /// null-pointer constant. ANY and NULL compare against a null-ANY constant, and VOID applies
    /// ConvertBoolToWord to the FB instance number obtained from GetFBTPointersForFBT.
    /// </summary>
    protected void GenerateComparePointerWithNULL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference pointer, TypeClass srcType, Condition condition)
    {
      // Only Condition.Eq and Condition.Ne are accepted. The check comes before any statement is
      // appended, so a rejected condition, like an unsupported srcType further down, leaves the
      // list unchanged.
      if ((condition != Condition.Eq) && (condition != Condition.Ne))
      {
        throw new InvalidOperationException("Compare operation is not allowed");
      }

      IInstructionCompilerStatement instructionCompilerStatement = null;
      IIdent pointerOperand = pointer.Operand;

      // Check the type of the srcValue.
      if ((srcType == TypeClass.VARIANT) || (srcType == TypeClass.BLOCK_FC))
      {
        // No Condition is attached to ConvertBoolToWord, so Condition.Ne is expressed only through
        // the SetETrue that follows it.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConvertBoolToWord);
        instructionCompilerStatement.AddReference(pointer);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // In case of NE, we have to change the Condition.
        if (condition == Condition.Ne)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
      }
      else if (srcType == TypeClass.POINTER)
      {
        // The null constant is referenced with the pointer's UId, which ties both compare inputs
        // to the same operand.
        IIdent zeroOperand = CompilerTempIdentProvider.CreateTempConstantNullPointer();

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReload);
        instructionCompilerStatement.Condition = condition;
        instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.POINTER };
        instructionCompilerStatement.AddReference(pointer);
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(pointer.UId, zeroOperand));
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
      else if ((srcType == TypeClass.ANY) || (srcType == TypeClass.NULL))
      {
        // ANY and NULL share the null-ANY constant, and both compare typed as ANY.
        IIdent zeroOperand = CompilerTempIdentProvider.CreateTempConstantNullAny();

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReload);
        instructionCompilerStatement.Condition = condition;
        instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.ANY };
        instructionCompilerStatement.AddReference(pointer);
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(pointer.UId, zeroOperand));

        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
      else if (srcType == TypeClass.VOID)
      {
        IReference rFBInstanceNumber = null;
        IReference rFBTypeRId = null;
        IReference rFBOwnerIInstanceNumber = null;
        // GetFBTPointersForFBT fills three references from the pointer; of these, the instance
        // number is what ConvertBoolToWord works on for VOID operands.
        GetFBTPointersForFBT(pointer, out rFBInstanceNumber, out rFBTypeRId, out rFBOwnerIInstanceNumber);

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConvertBoolToWord);
        instructionCompilerStatement.AddReference(rFBInstanceNumber);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // In case of NE, we have to change the Condition.
        if (condition == Condition.Ne)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
      }
      else
      {
        throw new InvalidOperationException("Compare operation is not allowed");
      }
    }
    

    /// <summary>
    /// Compares the first two actual values as TYPEID. Each side becomes one of three things: a
    /// TYPEID constant (a direct type, or a block when MOVE_RID_OF is not used), the reference
    /// produced by a MOVE_RID_OF macro, or the actual value itself. If neither side became a
    /// constant or macro, a chain of masked STRING and WSTRING checks with two labels follows the
    /// main compare. An optional third actual value receives SetR_RNO at the end.
    /// </summary>
    protected void GenerateCompareAOMAndTypeIDIdents(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition condition)
    {
      IReference leftAOMOrTypeIDRef;
      IReference rightAOMOrTypeIDRef;
      // One flag serves both sides. It is set as soon as either operand is a direct type or a
      // block, so the STRING/WSTRING chain is built only when both operands are plain actual
      // values.
      bool bConstantWasCreated = false;
      // A new retriever is created for each call and used only to classify block Rids as UDT or
      // FBT through IsBlockUDT and IsBlockFBT.
      ICalleeListIndexRetriever calleeRetriever = new CalleeListIndexRetriever();

      IInstructionCompilerStatement instructionCompilerStatement;

      // IDirectType is tested first, so an operand that also matched one of the block interfaces
      // would still take the TypeRId constant.
      if (ActualValues[0].Operand is IDirectType)
      {
        bConstantWasCreated = true;
        leftAOMOrTypeIDRef = new InstructionCompilerReference(ActualValues[0].UId, 
            CompilerTempIdentProvider.CreateTempConstant((ActualValues[0].Operand as IDirectType).TypeRId, TypeClass.TYPEID));
      }
      else if (ActualValues[0].Operand is IDataTypeBlock || ActualValues[0].Operand is IFBTBlock || ActualValues[0].Operand is IFBBlock)
      {
        bConstantWasCreated = true;
        uint blkRId = (ActualValues[0].Operand as IOperand).Type.Rid;
        bool isBlockUDT = calleeRetriever.IsBlockUDT(blkRId);
        bool isBlockFBT = calleeRetriever.IsBlockFBT(blkRId);
        // The macro path needs both level thresholds and a block that the retriever classifies as
        // UDT or FBT. An FB block classified as neither falls to the constant path at any level.
        if (LanguageLevel >= 6 &&
            ESLanguageLevelVersionOfPLC >= 14.0m && (isBlockUDT || isBlockFBT))
        {
          // Generate a MOVE_RID_OF macro to get the Standard Type-RID or the FB/FC Version-RID.
          leftAOMOrTypeIDRef = new InstructionCompilerReference(
                GenerateMOVE_RID_OF_Macro(instructionCompilerStatementList, calleeRetriever, blkRId, ActualValues[0].UId), false);
        }
        else
        {
          // This check runs only on the constant path; the macro path never calls
          // DisableLibraryConformanceForBlock.
          if (BaseInstruction.IsTypeRIDRenumberable(blkRId))
          {
            // Do not support library code module generation for blocks with type RID renumberable.
            DisableLibraryConformanceForBlock();
          }
          // For FBs/FCs generate a constant of the type RID of the called FB/FC.

          leftAOMOrTypeIDRef = new InstructionCompilerReference(ActualValues[0].UId,
            CompilerTempIdentProvider.CreateTempConstant(blkRId, TypeClass.TYPEID));
        }
      }
      else
      {
        // Any other operand is compared as it stands and leaves bConstantWasCreated unchanged.
        leftAOMOrTypeIDRef = ActualValues[0];
      }

      // The right operand goes through the same three-way choice as the left, using its own UId
      // for constants and the macro.
      if (ActualValues[1].Operand is IDirectType)
      {
        bConstantWasCreated = true;
        rightAOMOrTypeIDRef = new InstructionCompilerReference(ActualValues[1].UId,
          CompilerTempIdentProvider.CreateTempConstant((ActualValues[1].Operand as IDirectType).TypeRId, TypeClass.TYPEID));
      }
      else if (ActualValues[1].Operand is IDataTypeBlock || ActualValues[1].Operand is IFBTBlock || ActualValues[1].Operand is IFBBlock)
      {
        bConstantWasCreated = true;
        uint blkRId = (ActualValues[1].Operand as IOperand).Type.Rid;
        bool isBlockUDT = calleeRetriever.IsBlockUDT(blkRId);
        bool isBlockFBT = calleeRetriever.IsBlockFBT(blkRId);
        if (LanguageLevel >= 6 &&
            ESLanguageLevelVersionOfPLC >= 14.0m && (isBlockUDT || isBlockFBT))
        {
          // Generate a MOVE_RID_OF macro to get the Standard Type-RID or the FB/FC Version-RID.
          rightAOMOrTypeIDRef = new InstructionCompilerReference(
                GenerateMOVE_RID_OF_Macro(instructionCompilerStatementList, calleeRetriever, blkRId, ActualValues[1].UId), false);
        }
        else
        {
          if (BaseInstruction.IsTypeRIDRenumberable(blkRId))
          {
            // Do not support library code module generation for blocks with type RID renumberable.
            DisableLibraryConformanceForBlock();
          }

          // For FBs/FCs generate a constant of the type RID of the called FB/FC.
          rightAOMOrTypeIDRef = new InstructionCompilerReference(ActualValues[1].UId,
            CompilerTempIdentProvider.CreateTempConstant(blkRId, TypeClass.TYPEID));
        }
      }
      else
      {
        rightAOMOrTypeIDRef = ActualValues[1];
      }

      // Generate the compare statment
      instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReload);
      // When a constant or macro was used on either side, this single compare is the whole result
      // before the optional SetR_RNO.
      instructionCompilerStatement.Condition = condition;
      instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
      instructionCompilerStatement.AddReference(leftAOMOrTypeIDRef);
      instructionCompilerStatement.AddReference(rightAOMOrTypeIDRef);

      instructionCompilerStatementList.Add(instructionCompilerStatement);
      // Built only when both operands were plain references. callLabel marks the common end, and
      // skipLabel marks the start of the WSTRING checks. Each check masks one operand with
      // AssignMaskbit between two DWORD constants and compares the result with a string type Rid
      // under Condition.Eq. It then applies SetETrue for Condition.Ne and ends in a conditional
      // CallU.
      if (!bConstantWasCreated)
      {
        // Create the labels
        ILabel callLabel = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.LOCAL, AccessModifier.NORMAL) as ILabel;
        // Labels and the two string type Rid constants are referenced with UId 0, not with an
        // operand's UId.
        IReference callLabelRef = new InstructionCompilerReference(0, callLabel);
        ILabel skipLabel = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.LOCAL, AccessModifier.NORMAL) as ILabel;
        IReference skipLabelRef = new InstructionCompilerReference(0, skipLabel);

        // Jump to the end depending on the result of the compare.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CallU);
        instructionCompilerStatement.Cond = true;
        // Negated is true only for Condition.Ne. The CallU to skipLabel uses the opposite sense,
        // being negated only for Condition.Eq.
        instructionCompilerStatement.Negated = condition == Condition.Ne;
        instructionCompilerStatement.AddReference(callLabelRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Create a TypeID constant with the Type-RID of operand type STRING.
        IConstant stringTypeRIDConst = CompilerTempIdentProvider.CreateTempConstant(PlusExpandStaticUtilities.SimpleTypeToRid(TypeClass.STRING, false), TypeClass.TYPEID);
        IReference stringTypeRIDRef = new InstructionCompilerReference(0, stringTypeRIDConst);

        // Extract the Type-RID from the left operand.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignMaskbit);
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020A0000, TypeClass.DWORD)));
        // The middle reference rewraps the operand with the false flag, while both DWORD constants
        // carry the operand's UId.
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020AFFFF, TypeClass.DWORD)));
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Compare it with the Type-RID.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReloadUnsorted);
        // These inner compares always use Condition.Eq; the requested condition enters only
        // through SetETrue and the Negated flags of the CallU statements.
        instructionCompilerStatement.Condition = Condition.Eq;
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(stringTypeRIDRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Negate CMP-Wert for Eq <=> Ne.
        if (condition == Condition.Ne)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // Conditional jump to skipLabel, which bypasses the STRING check on the right operand and
        // continues with the WSTRING checks.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CallU);
        instructionCompilerStatement.Cond = true;
        instructionCompilerStatement.Negated = condition == Condition.Eq;
        instructionCompilerStatement.AddReference(skipLabelRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Extract the Type-RID from the right operand.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignMaskbit);
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020A0000, TypeClass.DWORD)));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020AFFFF, TypeClass.DWORD)));
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Compare it with the Type-RID.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReloadUnsorted);
        instructionCompilerStatement.Condition = Condition.Eq;
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(stringTypeRIDRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Negate CMP-Wert for Eq <=> Ne.
        if (condition == Condition.Ne)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CallU);
        instructionCompilerStatement.Cond = true;
        instructionCompilerStatement.Negated = condition == Condition.Ne;
        instructionCompilerStatement.AddReference(callLabelRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Place the skip label.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Nop);
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(skipLabelRef, false));
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Create a TypeID constant with the Type-RID of operand type WSTRING.
        IConstant wstringTypeRIDConst = CompilerTempIdentProvider.CreateTempConstant(PlusExpandStaticUtilities.SimpleTypeToRid(TypeClass.WSTRING, false), TypeClass.TYPEID);
        IReference wstringTypeRIDRef = new InstructionCompilerReference(0, wstringTypeRIDConst);

        // Extract the Type-RID from the left operand.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignMaskbit);
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020B0000, TypeClass.DWORD)));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020BFFFF, TypeClass.DWORD)));
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Compare it with the Type-RID.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReloadUnsorted);
        instructionCompilerStatement.Condition = Condition.Eq;
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(leftAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(wstringTypeRIDRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Negate CMP-Wert for Eq <=> Ne.
        if (condition == Condition.Ne)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CallU);
        instructionCompilerStatement.Cond = true;
        instructionCompilerStatement.Negated = condition == Condition.Eq;
        instructionCompilerStatement.AddReference(callLabelRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Extract the Type-RID from the right operand.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignMaskbit);
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020B0000, TypeClass.DWORD)));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x020BFFFF, TypeClass.DWORD)));
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Compare it with the Type-RID.
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IntegerCompareNoReloadUnsorted);
        instructionCompilerStatement.Condition = Condition.Eq;
        instructionCompilerStatement.Types = new TypeClass[] { TypeClass.TYPEID };
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(rightAOMOrTypeIDRef, false));
        instructionCompilerStatement.AddReference(wstringTypeRIDRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Negate CMP-Wert for Eq <=> Ne.
        if (condition == Condition.Ne)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        // Create a jump label
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Nop);
        // callLabel is placed after the last WSTRING compare, so every CallU to it lands just
        // before the optional SetR_RNO.
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, callLabel));
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      // Emitted whether or not the label chain was built.
      if (ActualValues.Count > 2 && ActualValues[2] != null)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetR_RNO);
        instructionCompilerStatement.AddReference(ActualValues[2]);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
    }

    /// <summary>
    /// Compares two PointerToAreaBR operands member by member. It validates both inputs with
    /// DTLInputValidation, which ends with a negated CallU to the end label, then seeds the result
    /// with SetACU_0 or SetACU_1. It emits member compares that branch to the same label and sets
    /// the opposite value for the fall-through case before placing the label. Condition.Ne adds a
    /// SetETrue after the label.
    /// </summary>
    protected void CreateDTLCompareMacro(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition condition,
      IReference srcReference1, IReference srcReference2, IReference macroEnoRef)
    {
      IInstructionCompilerStatement instructionCompilerStatement;
      ILabel label = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.LOCAL, AccessModifier.NORMAL) as ILabel;
      IReference labelRef = new InstructionCompilerReference(0, label);

      // Validation is appended before the operand type check, so for wrong operands these
      // statements are already in the list when the exception is thrown.
      DTLInputValidation(instructionCompilerStatementList, 2, labelRef, macroEnoRef);

      // Both references must be non-null, have a non-null operand and resolve to PointerToAreaBR
      // as their base type; any other combination throws.
      if ((srcReference1 == null) || (srcReference1.Operand == null) || (CompilerUtility.BaseTypeFromIdentForInstructionCompiler(srcReference1.Operand) != TypeClass.PointerToAreaBR) ||
          (srcReference2 == null) || (srcReference2.Operand == null) || (CompilerUtility.BaseTypeFromIdentForInstructionCompiler(srcReference2.Operand) != TypeClass.PointerToAreaBR))
      {
        // Wrong operand combination.
        throw new InvalidOperationException("Incorrect operand type");
      }

      // Seed kept on an early branch to label: Condition.Eq, Ne, Le and Ge start from SetACU_0,
      // while Lt and Gt start from SetACU_1. Trace for Condition.Lt: if the first member's
      // Lt-conditioned MacroCallBR branches, 1 stays; if its Gt-conditioned call branches to
      // lab_1, control reaches SetACU_0 below.
      switch (condition)
      {
        case Condition.Eq:
        case Condition.Ne:
        case Condition.Le:
        case Condition.Ge:
          {
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetACU_0);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            break;
          }
        case Condition.Lt:
        case Condition.Gt:
          {
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetACU_1);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            break;
          }
      }

      switch (condition)
      {
        case Condition.Eq:
        case Condition.Ne:
          // Member compares receive new references with the false flag.
          // GetDTLCompareMemberOperandsInstructionCompilerReferences relies on this, because it
          // casts both sources to InstructionCompilerReference.
          CreateDTLCompareMacroEqNe(instructionCompilerStatementList, label, new InstructionCompilerReference(srcReference1, false), new InstructionCompilerReference(srcReference2, false));
          break;
        case Condition.Ge:
        case Condition.Gt:
        case Condition.Le:
        case Condition.Lt:
          CreateDTLCompareMacroGeGtLeLt(instructionCompilerStatementList, condition, label, new InstructionCompilerReference(srcReference1, false), new InstructionCompilerReference(srcReference2, false));
          break;
      }

      // Reached only when no member branch jumped to label, so the opposite of the seed is set.
      // For Condition.Eq this gives 0 if any MacroCallBR branched and 1 if none did.
      switch (condition)
      {
        case Condition.Eq:
        case Condition.Ne:
        case Condition.Le:
        case Condition.Ge:
          {
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetACU_1);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            break;
          }
        case Condition.Lt:
        case Condition.Gt:
          {
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetACU_0);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            break;
          }
      }

      // label follows the final set, so an early branch skips it and keeps the seed.
      instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Nop);
      instructionCompilerStatement.AddReference(labelRef);
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      // Condition.Ne shares its seed and member sequence with Condition.Eq; only this SetETrue
      // after the label differs.
      if (Condition.Ne == condition)
      {
        // We have to negate the ACCU1 value
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetETrue);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
    }

    /// <summary>
    /// Converts the first inputCount actual values from PointerToAreaBR into DATE temps with
    /// ConvertGeneric, with Eno on. The first conversion depends on GenerateEn, and each later one
    /// has Cond true. An optional SetR_RNO into macroEnoRef follows, then a negated CallU to
    /// lab_1Ref. It reads ActualValues directly, not the references the caller later compares.
    /// </summary>
    protected void DTLInputValidation(IList<IInstructionCompilerStatement> instructionCompilerStatementList, int inputCount,
      IReference lab_1Ref, IReference macroEnoRef)
    {
      IInstructionCompilerStatement instructionCompilerStatement = null;

      for (int i = 0; i < inputCount; i++)
      {
        IReference sourceTempRef = CompilerTempIdentProvider.GetTempRef(ActualValues[i].UId, TypeClass.DATE);
        // The statement passed in is the previous iteration's ConvertGeneric, or null on the first
        // pass.
        instructionCompilerStatement = InitConvertTimeOutputIfNeeded(instructionCompilerStatementList, TypeClass.DATE, TypeClass.PointerToAreaBR, sourceTempRef, instructionCompilerStatement);

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConvertGeneric);
        instructionCompilerStatement.Cond = i == 0 ? GenerateEn : true;
        instructionCompilerStatement.Eno = true;
        instructionCompilerStatement.Types = new TypeClass[2] { TypeClass.DATE, TypeClass.PointerToAreaBR };
        instructionCompilerStatement.AddReference(sourceTempRef);
        instructionCompilerStatement.AddReference(ActualValues[i]);

        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      if (macroEnoRef != null)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetR_RNO);
        instructionCompilerStatement.AddReference(macroEnoRef);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      // The negated CallU is the last validation statement, so its jump to the caller's label
      // comes before the seed and all member compares.
      instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CallU);
      instructionCompilerStatement.Cond = true;
      instructionCompilerStatement.Negated = true;
      instructionCompilerStatement.AddReference(lab_1Ref);
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    /// <summary>
    /// Copies an ANY operand with MoveBlock into a TEMP pointer reference obtained from
    /// GetTempPtrRef, and returns that temp's operand. The caller rewraps it with the original
    /// operand's UId. Each call appends exactly one statement.
    /// </summary>
    private IIdent CreateNativePointerForAny(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference anyOperandRef)
    {
      IReference resultPointerIdent = CompilerTempIdentProvider.GetTempPtrRef(0, OperandScope.TEMP, -1);

      // Move the operand in the ANY-Pointer Store it in TempPtr.
      IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveBlock);
      instructionCompilerStatement.AddReference(resultPointerIdent);
      instructionCompilerStatement.AddReference(anyOperandRef);
      instructionCompilerStatementList.Add(instructionCompilerStatement);

      return resultPointerIdent.Operand;
    }

    /// <summary>
    /// Emits OutputDEBUG for any source watched with WatchValue, then one MacroCallBR under
    /// Condition.Ne per compare member, each targeting label. If no member branches, control falls
    /// through to the caller's final SetACU.
    /// </summary>
    private void CreateDTLCompareMacroEqNe(IList<IInstructionCompilerStatement> instructionCompilerStatementList, ILabel label, IReference srcReference1, IReference srcReference2)
    {
      IInstructionCompilerStatement instructionCompilerStatement;

      if (srcReference1.DebugRequest == DebugRequestFlags.WatchValue)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OutputDEBUG);
        instructionCompilerStatement.Types = new TypeClass[1] { ((IOperand)srcReference1.Operand).Type.TypeClass };
        instructionCompilerStatement.AddReference(srcReference1);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      if (srcReference2.DebugRequest == DebugRequestFlags.WatchValue)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OutputDEBUG);
        instructionCompilerStatement.Types = new TypeClass[1] { ((IOperand)srcReference2.Operand).Type.TypeClass };
        instructionCompilerStatement.AddReference(srcReference2);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      // GetDTLCompareMembers receives the list as well, so whatever it appends comes before the
      // member compares.
      List<DTLCompareMember> dtlCompareMembers = GetDTLCompareMembers(instructionCompilerStatementList, srcReference1, srcReference2);

      InstructionCompilerReference[] temp = null;

      for (int i = 0; i < dtlCompareMembers.Count; i++)
      {
        temp = GetDTLCompareMemberOperandsInstructionCompilerReferences(dtlCompareMembers[i], srcReference1, srcReference2);

        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MacroCallBR);
        instructionCompilerStatement.Condition = Condition.Ne;
        instructionCompilerStatement.Types = new TypeClass[] { dtlCompareMembers[i].Type };
        instructionCompilerStatement.AddReference(temp[0]);
        instructionCompilerStatement.AddReference(temp[1]);
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, label));
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }
    }

    /// <summary>
    /// For each member, emits a branch to label on the deciding relation and, except for the last
    /// member, a branch to the local lab_1 on the opposite relation; a member that triggers neither
    /// falls through to the next. Trace for Condition.Ge with members A and B: an Lt branch on A
    /// keeps seed 0, and a Gt branch on A reaches lab_1 and then SetACU_1. Neither sends control on
    /// to B.
    /// </summary>
    private void CreateDTLCompareMacroGeGtLeLt(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition condition,
      ILabel label, IReference srcReference1, IReference srcReference2)
    {
      IInstructionCompilerStatement instructionCompilerStatement;
      ILabel lab_1 = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.LOCAL, AccessModifier.NORMAL) as ILabel;

      if (srcReference1.DebugRequest == DebugRequestFlags.WatchValue)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OutputDEBUG);
        instructionCompilerStatement.Types = new TypeClass[1] { ((IOperand)srcReference1.Operand).Type.TypeClass };
        instructionCompilerStatement.AddReference(srcReference1);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      if (srcReference2.DebugRequest == DebugRequestFlags.WatchValue)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OutputDEBUG);
        instructionCompilerStatement.Types = new TypeClass[1] { ((IOperand)srcReference2.Operand).Type.TypeClass };
        instructionCompilerStatement.AddReference(srcReference2);
        instructionCompilerStatementList.Add(instructionCompilerStatement);
      }

      List<DTLCompareMember> dtlCompareMembers = GetDTLCompareMembers(instructionCompilerStatementList, srcReference1, srcReference2);

      InstructionCompilerReference[] temp = null;

      for (int i = 0; i < dtlCompareMembers.Count; i++)
      {
        instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MacroCallBR);

        // Lt and Ge branch to label on Lt, while Gt and Le branch on Gt. The seed chosen by the
        // caller decides whether that branch yields 1 or 0.
        switch (condition)
        {
          case Condition.Lt:
          case Condition.Ge:
            {
              instructionCompilerStatement.Condition = Condition.Lt;
              break;
            }
          case Condition.Gt:
          case Condition.Le:
            {
              instructionCompilerStatement.Condition = Condition.Gt;
              break;
            }
        }

        temp = GetDTLCompareMemberOperandsInstructionCompilerReferences(dtlCompareMembers[i], srcReference1, srcReference2);

        instructionCompilerStatement.Types = new TypeClass[] { dtlCompareMembers[i].Type };
        instructionCompilerStatement.AddReference(temp[0]);
        instructionCompilerStatement.AddReference(temp[1]);
        instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, label));
        instructionCompilerStatementList.Add(instructionCompilerStatement);

        // Compared by DTLMember value, not by index, so any entry whose DTLMember equals the last
        // entry's also gets no opposite-relation branch. The last member needs none, because
        // falling through already reaches lab_1.
        if(dtlCompareMembers[i].DTLMember != dtlCompareMembers[dtlCompareMembers.Count - 1].DTLMember)
        {
          instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MacroCallBR);
          switch (condition)
          {
            case Condition.Lt:
            case Condition.Ge:
              {
                instructionCompilerStatement.Condition = Condition.Gt;
                break;
              }
            case Condition.Gt:
            case Condition.Le:
              {
                instructionCompilerStatement.Condition = Condition.Lt;
                break;
              }
          }

          temp = GetDTLCompareMemberOperandsInstructionCompilerReferences(dtlCompareMembers[i], srcReference1, srcReference2);

          instructionCompilerStatement.Types = new TypeClass[] { dtlCompareMembers[i].Type };
          instructionCompilerStatement.AddReference(temp[0]);
          instructionCompilerStatement.AddReference(temp[1]);
          instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, lab_1));
          instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
      }

      // Create a jump label (lab_1:) o return error state
      instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Nop);
      // lab_1 sits at the end of this sequence, directly before the caller's final SetACU, so an
      // opposite-relation branch and full fall-through end the same way.
      instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, lab_1));
      instructionCompilerStatementList.Add(instructionCompilerStatement);
    }

    /// <summary>
    /// Pairs one member's two operands with the UIds of the two source references, and copies the
    /// sources' ArrayIndexReferences onto them. Both sources must be InstructionCompilerReference
    /// instances; the callers in this class always pass freshly built ones.
    /// </summary>
    private static InstructionCompilerReference[] GetDTLCompareMemberOperandsInstructionCompilerReferences(DTLCompareMember dtlCompareMember,
        IReference srcReference1, IReference srcReference2)
    {
      InstructionCompilerReference[] sourceReferences = new InstructionCompilerReference[]
            {
              new InstructionCompilerReference(srcReference1.UId, dtlCompareMember.Operand1),
              new InstructionCompilerReference(srcReference2.UId, dtlCompareMember.Operand2)
            };

      sourceReferences[0].ArrayIndexReferences = (srcReference1 as InstructionCompilerReference).ArrayIndexReferences;
      sourceReferences[1].ArrayIndexReferences = (srcReference2 as InstructionCompilerReference).ArrayIndexReferences;

      return sourceReferences;
    }
  }
};
