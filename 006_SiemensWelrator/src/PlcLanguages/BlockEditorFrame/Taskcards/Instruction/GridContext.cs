/*
 * Carries the library structure view and the version service together, so the grid factory's
 * GetRootItems can unpack both from one context object.
 */
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridContext
    {
		private readonly ILibStructureView m_View;
		public ILibStructureView View { get { return m_View; } }

		private readonly VersionService m_VersionService;
		public VersionService VersionService { get { return m_VersionService; } }
		
		public GridContext(ILibStructureView view, VersionService versionService)
		{
			m_View = view;
			m_VersionService = versionService;
		}
    }
}
