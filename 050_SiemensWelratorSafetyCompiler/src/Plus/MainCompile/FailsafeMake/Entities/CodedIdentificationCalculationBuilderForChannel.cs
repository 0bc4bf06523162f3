/*
 * Channel-type builder. It hands the channel identification type, the factory, the profisafe data
 * structure and the info provider to the channel base class, and implements only Create. Create
 * forwards the resolved channel driver member, module driver member and direction, which the base
 * class supplies, to the factory's channel-specific creation method.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CodedIdentificationCalculationBuilderForChannel : CodedIdentificationCalculationBuilderForChannelBase
    {
        public CodedIdentificationCalculationBuilderForChannel(ICodedIdentificationItemFactory identificationFactory, 
            IProfisafeDataStructure profisafeDataStructure,
            CodedIdentificationInfoProvider codedIdentificationInfoProvider)
            : base(CodedIdentificationType.Channel, identificationFactory, profisafeDataStructure, codedIdentificationInfoProvider)
        {
        }

        /// <summary>
        /// The build argument is not forwarded, so only the three resolved values reach the
        /// factory.
        /// </summary>
        protected override ICodedIdentificationCalculationInput Create(CodedIdentificationBuild build, ICompileInterfaceMember relevantChannelDriverMember, ICompileInterfaceMember relevantModuleDriverMember, Direction direction)
        {
            return IdentificationFactory.CreateNewCodedIdentificationCalculationInputForChannel(relevantChannelDriverMember, relevantModuleDriverMember, direction);
        }
    }
}
