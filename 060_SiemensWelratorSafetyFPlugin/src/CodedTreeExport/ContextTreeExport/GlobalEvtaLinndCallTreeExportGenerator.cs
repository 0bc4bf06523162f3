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
    internal class GlobalEvtaLinndCallTreeExportGenerator
    {
        /// <summary>
        /// The release management service is handed to the data contract factory used for mapping.
        /// </summary>
        readonly IFailsafeReleaseManagementService m_FailsafeReleaseManagementService = null;
        IGlobalEvtaLinndCallTree m_GlobalEvtaLinndCallTree = null;

        public GlobalEvtaLinndCallTreeExportGenerator(IFailsafeReleaseManagementService failsafeReleaseManagementService)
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

        public void Generate(IGlobalEvtaLinndCallTree globalEvtaLinndCallTree)
        {
            if (globalEvtaLinndCallTree == null)
            {
                throw new ArgumentNullException("globalEvtaLinndCallTree");
            }

            m_GlobalEvtaLinndCallTree = globalEvtaLinndCallTree;
            GenerateContents();
        }

        private void GenerateContents()
        {
            GlobalEvtaLinndCallTreeStorageBase gAACTDataContract = Map(m_GlobalEvtaLinndCallTree);
            // Serialized as the base storage type; the mapped object must be that type or a known
            // derived type.
            DataContractSerializer serializer = new DataContractSerializer(typeof(GlobalEvtaLinndCallTreeStorageBase));

            // FileMode.Create overwrites any earlier file.
            using (FileStream writer = new FileStream(this.Outputpath, FileMode.Create))
            {
                serializer.WriteObject(writer, gAACTDataContract);
            }
        }

        private GlobalEvtaLinndCallTreeStorageBase Map(IGlobalEvtaLinndCallTree globalEvtaLinndCallTree)
        {
            DataContractFactory factory = new DataContractFactory(m_FailsafeReleaseManagementService);
            GlobalEvtaLinndCallTreeSerializationMapper mapper = new GlobalEvtaLinndCallTreeSerializationMapper(factory);
            return mapper.Map(globalEvtaLinndCallTree);
        }
    }
}
