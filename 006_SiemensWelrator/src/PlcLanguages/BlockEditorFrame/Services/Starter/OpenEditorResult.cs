/*
 * Wraps the outcome of opening one editor: Success requires a non-null editor and sets the Success
 * hint, while Failure stores the given hint with no editor.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public class OpenEditorResult
    {
        private readonly IEditor m_Editor;
        private readonly OpenEditorResultHint m_Hint;

        private OpenEditorResult( IEditor editor, OpenEditorResultHint hint )
        {
            this.m_Editor = editor;
            this.m_Hint = hint;
        }

        public bool HasEditor => this.m_Editor != null;

        public IEditor Editor => this.m_Editor;

        public OpenEditorResultHint Hint => this.m_Hint;

        public static OpenEditorResult Success( IEditor editor )
        {
            if ( editor == null )
                throw new ArgumentNullException( nameof( editor ) );

            return new OpenEditorResult( editor, OpenEditorResultHint.Success );
        }

        public static OpenEditorResult Failure( OpenEditorResultHint hint )
        {
            return new OpenEditorResult( null, hint );
        }

        /// <summary>
        /// Converts to true only when an editor is present, so a null result or any Failure result
        /// reads as false.
        /// </summary>
        public static implicit operator bool( OpenEditorResult result )
        {
            return result != null && result.HasEditor;
        }
    }
}
