using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Base class for IEC 61131-3 Timer instructions
    /// </summary>
    class IECTimer : BaseInstruction
    {
        internal IECTimer(BaseInstructionDependency dependency) : base(dependency) { }

        /// <summary>
        /// Timers need exactly one template value, "time_type", which types each timer statement.
        /// </summary>
        protected void CheckTemplateValues()
        {
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("time_type"))
                throw new InvalidOperationException("Incorrect template parameters");
        }

        protected void HandleENO(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // generate ENO if ENO or automatical ENO generation is active 
            if (GenerateEno || AutomaticalENOGeneration)
            {
                IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Conrt);
                instructionCompilerStatementList.Add(stmt);
            }
        }

        /// <summary>
        /// Creates a plain access to the timer internal status.
        /// </summary>
        /// <param name="timerParameter">Member of the timer to access, e.g. "PT".</param>
        /// <param name="timerInstance">Reference to the timer instance.</param>
        /// <returns>IIdent object to the data source.</returns>
        protected IIdent GetTimerAccess(string timerParameter, IReference timerInstance)
        {
            PathElement[] structurePath;

            // A timer instance in an instance data block is addressed as the block name plus the
            // member. The scope comes from the operand itself rather than being chosen here.
            if (timerInstance.Operand is IAufDBBlock)  // AufDB instance
            {
                structurePath= 
                    new[] { 
                        new PathElement{ Element = ((timerInstance.Operand as IAufDBBlock) as IIdent).Name },
                        new PathElement{ Element = timerParameter }
                    };
            }
            else
            {   // RLO_OTHER, FP_OTHER, TEMP or Multiinstance - storage by ISimaticStorageInternal
                var operandSimaticStorageInternal = (timerInstance.Operand as IWelratorStorageInternal);
                if (operandSimaticStorageInternal == null)
                {
                    throw new InvalidOperationException(
                        "operandSimaticStorageInternal is null");
                }
                PathElement[] localPath = operandSimaticStorageInternal.GetStructurePath();
                // The member is appended after the instance's structure path. For example, a
                // one-element path plus "PT" gives two elements.
                structurePath = new PathElement[localPath.Length + 1];
                localPath.CopyTo(structurePath, 0);
                structurePath[localPath.Length].Element = timerParameter;
            }
            return ((IIECPLObject)this.CompileUnit.Parent).IdentManager.IdentFactory.CreateStorageFromStructurePath(
                null, 
                structurePath, 
                timerInstance.Operand.Scope);
        }

        /// <summary>
        /// Shared code generation for tp, ton and tof. ActualValues layout: 0 IN, 1 PT, 2 Q, 3 ET.
        /// tonr, ptime and rtim override this method.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            CheckTemplateValues();

            PlusOperator timerOperator;
            // The operator is chosen from the concrete type. Any new subclass without its own
            // override hits the exception below.
            if (this is Tp)
                timerOperator = PlusOperator.TimePulse;
            else if (this is Ton)
                timerOperator = PlusOperator.TimeOnDelay;
            else if (this is Tof)
                timerOperator = PlusOperator.TimeOffDelay;
            else
                throw new InvalidOperationException("Unknown IEC timer instruction");

            TypeClass timeType = InstructionTemplates.OperandTypeDict["time_type"]; // either S5TIME or TIME

            // generate input condition
            if (!(this.ActualValues[0] == null))
            {
                IInstructionCompilerStatement stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                stmt.AddReference(this.ActualValues[0]);
                instructionCompilerStatementList.Add(stmt);
            }

            // generate timer start
            IInstructionCompilerStatement instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(timerOperator);
            instr.Types = new TypeClass[] { timeType };
            instr.AddReference(this.Instance);
            instr.AddReference(this.ActualValues[1]);
            instructionCompilerStatementList.Add(instr);

            // handle Q  and ET Output
            if (!(this.ActualValues[3] == null)) // ET output connected
            {
                // store current timer value in ET
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TimerValueStore);
                instr.Types = new TypeClass[] { timeType };
                instr.AddReference(this.ActualValues[3]);
                instr.AddReference(this.Instance);
                instructionCompilerStatementList.Add(instr);
            }

            // Q is stored after ET. The output bit is fetched into the logic result and then
            // assigned.
            if (!(this.ActualValues[2] == null)) // Q-output connected
            {
                // store current timer output bit
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TimerOutputStore);
                instr.Types = new TypeClass[] { timeType };
                instr.AddReference(this.Instance);
                instructionCompilerStatementList.Add(instr);

                // save current timer output bit into output
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
                instr.AddReference(this.ActualValues[2]);
                instructionCompilerStatementList.Add(instr);
            }

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }

    /// <summary>
    /// Compiler class representing the IEC61131-3 timer instruction tof.
    /// </summary>
    class Tof : IECTimer
    {
        internal Tof(BaseInstructionDependency dependency) : base(dependency) { }
    }

    /// <summary>
    /// Compiler class representing the IEC61131-3 timer instruction ton.
    /// </summary>
    class Ton : IECTimer
    {
        internal Ton(BaseInstructionDependency dependency) : base(dependency) { }
    }

    /// <summary>
    /// Compiler class representing the IEC61131-3 timer instruction tonr.
    /// </summary>
    class Tonr : IECTimer
    {
        internal Tonr(BaseInstructionDependency dependency) : base(dependency) { }

        /// <summary>
        /// ActualValues layout for tonr: 0 IN, 1 R, 2 PT, 3 Q, 4 ET. IN is always loaded, unlike
        /// the shared timer code.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            CheckTemplateValues();

            TypeClass timeType = InstructionTemplates.OperandTypeDict["time_type"]; // either S5TIME or TIME

            // generate input condition
            IInstructionCompilerStatement instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            instr.AddReference(this.ActualValues[0]);
            instructionCompilerStatementList.Add(instr);

            // generate timer resume statement
            instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TimeOnDelayResume);
            instr.Types = new TypeClass[] { timeType };
            instr.AddReference(this.Instance);
            instr.AddReference(this.ActualValues[2]);
            instructionCompilerStatementList.Add(instr);

            // R is connected?
            if (!(this.ActualValues[1] == null))
            {
                // Yes - generate reset condition
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
                instr.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(instr);

                // Yes - generate reset statement
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TimerReset);
                instr.Types = new TypeClass[] { timeType };
                instr.AddReference(this.Instance);
                instructionCompilerStatementList.Add(instr);
            }

            // handle Q  and ET Output
            if (!(this.ActualValues[4] == null)) // ET output connected
            {
                // store current timer value in ET
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TimerValueStore);
                instr.Types = new TypeClass[] { timeType };
                instr.AddReference(this.ActualValues[4]);
                instr.AddReference(this.Instance);
                instructionCompilerStatementList.Add(instr);
            }

            if (!(this.ActualValues[3] == null)) // Q-output connected
            {
                // store current timer output bit
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TimerOutputStore);
                instr.Types = new TypeClass[] { timeType };
                instr.AddReference(this.Instance);
                instructionCompilerStatementList.Add(instr);

                // save current timer output bit into output
                instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
                instr.AddReference(this.ActualValues[3]);
                instructionCompilerStatementList.Add(instr);
            }

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }

    /// <summary>
    /// Compiler class representing the IEC61131-3 timer instruction tp.
    /// </summary>
    class Tp : IECTimer
    {
        internal Tp(BaseInstructionDependency dependency) : base(dependency) { }
    }

    /// <summary>
    /// Compiler class representing the IEC61131-3 timer instruction ptime (preset time).
    /// </summary>
    class Preset_Timer : IECTimer
    {
        internal Preset_Timer(BaseInstructionDependency dependency) : base(dependency) { }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // ptime needs both the time type and the timer type. ActualValues layout: 0 is the new
            // preset, 1 is the timer.
            if (InstructionTemplates.TemplateValueCount != 2 ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("time_type") ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("timer_type"))
                throw new InvalidOperationException("Incorrect template parameters");
            TypeClass timeType = InstructionTemplates.OperandTypeDict["time_type"]; // either S5TIME or TIME
            TypeClass timerType = InstructionTemplates.OperandTypeDict["timer_type"]; // either Atimer or timer
            
            // The write goes to the timer's PT member rather than to the whole instance, and it
            // keeps the timer's array indices so array elements are addressed correctly.
            IIdent timerTypeAccess = GetTimerAccess("PT", this.ActualValues[1]);
            InstructionCompilerReference timerInstanceAndMemberRef = new InstructionCompilerReference(this.ActualValues[1].UId, timerTypeAccess);
            timerInstanceAndMemberRef.ArrayIndexReferences = ((InstructionCompilerReference)this.ActualValues[1]).ArrayIndexReferences;
            
            IInstructionCompilerStatement instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignBlock);
            // The block assign uses the basic type behind time_type, so the PT member is written
            // using that basic type.
            instr.Types = new TypeClass[] { PlusExpandUtilities.GetBasicType(timeType) };
            instr.AddReference(timerInstanceAndMemberRef);
            instr.AddReference(this.ActualValues[0]);
            instructionCompilerStatementList.Add(instr);

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }

    /// <summary>
    /// Compiler class representing the IEC61131-3 timer instruction rtim (reset time).
    /// </summary>
    class Reset_Timer : IECTimer
    {
        internal Reset_Timer(BaseInstructionDependency dependency) : base(dependency) { }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (InstructionTemplates.TemplateValueCount != 1 ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("timer_type"))
                throw new InvalidOperationException("Incorrect template parameters");
            TypeClass timerType = InstructionTemplates.OperandTypeDict["timer_type"]; // either Atimer or timer
            
            // reset value for dint (timer type: 4) and word (timer type: 7)
            int resetValue = (timerType == TypeClass.E_Atimer ? 4 : 7);

            IConstant resetValueIdent = CompilerTempIdentProvider.CreateTempConstant((ulong)resetValue, TypeClass.E_Dint);
            IConstant naeValueIdent = CompilerTempIdentProvider.CreateTempConstant((ulong)0, TypeClass.E_Bool);

            // generate arguments for L T#0ms
            IInstructionCompilerStatement instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignConst);
            // The operand types pair with the two constants: E_Bool for the zero flag and E_Dint
            // for the reset value. Both constants share the timer's UId.
            instr.Types =new TypeClass[] { TypeClass.E_Bool, TypeClass.E_Dint };
            instr.AddReference(this.ActualValues[0]);
            instr.AddReference(new InstructionCompilerReference(this.ActualValues[0].UId, naeValueIdent));
            instr.AddReference(new InstructionCompilerReference(this.ActualValues[0].UId, resetValueIdent));
            instructionCompilerStatementList.Add(instr);

            // generate ENO if ENO or automatical ENO generation is active 
            HandleENO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }
}
