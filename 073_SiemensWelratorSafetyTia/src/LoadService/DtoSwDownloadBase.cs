/*
 * Groups four download services into one object passed as a single argument. The constructor
 * stores each one as given, without null checks, and the get-only properties stop them being
 * replaced afterwards.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    //Class just used to create our DTO
    //Needed to circumvent SonarQube Constructor way to complex warning
    internal class DtoSwDownloadBase
    {
        public IFailsafeBasicBlockLogic FBlockLogic { get; }
        /// <summary>
        /// Holds the factory type, not a service; callers get a safety mode service from it per
        /// connection.
        /// </summary>
        public ISafetyModeServiceFactory SafetyModeService { get; }
        public IFailsafeLogService FLogService { get; }
        public IFCompileCommandsAdder FCompileCommandsAdder { get; }

        internal DtoSwDownloadBase(IFailsafeBasicBlockLogic fBlockLogic,
                                   ISafetyModeServiceFactory safetyModeService,
                                   IFailsafeLogService fLogService,
                                   IFCompileCommandsAdder fCompileCommandAdder)
        {
            FBlockLogic = fBlockLogic;
            SafetyModeService = safetyModeService;
            FLogService = fLogService;
            FCompileCommandsAdder = fCompileCommandAdder;
        }
    }
}
