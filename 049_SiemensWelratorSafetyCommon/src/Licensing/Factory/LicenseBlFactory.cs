using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Licensing;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Common.Licensing.Factory
{
    /// <summary>
    /// Factory for all Bl related licensing objects e.g. services.
    /// </summary>
    internal class LicenseBlFactory : AbstractFactory, ILicenseBlFactory
    {
        private const string Plc1200   = "S71200.CPU";
        private const string Plc1200G2 = "S71200G2.CPU";
        private const string Plc1500   = "S71500.CPU";
        private const string Plc300    = "S7300.CPU";
        private const string Plc400    = "S7400.CPU";
        /// <summary>
        /// This is the key for controllers with no family; it is licensed like the Advanced
        /// families.
        /// </summary>
        private const string PlcUndefined    = "Undefined";

        /******************** Properties *************************************************/
        #region Properties

        /// <summary>
        /// Current failsafe developer setting.
        /// </summary>
        private IFailsafeDevSetting FailsafeDevSetting
        {
            get
            {
                // Resolved on each access, so the developer setting is read every time
                // CreateAllLicenses runs.
                return Resolve<IFailsafeDevSetting>();
            }
        }

        #endregion Properties
        
        /******** constructor ******************************************************************/
        #region Construction

        /// <summary>
        /// Super class constructor.
        /// </summary>
        /// <param name="serviceContainer"> The service container used by the service factory to resolve global dependencies to other services. </param>
        public LicenseBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        #endregion Construction

        //***************** exposed functions ************************************************//
        #region exposed functions

        /// <summary>
        /// Register services.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);

            Register<ILicenseManager>(Dlcs.LicenseManager);
        }

        /// <summary>
        /// Creating all licenses
        /// </summary>
        /// <returns>Dictionary with all licenses which key is defined by the licenseId.</returns>
        public IDictionary<string, ILicense> CreateAllLicenses()
        {
            // When the StopRunning developer setting is on, every family gets a simulated license
            // that reports StopRunning, and the license manager is never called.
            if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.StopRunning))
            {
                return GenerateDevSettingsLicense(() => new StopRunningLicense());
            }

            return GenerateNormalLicenses();
        }

        /// <summary>
        /// Creates the ALM invoker.
        /// </summary>
        public IALMInvoker CreateALMInvoker()
        {
            return new ALMInvoker(Resolve<ILicenseManager>());
        }
        #endregion

        /******** private functions **********************************************************/
        #region Create functions

        private IDictionary<string, ILicense> GenerateDevSettingsLicense(Func<ILicense> licenseCreator)
        {
            // The creator is invoked once per entry, so no two families share a license instance
            // or its state.
            return new Dictionary<string, ILicense>
            {
                // PLC1200
                {Plc1200, licenseCreator.Invoke()},
                // PLC1200G2
                {Plc1200G2, licenseCreator.Invoke()},
                // PLC1500
                {Plc1500, licenseCreator.Invoke()},
                // PLC300
                {Plc300, licenseCreator.Invoke()},
                // PLC400
                {Plc400, licenseCreator.Invoke()},
                // Undefined
                {PlcUndefined, licenseCreator.Invoke()}
            };
        }

        /// <summary>
        /// The key set must match GenerateDevSettingsLicense so lookups behave the same with and
        /// without the developer setting.
        /// </summary>
        private IDictionary<string, ILicense> GenerateNormalLicenses()
        {
            return new Dictionary<string, ILicense>
            {
                // PLC1200
                {Plc1200, new Step7BasicLicense(CreateALMInvoker())},
                // PLC1200G2
                {Plc1200G2, new Step7BasicLicense(CreateALMInvoker())},
                // PLC1500
                {Plc1500, new AdvancedLicense(CreateALMInvoker())},
                // PLC300
                {Plc300, new AdvancedLicense(CreateALMInvoker())},
                // PLC400
                {Plc400, new AdvancedLicense(CreateALMInvoker())},
                // Undefined
                {PlcUndefined, new AdvancedLicense(CreateALMInvoker())}
            };
        }

        #endregion Create functions
    }
}
