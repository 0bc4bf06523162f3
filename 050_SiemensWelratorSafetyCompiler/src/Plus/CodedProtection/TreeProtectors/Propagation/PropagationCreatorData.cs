/*
 * Mutable state shared by one propagation pass. Block and InitSection are set at the start of
 * ProtectInitialBlock. CurrentCall holds the generic instruction being visited, or null outside
 * one.
 */
using System.Runtime.CompilerServices;
using Siemens.Welrator.Safety.Compiler.Interfaces.FOM;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class PropagationCreatorData : IPropagationCreatorData
    {
        public IInstructionSection InitSection { get; set; }
        public Siemens.Welrator.Safety.Interface.FOM.IFBlock Block { get; set; }

        public IGenericInstruction CurrentCall { get; set; }
    }
}
