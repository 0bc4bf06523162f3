using System;

using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using SearchableComponentFactory = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching.SearchableComponentFactory;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching
{
	/// <summary>
	/// Used to produce searchable objects.
	/// </summary>
	class SearchableFactory : ISearchableFactory
	{
		readonly IActiveEditorService	m_ActiveEditorService;

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="activeEditorService">Service interface to help
		/// find ITaskCardService from with the different hierarchical palettes
		/// can be found.</param>
		public SearchableFactory(IActiveEditorService activeEditorService)
		{
			if (activeEditorService == null)
				throw new ArgumentNullException("activeEditorService");

			m_ActiveEditorService	= activeEditorService;
		}

		#endregion

		#region ISearchableFactory Members

		/// <summary>
		/// Creates a searchable producing object.
		/// </summary>
		/// <param name="viewId">Id of the palette to generate searchable</param>
		/// <returns>A ISearchable object.</returns>
		public ISearchable CreateSearchable(string viewId)
		{
			// Determine current instructions hierarchical palette:
			IEditorPageFrame				editor		=	m_ActiveEditorService.ActiveEditorPage;
			
			// With no task card service there is nothing to search, so an empty component is
			// returned rather than null, keeping the interface's never-null promise.
			ITaskCardService				TCService	=	editor.GetService<ITaskCardService>();

			if (TCService == null)
			{
				return SearchableComponentFactory.CreateEmptyComponent();
			}

			// Find its root hierarchy frame:
			IViewFrame[]					palettes	=	TCService.FindPalettes(viewId);

			// A missing palette is treated as a caller error, unlike a missing service, which
			// yields an empty result.
			if (palettes == null || palettes.Length < 1)
			{
				throw new ArgumentException("Palette not found", viewId);
			}

			//	Assume all have the same parent:
			IHierarchyFrame					hierarchy	=	(IHierarchyFrame) palettes[0].ParentFrame;

			return SearchableComponentFactory.CreateHierarchyFrameComponent(hierarchy);
		}

		#endregion
	}
}
