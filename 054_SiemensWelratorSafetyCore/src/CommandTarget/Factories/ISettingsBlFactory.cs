/*
 * Contract for getting the safety version handler that suits an F-CPU, and for getting a safety
 * system version validator built from a plus library know-how object and that CPU.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.Factories
{
    using Siemens.Welrator.Safety.Core.CommandTarget.Settings;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.ValueValidator;

    internal interface ISettingsBlFactory
    {
        ISafetyVersionHandler GetHandler(IFCpu fCpu);

        ISafetySystemVersionValueValidator GetValidator(ILibraryKnowHowPlus ilLibraryKnowHowPlus, IFCpu fCpu);
    }
}
