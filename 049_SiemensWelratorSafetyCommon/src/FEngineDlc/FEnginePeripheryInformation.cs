/*
 * Answers three queries about a periphery's instance block: its name, its number, and whether its
 * number is set by hand. Each query goes through TryVerifyAndGetFModule, which succeeds only when
 * the factory can build an F-module from the core object and that module has a module-info core
 * attached. When it fails, GetIdbName returns an empty string, GetIdbNumber returns -1 and
 * IsManualIdbNumberMode returns false. A null periphery throws ArgumentNullException from all
 * three queries.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal class FEnginePeripheryInformation : IFEnginePeripheryInformation
    {
        /// <summary>
        /// Returned by GetIdbNumber when the periphery has no usable F-module or no user-relevant
        /// instance.
        /// </summary>
        private const int IdbNumberNotPresent = -1;

        public FEnginePeripheryInformation(IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public string GetIdbName(ICoreObject periphery)
        {
            if (TryVerifyAndGetFModule(periphery, out IDriverConceptModule fConceptModule))
            {
                // Both checks must pass, so a module with module info but no user-relevant
                // instance still yields an empty name.
                if (fConceptModule.HasUserRelevantInstance)
                {
                    return fConceptModule.UserRelevantInstance.Block.BlockName;
                }
            }

            return string.Empty;
        }

        public bool IsManualIdbNumberMode(ICoreObject periphery)
        {
            // Because && short-circuits, manual mode is reported only for a found module whose
            // AutomaticNumber is false.
            return TryVerifyAndGetFModule(periphery, out IDriverConceptModule module) && !module.Module.AutomaticNumber;
        }

        public int GetIdbNumber(ICoreObject periphery)
        {
            if (TryVerifyAndGetFModule(periphery, out IDriverConceptModule fConceptModule))
            {
                if (fConceptModule.HasUserRelevantInstance)
                {
                    return fConceptModule.UserRelevantInstance.Block.BlockNumber;
                }
            }

            return IdbNumberNotPresent;
        }

        private bool TryVerifyAndGetFModule(ICoreObject periphery, out IDriverConceptModule fConceptModule)
        {
            if (periphery == null)
            {
                throw new ArgumentNullException("periphery");
            }

            // HasModuleInfo runs only after TryCreate succeeds, so it is never handed a module
            // that failed to be created.
            if (FailsafeObjectFactory.TryCreate(periphery, out IFModule module) && HasModuleInfo(module))
            {
                fConceptModule = module.GetDriverConceptModule<IDriverConceptModule>();
                return true;
            }

            fConceptModule = null;
            return false;
        }

        private bool HasModuleInfo(IFModule module)
        {
            return module.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfo) != null;
        }
    }
}
