/*
 * Decorates an editor view frame factory. The wrapped factory creates the frames first. Then every
 * DLC object matching the IBlockEditorOpenedHandler interface id is loaded and run with the frame
 * group and the payload's core object, and the wrapped factory's collection is returned unchanged.
 * OfType drops loaded objects that do not implement the handler interface.
 */
using System;
using System.Linq;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
	public sealed class EditorViewFrameFactoryCommandDecorator : IEditorViewFrameFactory
	{
		private readonly IEditorViewFrameFactory m_EditorViewFrameFactory;

		public EditorViewFrameFactoryCommandDecorator( IEditorViewFrameFactory editorViewFrameFactory )
		{
			if ( editorViewFrameFactory == null )
				throw new ArgumentNullException( "editorViewFrameFactory" );

			m_EditorViewFrameFactory = editorViewFrameFactory;
		}

		#region IEditorViewFrameFactory Members

		EditorViewFrameCollection IEditorViewFrameFactory.CreateEditorViewFrames( IEditorPayload editorPayload, EditorMode editorMode, IEditorFrameGroup editorFrameGroup )
		{
			EditorViewFrameCollection collection = m_EditorViewFrameFactory.CreateEditorViewFrames( editorPayload, editorMode, editorFrameGroup );

            DlcLoadFilter filter = new DlcLoadFilter
            {
                InterfaceIds = new[] { typeof(IBlockEditorOpenedHandler).FullName }
            };

            // The frame group must also be an IFrameGroup; otherwise this cast throws after the
            // frames have already been created.
            var dlcManager = ((IFrameGroup)editorFrameGroup).WorkingContext.DlcManager;
            var viewsSpecificCommands = dlcManager.Load(filter).OfType<IBlockEditorOpenedHandler>();

            // An exception from one handler stops the remaining handlers, and the collection is
            // then not returned.
            foreach ( var command in viewsSpecificCommands )
				command.Execute( editorFrameGroup, editorPayload.CoreObject );

			return collection;
		}
		#endregion
	}
}
