/*
 * Maps fingerprint ids to data-source constructors for the runtime-related fingerprints. A static
 * table binds three ids (Runtime, RuntimeEx and STEP7Binary), each to a lambda that builds its
 * data source from the block's core object and the computation context. CreateDataSource validates
 * its inputs, looks up the id and invokes the matching lambda. The factory cannot be constructed
 * on a big-endian machine.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    /// <summary>
    /// FingerprintDataSourceFactory that creates <see cref="RuntimeFingerprintDataSource"/>.
    /// </summary>
    internal class RuntimeFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        /// <summary>
        /// The table is shared by all instances; an id added here is served by CreateDataSource
        /// without further changes.
        /// </summary>
        private static IDictionary<FingerprintId, Func<ICoreObject, IFingerprintComputationContext, IFingerprintDataSource>> s_DataSourceFactories = 
            new Dictionary<FingerprintId, Func<ICoreObject, IFingerprintComputationContext, IFingerprintDataSource>>()
            {
                {FingerprintId.Runtime, (coreObject, computationContext) => new RuntimeFingerprintDataSource(coreObject, computationContext)},
                {new FingerprintId("RuntimeEx"), (coreObject, computationContext) => new RuntimeExFingerprintDataSource(coreObject, computationContext)},
                {new FingerprintId("STEP7Binary"), (coreObject, computationContext) => new STEP7BinaryFingerprintDataSource(coreObject, computationContext)}
            };

        internal RuntimeFingerprintDataSourceFactory()
        {
            // Because this is checked at construction, no factory exists on a big-endian machine,
            // so no data source is ever built there.
            if (!BitConverter.IsLittleEndian)
            {
                throw new InvalidOperationException ("The data-sources are not prepared for BigEndian machine configurations!");
            }
        }

        #region Interface IFingerprintDataSourceFactory
        /// <inheritdoc/>
        IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            if (computationContext == null)
                throw new ArgumentNullException("computationContext");
            ICoreObject coreObject = configurationData.RawObject as ICoreObject;
            if (coreObject == null)
                throw new ArgumentException("Unexpected RawObject (not an ICoreObject)", "configurationData");

            // For example, a context whose id equals new FingerprintId("STEP7Binary") passes and
            // yields a STEP7BinaryFingerprintDataSource, while an unlisted id fails here with an
            // ArgumentException naming it.
            if (!s_DataSourceFactories.ContainsKey(computationContext.FingerprintId))
                throw new ArgumentException("No factory method for FingerprintID " + FingerprintId.GetConfigurationName(computationContext.FingerprintId) + " available!", "computationContext");

            return s_DataSourceFactories[computationContext.FingerprintId].Invoke(coreObject, computationContext);
        }
        #endregion
    }
}
