/*
 * Emits the MC7plus statements for a time-difference instruction, choosing a path from the
 * date_type and time_type template operand types. Inputs of some types are first converted into
 * temporaries from CompilerTempIdentProvider, and those temporaries then take the inputs' place in
 * a PlusSub statement. Depending on the pair of types, the difference is written straight to the
 * output, converted into it from a temporary, or divided into it. Which statement sets ENO depends
 * on the path and on GenerateEno or AutomaticalENOGeneration. For an LTime input with an
 * LTimeOfDay result, it also depends on the ES language level read from the target PLC's feature
 * set, which can add comparisons of the inputs against zero.
 */
using Siemens.Welrator.Lang.CodeGenPlus.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Statements;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Helper;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class T_Diff : TimeInstruction
    {
        internal T_Diff(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Appends statements to instructionCompilerStatementList in execution order, so each
        /// conversion is added before the statement that reads its temporary; callers see the
        /// result only through the list.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Requires exactly two template values and both the date_type and time_type operand
            // types; any other template shape throws before a single statement is added, leaving
            // the list unchanged.
            if (InstructionTemplates.TemplateValueCount != 2 || !InstructionTemplates.OperandTypeDict.TryGetValue("date_type", out TypeClass dateTypeClass) || !InstructionTemplates.OperandTypeDict.TryGetValue("time_type", out TypeClass timeTypeClass))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }
            IInstructionCompilerStatement instructionCompilerStatement;
            // ActualValues must hold at least three entries, with the inputs at indexes 0 and 1
            // and the output at index 2; reference and inRef2 are reassigned below to converted
            // temporaries, while outRef keeps pointing at the real output.
            IReference reference = ActualValues[0];
            IReference inRef2 = ActualValues[1];
            IReference outRef = ActualValues[2];
            // The cast throws InvalidCastException if CompileUnit.Parent is not an
            // ITargetInfoProvider; the level is read on every path but only the final branch
            // consults it.
            long esLanguageLevelMajor = ((ITargetInfoProvider)CompileUnit.Parent).PLC.GetFeatureSet<IInternalFeatureSet>().GetESLanguageLevel().Major;
            // With UDateAndTime inputs and a time_type other than UTimeOfDay, ULTimeOfDay or UInt,
            // no inner branch matches and the method returns without adding statements.
            if (dateTypeClass == TypeClass.UDateAndTime)
            {
                if (timeTypeClass == TypeClass.UTimeOfDay)
                {
                    // Temporaries are requested per source UId and target type, so each operand
                    // gets its own LDateAndTime slot to convert into.
                    IReference nativeRef = CompilerTempIdentProvider.GetNativeRef(reference.UId, TypeClass.LDateAndTime);
                    // The conversion keeps ignoreEnEno false but has its Eno cleared; on this path
                    // only the final conversion into the output keeps its Eno untouched.
                    GenerateMacroConvert(instructionCompilerStatementList, TypeClass.LDateAndTime, TypeClass.UClass, nativeRef, reference, false).Eno = false;
                    reference = nativeRef;
                    IReference nativeRef2 = CompilerTempIdentProvider.GetNativeRef(inRef2.UId, TypeClass.LDateAndTime);
                    GenerateMacroConvert(instructionCompilerStatementList, TypeClass.LDateAndTime, TypeClass.UClass, nativeRef2, inRef2, false).Eno = false;
                    inRef2 = nativeRef2;
                    // The subtraction writes to an LDateAndTime temporary rather than to outRef,
                    // because the output has the time_type and is filled by converting that
                    // temporary afterwards.
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusSub);
                    instructionCompilerStatement.Cond = GenerateEn;
                    instructionCompilerStatement.Types = new TypeClass[1]
                    {
                TypeClass.LDateAndTime
                    };
                    IReference nativeRef3 = CompilerTempIdentProvider.GetNativeRef(outRef.UId, TypeClass.LDateAndTime);
                    instructionCompilerStatement.AddReference(nativeRef3);
                    instructionCompilerStatement.AddReference(reference);
                    instructionCompilerStatement.AddReference(inRef2);
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                    GenerateMacroConvert(instructionCompilerStatementList, timeTypeClass, TypeClass.LDateAndTime, outRef, nativeRef3, false);
                }
                else if (timeTypeClass == TypeClass.ULTimeOfDay)
                {
                    // Here both inputs go to LTime through GenerateConvertTime instead of to
                    // LDateAndTime, and the statements it returns are not adjusted.
                    IReference nativeRef4 = CompilerTempIdentProvider.GetNativeRef(reference.UId, TypeClass.LTime);
                    instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTime, dateTypeClass, nativeRef4, reference);
                    reference = nativeRef4;
                    IReference nativeRef5 = CompilerTempIdentProvider.GetNativeRef(inRef2.UId, TypeClass.LTime);
                    instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTime, dateTypeClass, nativeRef5, inRef2);
                    inRef2 = nativeRef5;
                    // The LInt subtraction writes straight into outRef with nothing after it, so
                    // it is the statement that carries ENO.
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusSub);
                    instructionCompilerStatement.Cond = GenerateEn;
                    instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
                    instructionCompilerStatement.Types = new TypeClass[1]
                    {
                TypeClass.LInt
                    };
                    instructionCompilerStatement.AddReference(outRef);
                    instructionCompilerStatement.AddReference(reference);
                    instructionCompilerStatement.AddReference(inRef2);
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                }
                else if (timeTypeClass == TypeClass.UInt)
                {
                    // These conversions ignore EN/ENO internally and are gated by GenerateEn
                    // explicitly instead.
                    IReference nativeRef6 = CompilerTempIdentProvider.GetNativeRef(reference.UId, TypeClass.LDateAndTime);
                    instructionCompilerStatement = GenerateMacroConvert(instructionCompilerStatementList, TypeClass.LDateAndTime, TypeClass.UClass, nativeRef6, reference, ignoreEnEno: true);
                    instructionCompilerStatement.Cond = GenerateEn;
                    reference = nativeRef6;
                    IReference nativeRef7 = CompilerTempIdentProvider.GetNativeRef(inRef2.UId, TypeClass.LDateAndTime);
                    instructionCompilerStatement = GenerateMacroConvert(instructionCompilerStatementList, TypeClass.LDateAndTime, TypeClass.UClass, nativeRef7, inRef2, ignoreEnEno: true);
                    instructionCompilerStatement.Cond = GenerateEn;
                    inRef2 = nativeRef7;
                    IReference nativeRef8 = CompilerTempIdentProvider.GetNativeRef(outRef.UId, TypeClass.LDateAndTime);
                    // The raw difference goes to a temporary with Eno off, because the division
                    // after it produces both the output and the ENO.
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusSub);
                    instructionCompilerStatement.Cond = GenerateEn;
                    instructionCompilerStatement.Eno = false;
                    instructionCompilerStatement.Types = new TypeClass[1]
                    {
                TypeClass.LDateAndTime
                    };
                    instructionCompilerStatement.AddReference(nativeRef8);
                    instructionCompilerStatement.AddReference(reference);
                    instructionCompilerStatement.AddReference(inRef2);
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                    // The division is the last statement on this path and the only one with ENO
                    // enabled; its divisor reuses outRef's UId with a ULInt constant.
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusDiv);
                    instructionCompilerStatement.Cond = GenerateEn;
                    instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
                    instructionCompilerStatement.Types = new TypeClass[1]
                    {
                TypeClass.LDateAndTime
                    };
                    instructionCompilerStatement.AddReference(outRef);
                    instructionCompilerStatement.AddReference(nativeRef8);
                    // 86400000000000 is the number of nanoseconds in a day (24 * 60 * 60 * 1000000000), so a
                    // difference of 172800000000000 gives 2.
                    instructionCompilerStatement.AddReference(new InstructionCompilerReference(outRef.UId, CreateTempConstantForNumber(86400000000000L, TypeClass.ULInt)));
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                }
            }
            else if (dateTypeClass == TypeClass.UTime || dateTypeClass == TypeClass.ULTime)
            {
                IReference nativeRef9 = CompilerTempIdentProvider.GetNativeRef(reference.UId, TypeClass.LTime);
                GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTime, dateTypeClass, nativeRef9, reference);
                reference = nativeRef9;
                // Adjusts whichever statement was appended last, which assumes GenerateConvertTime
                // added at least one; the first conversion only gets Eno set and keeps its own
                // Cond.
                instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Eno = true;
                IReference nativeRef10 = CompilerTempIdentProvider.GetNativeRef(inRef2.UId, TypeClass.LTime);
                GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTime, dateTypeClass, nativeRef10, inRef2);
                inRef2 = nativeRef10;
                // Unlike the first conversion, the second one also gets Cond set to true, as does
                // the subtraction after it.
                instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Cond = true;
                instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Eno = true;
                IReference nativeRef11 = CompilerTempIdentProvider.GetNativeRef(outRef.UId, TypeClass.LInt);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusSub);
                instructionCompilerStatement.Cond = true;
                // ENO is enabled on the subtraction except when UTime is paired with UInt; in that
                // case its Eno is left as CreateInstructionCompilerStatement set it.
                if (dateTypeClass != TypeClass.UTime || timeTypeClass != TypeClass.UInt)
                {
                    instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
                }
                instructionCompilerStatement.Types = new TypeClass[1]
                {
                TypeClass.LInt
                };
                // For a UInt time_type the LInt difference goes to nativeRef11 and is converted
                // into outRef below; for any other type it is written to outRef directly.
                instructionCompilerStatement.AddReference((timeTypeClass == TypeClass.UInt) ? nativeRef11 : outRef);
                instructionCompilerStatement.AddReference(reference);
                instructionCompilerStatement.AddReference(inRef2);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                if (timeTypeClass == TypeClass.UInt)
                {
                    // Converts the LInt temporary into the UInt output, passing ULTimeOfDay as the
                    // source type class, and forces the appended statement's Cond to true.
                    GenerateConvertTime(instructionCompilerStatementList, TypeClass.UInt, TypeClass.ULTimeOfDay, outRef, nativeRef11);
                    instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Cond = true;
                }
            }
            else
            {
                // isLTimeToLTimeOfDay marks an LTime input with an LTimeOfDay result, the only case that gets the
                // explicit sign checks.
                bool isLTimeToLTimeOfDay = dateTypeClass == TypeClass.LTime && timeTypeClass == TypeClass.ULTimeOfDay;
                // Here the subtraction's type is derived from time_type through
                // CompilerUtility.MathTypeFromType rather than fixed as in the branches above.
                TypeClass typeClass = CompilerUtility.MathTypeFromType(timeTypeClass);
                bool runUnconditionally = false;
                // LWord and Dword inputs are first converted into time_type temporaries; only the
                // first conversion is gated by GenerateEn, and both get Eno set.
                if (dateTypeClass == TypeClass.LWord || dateTypeClass == TypeClass.Dword)
                {
                    IReference nativeRef12 = CompilerTempIdentProvider.GetNativeRef(reference.UId, timeTypeClass);
                    instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, timeTypeClass, dateTypeClass, nativeRef12, reference);
                    instructionCompilerStatement.Cond = GenerateEn;
                    instructionCompilerStatement.Eno = true;
                    reference = nativeRef12;
                    IReference nativeRef13 = CompilerTempIdentProvider.GetNativeRef(inRef2.UId, timeTypeClass);
                    instructionCompilerStatement = GenerateConvertTime(instructionCompilerStatementList, timeTypeClass, dateTypeClass, nativeRef13, inRef2);
                    instructionCompilerStatement.Cond = true;
                    instructionCompilerStatement.Eno = true;
                    inRef2 = nativeRef13;
                    // runUnconditionally forces the subtraction to run unconditionally after the conversions,
                    // because they have already consumed EN.
                    runUnconditionally = true;
                }
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusSub);
                instructionCompilerStatement.Cond = (GenerateEn || runUnconditionally);
                // In the isLTimeToLTimeOfDay case on level 13 or higher, ENO comes from the comparisons below and
                // not from the subtraction.
                if (!isLTimeToLTimeOfDay || esLanguageLevelMajor < 13L)
                {
                    instructionCompilerStatement.Eno = (GenerateEno || AutomaticalENOGeneration);
                }
                instructionCompilerStatement.Types = new TypeClass[1]
                {
                typeClass
                };
                instructionCompilerStatement.AddReference(outRef);
                instructionCompilerStatement.AddReference(reference);
                instructionCompilerStatement.AddReference(inRef2);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                // The comparisons are added only when ENO is wanted at all, on top of the type and
                // level conditions that kept ENO off the subtraction.
                if (isLTimeToLTimeOfDay && esLanguageLevelMajor >= 13L && (GenerateEno || AutomaticalENOGeneration))
                {
                    // For an LTime input these wrap the original inputs, since only LWord and
                    // Dword inputs are converted in this branch.
                    IReference arg = new InstructionCompilerReference(reference, false);
                    IReference arg2 = new InstructionCompilerReference(inRef2, false);
                    // The first comparison uses PlusCmp_d_3 when EN is generated and PlusCmp_d_2
                    // otherwise, while the second always uses PlusCmp_d_3; both test LT against an
                    // LInt zero.
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(GenerateEn ? PlusOperator.PlusCmp_d_3 : PlusOperator.PlusCmp_d_2);
                    instructionCompilerStatement.Condition = Condition.LT;
                    instructionCompilerStatement.Types = new TypeClass[1]
                    {
                TypeClass.LInt
                    };
                    instructionCompilerStatement.AddReference(arg);
                    // Each zero constant is a temporary tied to the UId of the operand it is
                    // compared with.
                    instructionCompilerStatement.AddReference(new InstructionCompilerReference(reference.UId, CreateTempConstantForNumber(0L, TypeClass.LInt)));
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PlusCmp_d_3);
                    instructionCompilerStatement.Condition = Condition.LT;
                    instructionCompilerStatement.Types = new TypeClass[1]
                    {
                TypeClass.LInt
                    };
                    instructionCompilerStatement.AddReference(arg2);
                    instructionCompilerStatement.AddReference(new InstructionCompilerReference(inRef2.UId, CreateTempConstantForNumber(0L, TypeClass.LInt)));
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                }
            }
        }
    }
}
