/*
 * Builds the statement sequences for the up, down and up/down counter instructions. Each
 * subclass's GenerateMC7p appends statements to the caller's list in a fixed order, taking
 * operands from ActualValues by position and the counter itself from Instance. Every counter
 * operation except the value store is preceded by a Load of its condition operand. An optional
 * input or output produces statements only when its ActualValues slot is non-null. The shared base
 * class checks the template parameters, builds an ident for the instance's QD or QU member when a
 * Q output is wired, and adds a Conrt statement when ENO is wanted.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Base class for the ct* counter instructions.
    /// </summary>
    abstract class IECCounter : BaseInstruction
    {
        internal IECCounter(BaseInstructionDependency dependency) : base(dependency) { }

        /// <summary>
        /// Throws unless there is exactly one template value and the operand type dictionary holds
        /// "value_type". Subclasses call this first because they then index
        /// OperandTypeDict["value_type"], which would throw KeyNotFoundException on a missing key.
        /// </summary>
        protected void CheckTemplateValues()
        {
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
                throw new InvalidOperationException("Incorrect template parameters");
        }

        /// <summary> Creates txAccessPath object for counter access.</summary>
        /// <param name="counterStatusParameter">Data source for the counter access, e.g. "QD" or "QU" for the counter bits.</param>
        protected IIdent GetCounterStatusAccess(string counterStatusParameter)
        {
            // Path from the storage root down to the requested status member. The chosen scope is
            // passed with it to the ident factory.
            PathElement[] structurePath;
            OperandScope scope;

            // For an AufDB instance the path has two elements, the block's name and the member.
            // For example, a block named C1 with "QD" gives the path C1, QD, and the data is
            // treated as global.
            if (this.Instance.Operand is IAufDBBlock)  // AufDB instance
            {
                structurePath = 
                    new[] { 
                        new PathElement{ Element = ((this.Instance.Operand as IAufDBBlock) as IIdent).Name },
                        new PathElement{ Element = counterStatusParameter }
                    };
                scope = OperandScope.Global;
            }
            else
            {   // RLO_OTHER, FP_OTHER, TEMP or Multiinstance - storage by ISimaticStorageInternal
                // Any other operand kind must expose its own structure path. An operand that is
                // neither an AufDB block nor IWelratorStorageInternal ends in an
                // InvalidOperationException.
                var operandSimaticStorageInternal = (this.Instance.Operand as IWelratorStorageInternal);
                if (operandSimaticStorageInternal == null)
                {
                    throw new InvalidOperationException(
                    "operandSimaticStorageInternal is null");
                }
                // The operand's path is copied and the member name is appended as one extra
                // element. For example, a local path Stat, Cnt with "QU" becomes Stat, Cnt, QU. An
                // empty local path gives a one-element path holding only the member.
                PathElement[] localPath = operandSimaticStorageInternal.GetStructurePath();
                structurePath = new PathElement[localPath.Length + 1];
                localPath.CopyTo(structurePath, 0);
                structurePath[localPath.Length].Element = counterStatusParameter;
                
                // data global if instance is global
                if (this.Instance.Operand is IGlobalAccess)
                    scope = OperandScope.Global;
                else  // data local
                    scope = OperandScope.Local;
            }
            // The compile unit's parent must be an IIECPLObject; the cast throws
            // InvalidCastException otherwise. The factory receives null as its first argument
            // together with the path and the scope chosen above.
            return ((IIECPLObject)this.CompileUnit.Parent).IdentManager.IdentFactory.CreateStorageFromStructurePath(
                null,
                structurePath,
                scope);
        }

        /// <summary>
        /// Appends at most one Conrt statement, and only if ENO generation is requested explicitly
        /// or automatically. The GenerateMC7p methods call this after every output store, so Conrt
        /// sits right before the EN jump-over handling.
        /// </summary>
        protected void HandleENO(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (GenerateEno || AutomaticalENOGeneration)
            {
                IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Conrt);
                instructionCompilerStatementList.Add(stmt);
            }
        }
    }

    /// <summary>
    /// Compiler class representing the ctd (IEC downcounter) instruction.
    /// </summary>
    class Ctd : IECCounter
    {
        internal Ctd(BaseInstructionDependency dependency) : base(dependency) { }

        /// <summary>
        /// Operand slots used here: 0 is the count condition, 1 is LD, 2 is PV, 3 is Q and 4 is CV.
        /// Statement order is count-down, optional preset, CV store, then Q, so Q and CV reflect
        /// this cycle's count and load.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            CheckTemplateValues();

            TypeClass valueType = InstructionTemplates.OperandTypeDict["value_type"];

            // generate counter load condition
            IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            // The loaded slot 0 value is the condition that the following CounterDown statement
            // consumes.
            stmt.AddReference(this.ActualValues[0]);
            instructionCompilerStatementList.Add(stmt);

            // generate counter basic instruction
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterDown);
            // Every counter statement carries the template's value type as its only type entry, so
            // all statements of one call use the same type.
            stmt.Types = new TypeClass[] { valueType };
            stmt.AddReference(this.Instance);
            instructionCompilerStatementList.Add(stmt);

            // LD and PV connected?
            if (!(this.ActualValues[1] == null)
                && !(this.ActualValues[2] == null))
            {
                // The preset is emitted only when both LD and PV are wired. If just one of them is
                // connected, no load/preset pair is generated at all.
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(stmt);

                // CounterPreset references the instance first and the PV operand second. The LD
                // value loaded just above acts as its condition.
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterPreset);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.Instance);
                stmt.AddReference(this.ActualValues[2]);
                instructionCompilerStatementList.Add(stmt);            
            }

            // CV output connected?
            if (!(this.ActualValues[4] == null))
            {
                // store current counter value in CV
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterValueStore);
                // CounterValueStore lists the destination CV first and the instance second, the
                // reverse of the order used by the preset.
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.ActualValues[4]);
                stmt.AddReference(this.Instance);
                instructionCompilerStatementList.Add(stmt);
            }

            // Q output connected?
            if (!(this.ActualValues[3] == null))
            {
                // Load the QD access from the instance
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                // Q is not read from the instance directly: an ident for the instance's QD member
                // is built, and that member is loaded.
                IIdent counterStatusDataSource = this.GetCounterStatusAccess("QD");
                // Instance must be an InstructionCompilerReference. The as-cast yields null
                // otherwise, and reading its ArrayIndexReferences then throws
                // NullReferenceException.
                InstructionCompilerReference instanceIcr = (this.Instance as InstructionCompilerReference);
                // The new reference keeps the UId of the Q operand but points at the QD member.
                // Copying the instance's array index references makes an array-element instance
                // address the QD of that same element.
                InstructionCompilerReference icr = new InstructionCompilerReference(this.ActualValues[3].UId, counterStatusDataSource);
                icr.ArrayIndexReferences = instanceIcr.ArrayIndexReferences;
                stmt.AddReference(icr);
                instructionCompilerStatementList.Add(stmt);

                // save load value in Q
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
                // Assign writes the QD value just loaded into the Q operand.
                stmt.AddReference(this.ActualValues[3]);
                instructionCompilerStatementList.Add(stmt);
            }

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            // Runs last, after ENO handling, so it sees the complete statement list for this
            // instruction.
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }

    /// <summary>
    /// Compiler class representing the ctu (IEC upcounter) instruction.
    /// </summary>
    class Ctu : IECCounter
    {
        internal Ctu(BaseInstructionDependency dependency) : base(dependency) { }

        /// <summary>
        /// Operand slots used here: 0 is the count condition, 1 is R, 2 is passed to CounterUp, 3
        /// is Q and 4 is CV. No separate preset statement is generated.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            CheckTemplateValues();

            TypeClass valueType = InstructionTemplates.OperandTypeDict["value_type"];

            // generate counter load condition
            IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            stmt.AddReference(this.ActualValues[0]);
            instructionCompilerStatementList.Add(stmt);

            // generate counter basic instruction
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterUp);
            stmt.Types = new TypeClass[] { valueType };
            stmt.AddReference(this.Instance);
            // Unlike the down counter, the count statement takes a second reference, slot 2, after
            // the instance.
            stmt.AddReference(this.ActualValues[2]);
            instructionCompilerStatementList.Add(stmt);

            // R connected?
            if (!(this.ActualValues[1] == null))
            {
                // The reset is emitted only when R is wired. It follows the count statement, so a
                // reset in the same cycle overrides that cycle's count before CV and Q are stored.
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(stmt);

                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterReset);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.Instance);
                instructionCompilerStatementList.Add(stmt);
            }

            // CV output connected?
            if (!(this.ActualValues[4] == null))
            {
                // store current counter value in CV
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterValueStore);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.ActualValues[4]);
                stmt.AddReference(this.Instance);
                instructionCompilerStatementList.Add(stmt);
            }

            // Q output connected?
            if (!(this.ActualValues[3] == null))
            {
                // Load the QU access from the instance
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                // The up counter's Q comes from the instance's QU member rather than QD. The
                // reference is built the same way as in Ctd.
                IIdent counterStatusDataSource = this.GetCounterStatusAccess("QU");
                InstructionCompilerReference instanceIcr = (this.Instance as InstructionCompilerReference);
                InstructionCompilerReference icr = new InstructionCompilerReference(this.ActualValues[3].UId, counterStatusDataSource);
                icr.ArrayIndexReferences = instanceIcr.ArrayIndexReferences;
                stmt.AddReference(icr);
                instructionCompilerStatementList.Add(stmt);

                // save load value in Q
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
                stmt.AddReference(this.ActualValues[3]);
                instructionCompilerStatementList.Add(stmt);
            }

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }


    /// <summary>
    /// Compiler class representing the ctud (IEC updown counter) instruction.
    /// </summary>
    class Ctud : IECCounter
    {
        internal Ctud(BaseInstructionDependency dependency) : base(dependency) { }

        /// <summary>
        /// Operand slots used here: 0 is the up-count condition, 1 is CD, 2 is R, 3 is LD, 4 is PV,
        /// 5 is QU, 6 is QD and 7 is CV. Statement order is up, down, preset, reset, then the CV,
        /// QD and QU stores.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            CheckTemplateValues();

            TypeClass valueType = InstructionTemplates.OperandTypeDict["value_type"];

            // generate counter load condition
            IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            stmt.AddReference(this.ActualValues[0]);
            instructionCompilerStatementList.Add(stmt);

            // generate counter basic instruction
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterUp);
            stmt.Types = new TypeClass[] { valueType };
            stmt.AddReference(this.Instance);
            // Slot 4 is also the PV operand of the preset below, so CounterUp gets the same value
            // that Ctu gets from its slot 2.
            stmt.AddReference(this.ActualValues[4]);
            instructionCompilerStatementList.Add(stmt);

            // CD connected?
            if (!(this.ActualValues[1] == null))
            {
                // Down-counting is optional here: with CD unwired, only the up count and any
                // preset or reset are generated.
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(stmt);

                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterDown);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.Instance);
                instructionCompilerStatementList.Add(stmt);
            }

            // LD and PV connected?
            if (!(this.ActualValues[3] == null)
                && !(this.ActualValues[4] == null))
            {
                // The preset again requires both LD (slot 3) and PV (slot 4). It runs after both
                // count statements, so a load in the same cycle replaces their result.
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(this.ActualValues[3]);
                instructionCompilerStatementList.Add(stmt);

                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterPreset);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.Instance);
                // PV is wrapped in a new InstructionCompilerReference built with a false argument,
                // while CounterUp above receives slot 4 unwrapped.
                stmt.AddReference(new InstructionCompilerReference(this.ActualValues[4], false));
                instructionCompilerStatementList.Add(stmt);
            }

            // R connected?
            if (!(this.ActualValues[2] == null))
            {
                // The reset is emitted last among the counter operations, so it takes precedence
                // over the count and preset statements of the same cycle.
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(this.ActualValues[2]);
                instructionCompilerStatementList.Add(stmt);

                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterReset);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.Instance);
                instructionCompilerStatementList.Add(stmt);
            }

            // CV output connected?
            if (!(this.ActualValues[7] == null))
            {
                // store current counter value in CV
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CounterValueStore);
                stmt.Types = new TypeClass[] { valueType };
                stmt.AddReference(this.ActualValues[7]);
                stmt.AddReference(this.Instance);
                instructionCompilerStatementList.Add(stmt);
            }

            // QD output connected?
            if (!(this.ActualValues[6] == null))
            {
                // Load the QD access from the instance
                IIdent counterStatusDataSource = this.GetCounterStatusAccess("QD");
                // Here the QD reference is built before the Load statement is created. The
                // resulting statements match those of Ctd.
                InstructionCompilerReference instanceIcr = (this.Instance as InstructionCompilerReference);
                InstructionCompilerReference icr = new InstructionCompilerReference(this.ActualValues[6].UId, counterStatusDataSource);
                icr.ArrayIndexReferences = instanceIcr.ArrayIndexReferences;
                
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(icr);
                instructionCompilerStatementList.Add(stmt);

                // save load value in QD
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
                stmt.AddReference(this.ActualValues[6]);
                instructionCompilerStatementList.Add(stmt);
            }

            // QU output connected?
            if (!(this.ActualValues[5] == null))
            {
                // Load the QU access from the instance
                IIdent counterStatusDataSource = this.GetCounterStatusAccess("QU");
                // The QU output is handled only after QD, so when both are wired their load/assign
                // pairs appear in the order QD, then QU.
                InstructionCompilerReference instanceIcr = (this.Instance as InstructionCompilerReference);
                InstructionCompilerReference icr = new InstructionCompilerReference(this.ActualValues[5].UId, counterStatusDataSource);
                icr.ArrayIndexReferences = instanceIcr.ArrayIndexReferences;

                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(icr);
                instructionCompilerStatementList.Add(stmt);

                // save load value in QU
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
                stmt.AddReference(this.ActualValues[5]);
                instructionCompilerStatementList.Add(stmt);
            }

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }
}
