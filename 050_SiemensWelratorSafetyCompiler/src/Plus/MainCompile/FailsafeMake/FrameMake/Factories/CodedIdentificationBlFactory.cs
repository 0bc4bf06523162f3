/*
 * Creates empty coded identification objects and the calculation input items they are filled with.
 * CreateEmptyCodedIdentification pairs a new signature set with calculation inputs. Those inputs
 * are built from a provider based on the know-how factory registered in RegisterServices, plus
 * three input builders. Each builder receives this factory, which also serves the item-creation
 * methods further down.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class CodedIdentificationBlFactory : FailsafeMakeFactoryBase, ICodedIdentificationBlFactory, ICodedIdentificationItemFactory
    {
        public CodedIdentificationBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // CreateCalculationInputs resolves this know-how factory, so it must be registered
            // before any empty coded identification is requested.
            this.Register<Interface.KnowHow.IFailsafeKnowHowFactory>(Interface.Dlcs.FailsafeKnowHowFactory);
        }

        public ICodedIdentification CreateEmptyCodedIdentification()
        {
            // Each call builds a new signature set and a new set of inputs, so separate
            // identifications share no builders or providers.
            return new CodedIdentification(new CodedIdentificationSignatures(), this.CreateCalculationInputs());
        }

        private ICodedIdentificationCalculationInputs CreateCalculationInputs()
        {
            // One provider instance is shared by the calculation inputs and both channel builders,
            // so they all read the same library know-how.
            var codedIdentificationInfoProvider = new CodedIdentificationInfoProvider(this.Resolve<Interface.KnowHow.IFailsafeKnowHowFactory>().LibraryKnowHowPlus);
            return new CodedIdentificationCalculationInputs(this.CreateInputBuilders(codedIdentificationInfoProvider), codedIdentificationInfoProvider);
        }

        private IEnumerable<ICodedIdentificationCalculationInputBuilder> CreateInputBuilders(CodedIdentificationInfoProvider codedIdentificationInfoProvider)
        {
            // A single data structure instance is passed to both the channel builder and the
            // channel-value builder.
            IProfisafeDataStructure profisafeDataStructure = new ProfisafeDataStructure();
            // The list holds three builders in a fixed order: general, per channel, then per
            // channel value.
            return new List<ICodedIdentificationCalculationInputBuilder>
                       {
                           new CodedIdentificationCalculationBuilder(this),
                           new CodedIdentificationCalculationBuilderForChannel(this, profisafeDataStructure, codedIdentificationInfoProvider),
                           new CodedIdentificationCalculationBuilderForChannelValue(this, profisafeDataStructure, codedIdentificationInfoProvider),
                       };
        }

        public ICodedIdentificationCalculationInput CreateNewCodedIdentificationCalculationInput()
        {
            return new CodedIdentificationCalculationInput();
        }

        public ICodedIdentificationCalculationInputForChannel CreateNewCodedIdentificationCalculationInputForChannel(
            Interface.CompileInterface.ICompileInterfaceMember channelDriverDataMember,
            Interface.CompileInterface.ICompileInterfaceMember moduleDriverDataMember,
            Direction direction)
        {
            return new CodedIdentificationCalculationInputForChannel(channelDriverDataMember, moduleDriverDataMember, direction);
        }

        /// <summary>
        /// Returns the channel interface, so callers receive the channel-value object through that
        /// interface, with the extra value member and qualifier flag stored inside it.
        /// </summary>
        public ICodedIdentificationCalculationInputForChannel CreateNewCodedIdentificationCalculationInputForChannelValue(
            Interface.CompileInterface.ICompileInterfaceMember channelDriverDataMember,
            Interface.CompileInterface.ICompileInterfaceMember moduleDriverDataMember,
            Direction direction,
            Interface.CompileInterface.ICompileInterfaceMember channelDriverValueDataMember,
            bool isQualifier)
        {
            return new CodedIdentificationCalculationInputForChannelValue(channelDriverDataMember, moduleDriverDataMember, direction, channelDriverValueDataMember, isQualifier);
        }
    }
}
