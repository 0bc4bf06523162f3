using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Container class for services for block editor
	/// </summary>
	public static class BlockEditorFrameDlcIds
	{
		/// <summary>
		/// Service id for the editor registry.
		/// </summary>
		public readonly static DlcId<IEditorRegistry> EditorRegistry = new DlcId<IEditorRegistry>("Siemens.Welrator.PlcLanguages.BlockEditorFrame.EditorRegistry");

		/// <summary>
		/// Service id for the compare editor registry.
		/// </summary>
		public readonly static DlcId<ICompareEditorRegistry> CompareEditorRegistry = new DlcId<ICompareEditorRegistry>("Siemens.Welrator.PlcLanguages.BlockEditorFrame.CompareEditorRegistry");

		/// <summary>
		/// Service id for the editor starter meta data provider.
		/// </summary>
		public readonly static DlcId<IEditorStarterMetaProvider> EditorStarterMetaProvider = new DlcId<IEditorStarterMetaProvider>("Siemens.Welrator.PlcLanguages.BlockEditorFrame.EditorStarterMetaProvider");

		/// <summary>
		/// Service id for the editor starter
		/// </summary>
		public readonly static DlcId<IEditorStarter> EditorStarter = new DlcId<IEditorStarter>("Siemens.Welrator.PlcLanguages.BlockEditorFrame.EditorStarterFacade");
		
		/// <summary>
		/// Service id for component creator
		/// </summary>
		public readonly static DlcId<IComponentCreator> ComponentCreator = new DlcId<IComponentCreator>("Siemens.Welrator.PlcLanguages.BlockEditorFrame.ComponentCreator");
		
		/// <summary>
		/// Service id for component description provier
		/// </summary>
		public readonly static DlcId<IComponentDescriptionProvider> ComponentDescriptionProvider = new DlcId<IComponentDescriptionProvider>("Siemens.Welrator.PlcLanguages.BlockEditorFrame.ComponentDescriptionProvider");
		
		/// <summary>
		/// Service id for NewSymbolService
		/// </summary>
		public readonly static DlcId<NewSymbolService> NewSymbolService = new DlcId<NewSymbolService>(typeof(NewSymbolService).FullName);
	}
}
