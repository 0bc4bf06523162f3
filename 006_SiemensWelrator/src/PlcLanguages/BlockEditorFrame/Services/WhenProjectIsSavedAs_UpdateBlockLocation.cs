using System;

using Siemens.Automation.ProjectManager;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>
    /// After the project is saved as another project, the editor's block location is replaced by a new one from the
    /// factory, so it no longer names the block of the project that was saved away.
    /// </summary>
    internal sealed class WhenProjectIsSavedAs_UpdateBlockLocation
    {
        private readonly ILanguageServiceContainer m_ServiceContainer;
        private readonly Func<IBlockLocation> m_CreateBlockLocation;
        private ITiaProject m_Project;

        public WhenProjectIsSavedAs_UpdateBlockLocation(ILanguageServiceContainer serviceContainer, Func<IBlockLocation> createBlockLocation)
        {
            m_ServiceContainer = serviceContainer ?? throw new ArgumentNullException(nameof(serviceContainer));
            m_CreateBlockLocation = createBlockLocation ?? throw new ArgumentNullException(nameof(createBlockLocation));
        }

        public void Attach(ITiaProject project)
        {
            Detach();
            m_Project = project;
            m_Project.SavedAs += OnProjectSavedAs;
        }

        public void Detach()
        {
            if (m_Project != null)
            {
                m_Project.SavedAs -= OnProjectSavedAs;
                m_Project = null;
            }
        }

        private void OnProjectSavedAs(object sender, TiaProjectEventArgs e)
        {
            m_ServiceContainer.RemoveService(typeof(IBlockLocation));
            m_ServiceContainer.AddService(typeof(IBlockLocation), m_CreateBlockLocation());
        }
    }
}
