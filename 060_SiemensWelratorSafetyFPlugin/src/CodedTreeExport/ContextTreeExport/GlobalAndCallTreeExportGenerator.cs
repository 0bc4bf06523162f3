using System;
using System.IO;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.ContextTreeExport
{
    /// <summary>
    /// Writes the global access and call tree as a data contract XML file in the temp folder.
    /// </summary>
    internal class GlobalAndCallTreeExportGenerator
    {
        /// <summary>
        /// The release management service is handed to the data contract factory used for mapping.
        /// </summary>
        readonly IFailsafeReleaseManagementService m_FailsafeReleaseManagementService = null;
        IGlobalAndCallTree m_GlobalAndCallTree = null;

        public GlobalAndCallTreeExportGenerator(IFailsafeReleaseManagementService failsafeReleaseManagementService)
        {
            if (failsafeReleaseManagementService == null)
            {
                throw new ArgumentNullException("failsafeReleaseManagementService");
            }

            m_FailsafeReleaseManagementService = failsafeReleaseManagementService;
        }

        private string Outputpath
        {
            get
            {
                // Fixed file name, so every export replaces the earlier one.
                return Path.Combine(System.IO.Path.GetTempPath(), "GlobalEvtaLinndCallTree.xml");
            }
        }

        public void Generate(IGlobalAndCallTree globalAndCallTree)
        {
            if (globalAndCallTree == null)
            {
                throw new ArgumentNullException("globalAndCallTree");
            }

            m_GlobalAndCallTree = globalAndCallTree;
            GenerateContents();
        }

        private void GenerateContents()
        {
            GlobalAndCallTreeStorageBase gAACTDataContract = Map(m_GlobalAndCallTree);
            // Serialized as the base storage type; the mapped object must be that type or a known
            // derived type.
            DataContractSerializer serializer = new DataContractSerializer(typeof(GlobalAndCallTreeStorageBase));

            // FileMode.Create overwrites any earlier file.
            using (FileStream writer = new FileStream(this.Outputpath, FileMode.Create))
            {
                serializer.WriteObject(writer, gAACTDataContract);
            }
        }

        private GlobalAndCallTreeStorageBase Map(IGlobalAndCallTree globalAndCallTree)
        {
            DataContractFactory factory = new DataContractFactory(m_FailsafeReleaseManagementService);
            GlobalAndCallTreeSerializationMapper mapper = new GlobalAndCallTreeSerializationMapper(factory);
            return mapper.Map(globalAndCallTree);
        }
    }
}
