/*
 * Builds one ValLoopDCorr macro for each distinct elementary variable member that is used locally
 * in the basic blocks between the backward jump and its label. Each macro gets that member on
 * every interface parameter. Its B-signature instance parameters get a to-be-ignored value of 0
 * and its D-offset parameters get 0. Its DCorr parameter is wired to the block's temp D, and then
 * the macro is appended to the loop-end section. If no such members exist, the section is left
 * unchanged.
 */
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.InstructionsAndTypes;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// Adds D corecionas for each variable written in the loop
    /// </summary>
    internal class VariableDCorrection : LoopEndCorrectionBase
    {
        #region public
        /// <summary>
        /// Takes only the shared factories; which values to correct is decided per call from the
        /// jump and label set by the base class.
        /// </summary>
        public VariableDCorrection(LoopEndFactories factories):base(factories)
        {           
        }
        #endregion
        #region protected
        protected override void Correct()
        {
            // The query is lazy and is enumerated here once; each yielded member leads to exactly
            // one appended macro.
            foreach (IInterfaceValue value in GetValuesToCorrect())
            {
                InsertDCorrectionFor(value);                                    
            }                                                                                  
        }
        #endregion
        #region private

        /// <summary>
        /// returns all variables that have been written in the loop
        /// </summary>        
        private IEnumerable<IInterfaceValue> GetValuesToCorrect()
        {
            // Composite variables are flattened into their elementary members. Distinct with the
            // IgnoreSteering comparer keeps one entry for references that differ only in steering.
            // Example: if a struct variable with members a and b is used in two basic blocks of
            // the loop, this yields a and b once each, and two macros are added.
            return GetBasicBlocksBetweenJumpAndLabel()
                      .SelectMany(t => t.UserVariableState.LocallyUsedVariables)
                      .SelectMany(t => t.AllContainedElementaryMembers)
                      .Distinct(ValueEqualityComparer<IInterfaceValue>.GetEqualityComparer(ValueEqualityCompareType.IgnoreSteering));
        }
       
        /// <summary>
        /// Inserts a correction for variable
        /// </summary>
        private void InsertDCorrectionFor(IInterfaceValue value)
        {
            // The macro variant depends both on the block's D operand type and on the member's own
            // operand type.
            IMacroInstruction dcorrection = GetDCorrMacro(value);

            // Every parameter is set before the Add below, so the section never holds a partly
            // wired macro.
            WireInterfaceParameters(dcorrection, value);
            NullBis(dcorrection);
            NullDOffset(dcorrection);
         
            // This connects the macro's DCorr parameter to the block's temp D of
            // ProtectionConstants.BlockDSignatureType, using the helper from the base class.
            WireDcorrToTempD(dcorrection);
            LoopEndSection.Add(dcorrection);
        }

        /// <summary>
        /// Wires all interface parameters to the value
        /// </summary>
        /// <param name="dcorrection"></param>
        /// <param name="value"></param>
        private void WireInterfaceParameters(IMacroInstruction dcorrection, IInterfaceValue value)
        {
            foreach (IInterfaceParameter parameter in dcorrection.InterfaceParameters)
            {
                // All interface parameters receive the same member, whatever their number.
                parameter.Value = value;
            }            
        }

        /// <summary>
        /// Set all Bis to 0 -> to be ignored
        /// </summary>
        private void NullBis(IMacroInstruction dcorrection)
        {
            // Only B-signature parameters of the Instance definition are reset; other B-signature
            // parameters keep their values.
            foreach (var parameter in dcorrection.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.Instance))
            {
                // Each of them gets a to-be-ignored B-signature value of 0 rather than a plain 0.
                parameter.Value = CodedProtectionValueFactory.CreateToBeIgnoredBSignatureValue(0);
            }
        }

        private void NullDOffset(IMacroInstruction dcorrection)
        {
            foreach (var parameter in dcorrection.AllParameters.OfType<IDSignatureParameter>(DSignatureParameterDefinitions.DOffset))
            {
                // Every D-offset parameter gets a D signature of 0.
                parameter.Value = CodedProtectionValueFactory.CreateDSignature(0);
            }
        }

       

        /// <summary>
        /// Creates a DCorr macro, that consists out of instances from FLibrary
        /// </summary>
        /// <param name="value">the Value to Handle in the Dcorr</param>
        /// <returns>A macro for the D creation</returns>
        private IMacroInstruction GetDCorrMacro(IInterfaceValue value)
        {
            // The second type argument comes from the value's interface member, so for example a
            // bool member and an int member use different ValLoopDCorr variants.
            IFCompilerIntrinsicInstruction instruction = InstructionFactory.GetMacroById(LoopEndSection.CodedTree.MacroTargetInformation, MacroLookupIds.ValLoopDCorr, Block.DSignatureType.OperandType, value.CompileIntefaceMember.TypeData.OperandType);

            // The macro is only created here, with LoopEndSection as parent; InsertDCorrectionFor
            // adds it to the section after wiring.
            return InstructionFactory.CreateMacroInstruction(LoopEndSection, instruction, FGateType.BitLogic);
        }
    #endregion


    }
}
