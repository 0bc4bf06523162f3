/*
 * Builds the objects used to change safety settings: a version handler chosen by CPU type, and a
 * validator for the safety system version. The handlers receive the failsafe library service,
 * which is registered here and resolved on each call. Every call returns a new object.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.Factories
{
    using Siemens.Welrator.Safety.Core.CommandTarget.Settings;
    using Siemens.Welrator.Safety.Core.ValueValidator;
    using Siemens.Welrator.Safety.Interface;
    using static Siemens.Welrator.Safety.Interface.Dlcs;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.ValueValidator;

    internal class SettingsBlFactory : AbstractFactory, ISettingsBlFactory
    {
        public SettingsBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IFailsafeLibraryService>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLibraryService);
        }

        public ISafetyVersionHandler GetHandler(IFCpu fCpu)
        {
            // Any CPU that is not flagged IsPlus gets the classic handler, with no error path. A
            // null fCpu throws NullReferenceException here.
            if (fCpu.TypeInformation.IsPlus)
            {
                return new PlusSettingsHandler(Resolve<IFailsafeLibraryService>());
            }

            return new ClassicSettingsHandler(Resolve<IFailsafeLibraryService>());
        }

        public ISafetySystemVersionValueValidator GetValidator(ILibraryKnowHowPlus ilLibraryKnowHowPlus, IFCpu fCpu)
        {
            // The validator needs no service from the container.
            return new SafetySystemVersionValueValidator(ilLibraryKnowHowPlus, fCpu);
        }
    }
}
