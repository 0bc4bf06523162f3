/*
 * Creates the call structure for a single block whose interface holds both plain and coded
 * members. For each plain member of the InVar, InOut and Output sections it adds a plain virtual
 * parameter. If a coded partner is found in the same section or among the static members, it then
 * adds a coded parameter that carries the plain member as its partner. Static members not used
 * here are left to the base class pass that runs after AddToCall.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    using Entities;

    internal class OneBlockStructureCreator : CallInstructionStructureCreatorBase
    {
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;

        public OneBlockStructureCreator(IInstructionBlock instructionBlock, ILibraryKnowHowPlus libraryKnowHowPlus, IPlainCodedVariableConventions plainCodedVariableConventions)
            : base(instructionBlock, libraryKnowHowPlus)
        {
            this.m_PlainCodedVariableConventions = plainCodedVariableConventions;
        }

        protected override void AddToCall(CallInstructionStructure callInstructionStructure)
        {
            // Without a Static section the static list is empty, and coded partners are searched
            // only in the section itself.
            var staticDataMembers = !this.Block.CompileInterface.HasSection(Section.Static) ?
                Enumerable.Empty<ICompileInterfaceMember>() :
                this.Block.CompileInterface.GetSection(Section.Static).Children.ToArray();

            this.CreateSection(this.Block.CompileInterface.GetSection(Section.InVar).Children, staticDataMembers, callInstructionStructure, InterfaceSection.InVar);
            this.CreateSection(this.Block.CompileInterface.GetSection(Section.InOut).Children, staticDataMembers, callInstructionStructure, InterfaceSection.InOut);
            // Output members are handled as OutVar.
            this.CreateSection(this.Block.CompileInterface.GetSection(Section.Output).Children, staticDataMembers, callInstructionStructure, InterfaceSection.OutVar);
        }

        private void CreateSection(IEnumerable<ICompileInterfaceMember> dataMembers, IEnumerable<ICompileInterfaceMember> staticDataMembers, CallInstructionStructure callInstructionStructure, InterfaceSection sectionType)
        {
            // Both lists are materialized once, because they are enumerated again for every
            // partner search.
            dataMembers = dataMembers as ICompileInterfaceMember[] ?? dataMembers.ToArray();
            staticDataMembers = staticDataMembers as ICompileInterfaceMember[] ?? staticDataMembers.ToArray();

            foreach (var plainInputMember in dataMembers.Where(this.IsPlain))
            {
                // No expected section is passed, so these members are not checked against
                // sectionType.
                this.CreateVirtualParameter(callInstructionStructure, null, null, plainInputMember);

                if (this.TryGetCodedDataMember(plainInputMember, dataMembers, staticDataMembers, out var codedInputMember))
                {
                    this.CreateVirtualParameter(callInstructionStructure, null, plainInputMember, codedInputMember);
                }
                else
                {
                    // With no coded partner the coded counter is still advanced, which keeps plain
                    // and coded indices in step when the members' original section equals
                    // sectionType. For example, plain A without a partner takes plain 1 and skips
                    // coded 1, and the next plain B takes plain 2 and coded 2.
                    this.ProduceNextSectionCount(sectionType, true);
                }
            }
        }

        private bool TryGetCodedDataMember(ICompileInterfaceMember dataMember, IEnumerable<ICompileInterfaceMember> dataMembers, IEnumerable<ICompileInterfaceMember> staticDataMembers, out ICompileInterfaceMember codedDataMember)
        {
            // The section's own members are searched before the static ones, so a partner in the
            // same section wins.
            if (this.m_PlainCodedVariableConventions.TryGetCodedDataMember(dataMembers, dataMember, out codedDataMember))
            {
                return true;
            }

            if (this.m_PlainCodedVariableConventions.TryGetCodedDataMember(staticDataMembers, dataMember, out codedDataMember))
            {
                return true;
            }

            return false;
        }

        private bool IsPlain(ICompileInterfaceMember t)
        {
            var name = t.Name;
            // A member counts as plain when its name does not match the coded-variable naming
            // pattern.
            return !ParameternameConventions.CodedInterfaceVariable.IsMatch(name);
        }
    }
}
