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

        sealed class FolderAccess : IMetaAccess
        {
            readonly string m_Folder;

            internal FolderAccess(string folder)
            {
                m_Folder = folder;
            }

            public PlatformStream Open(string fileName) => new PlatformStream(File.OpenRead(Path.Combine(m_Folder, fileName)));

            public void Dispose()
            {
            }
        }
    }
}
