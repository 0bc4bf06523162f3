// Stands in for the host framework's Siemens.Automation.Basics.MetaService.MetaServiceFacade: the
// installation's meta data, the folder "Meta" beside the program (folders written with \\ or /).
using System;
using System.IO;
using Siemens.Automation.Basics.IO;

namespace Siemens.Automation.Basics.MetaService
{
    public sealed class MetaServiceFacade
    {
        readonly string m_Root;

        MetaServiceFacade(string root)
        {
            m_Root = root;
        }

        public static MetaServiceFacade InstallationMetaService { get; } = new MetaServiceFacade(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meta"));

        public IMetaAccess GetServiceMeta(string path) => new FolderAccess(Path.Combine(m_Root, path.Replace('\\', Path.DirectorySeparatorChar)));

        /// <summary>As GetServiceMeta: the start keeps no meta data of its users beside the installation's.</summary>
        public IMetaAccess GetServiceMetaFromInstallAndAllUsers(string path) => GetServiceMeta(path);

        sealed class FolderAccess : IMetaAccess
        {
            readonly string m_Folder;

            internal FolderAccess(string folder)
            {
                m_Folder = folder;
            }

            public PlatformStream Open(string fileName) => new PlatformStream(File.OpenRead(Path.Combine(m_Folder, fileName)));

            public string[] GetFiles() => Directory.Exists(m_Folder) ? Array.ConvertAll(Directory.GetFiles(m_Folder), Path.GetFileName) : new string[0];

            public void Dispose()
            {
            }
        }
    }
}
