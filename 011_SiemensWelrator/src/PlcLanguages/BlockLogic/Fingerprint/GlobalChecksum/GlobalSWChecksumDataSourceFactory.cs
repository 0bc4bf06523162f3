/*
 * Creates a GlobalSWChecksumDataSource for the raw core object in the configuration data, after
 * checking that a computation context is given and that the raw object is an ICoreObject. Unlike
 * the base factory, it performs no project-conversion check.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum
{
    [DrivenLifeCycleFactory("Siemens.Simatic.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum.GlobalSWChecksumDataSource", false, false)]
    class GlobalSWChecksumDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        /// <summary>
        /// A null context throws ArgumentNullException, and a raw object that is not an ICoreObject
        /// throws ArgumentException.
        /// </summary>
        IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            if (computationContext == null)
                throw new ArgumentNullException("computationContext");

            var coreObject = configurationData.RawObject as ICoreObject;
            if (coreObject == null)
                throw new ArgumentException("Unexpected RawObject (not an ICoreObject)", "configurationData");

            return new GlobalSWChecksumDataSource(coreObject, computationContext);
        }
    }
}
