using System;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited
{
    /// <summary>
    /// This importer is used for the <see cref="IForceTableStorage">force table</see> on v14 type.
    /// It will open the already exsiting <see cref="IForceTableStorage"/> or create a new one
    /// that will be filled with the given reader.
    /// </summary>
    class ForceTableV14DelimitedTextImporter : VatTableV14DelimitedTextImporter
    {
        private IVatImportConfiguration m_configuration;

        /// <param name="tableName">the name is stored as part of the result <see cref="IVarTableStorage"/> </param> 
        /// <param name="persistency">The access to the persistency layer of VatService</param>
        /// <param name="configuration">The configuration for the import. Based on this config the appending of the data will be decided</param>
        /// <exception cref="ArgumentNullException">if parameter is null</exception>
        public ForceTableV14DelimitedTextImporter(string tableName, IVatImporterPersistencyAccess persistency, IVatImportConfiguration configuration)
            : base(tableName, persistency)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            m_configuration = configuration;
        }

        /// <summary>
        /// The import mode is read from the configuration at table creation, so appending reuses
        /// the existing force table and Override deletes it first.
        /// </summary>
        protected override IVarTableImportFacade CreateTable(DelimiterReader reader)
        {
            ForceTableImportMode importMode = m_configuration.GetForceTableImportMode();
            switch(importMode)
            {
                case ForceTableImportMode.AppendTo:
                    return Persistency.OpenTheForceTableFacadeForAppending();
                case ForceTableImportMode.Override:
                    // Deletion happens before the new table is created, so a failure in
                    // base.CreateTable leaves no force table at all.
                    Persistency.DeleteTheForceTable();
                    return base.CreateTable(reader);
                // None is treated as a user cancellation and aborts the import with an exception.
                case ForceTableImportMode.None:
                    throw new VatServiceImpExpException("The user has cancelled the import!");
                default:
                    throw new VatServiceImpExpException("The following import mode is not known/supported : "+ importMode.ToString());
            }

            
        }
    }
}
