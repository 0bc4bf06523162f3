/*
 * Remembers a code block by the ID of its core object and, on Activate, brings up an editor for
 * it. Activation looks the ID up again in the core context. It then returns an editor already
 * registered for that object or, failing that, opens one through the editor starter. If the lookup
 * finds no object, no editor is returned.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    internal class BlockLocation : IBlockLocation
    {
        /// <summary>
        /// Only the ID is kept, not the block, so Activate always works on the instance the core
        /// context currently resolves for it.
        /// </summary>
        private readonly ObjectId      m_ObjectId;
        private readonly IWorkingContext m_WorkingContext;

        public BlockLocation ( ICodeBlock codeBlock, IWorkingContext workingContext )
        {
            if (codeBlock == null) 
                throw new ArgumentNullException("codeBlock");
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            m_ObjectId = codeBlock.CoreObject.Id;
            m_WorkingContext = workingContext;
        }

        public IEditor Activate ()
        {
            ICoreObject coreObject = GetCoreObject();
            if (coreObject == null)
                return null;
            return GetOrOpenEditorForCoreObject ( coreObject );
        }

        private ICoreObject GetCoreObject()
        {
            var coreContext = m_WorkingContext.DlcManager.LoadByDlcId<ICoreContext> ( DlcIds.Platform.ObjectFrame.CoreContext );
            return coreContext.LookupInstance ( m_ObjectId );
        }

        private IEditor GetOrOpenEditorForCoreObject ( ICoreObject coreObject )
        {      
            // The registry is asked first, so an editor that is already open is reused instead of
            // a second one being started.
            var editor = GetEditorForCoreObject ( coreObject ) ?? OpenEditorForCoreObject ( coreObject );
            return editor;
        }

        private IEditor GetEditorForCoreObject ( ICoreObject coreObject )
        {
            IEditorRegistry editorRegistry = m_WorkingContext.DlcManager.LoadByDlcId<IEditorRegistry> ( BlockEditorFrameDlcIds.EditorRegistry );
            var editor = editorRegistry.GetRegisteredEditor ( coreObject );
            return editor;
        }

        private IEditor OpenEditorForCoreObject ( ICoreObject coreObject )
        {
            IEditorStarter editorStarter = m_WorkingContext.DlcManager.LoadByDlcId<IEditorStarter>( BlockEditorFrameDlcIds.EditorStarter );
            OpenEditorContext context    = new OpenEditorContext( coreObject, this.m_WorkingContext );
            OpenEditorResult result      = editorStarter.OpenEditor ( context );

            return result.Editor;
        }
    }
}
