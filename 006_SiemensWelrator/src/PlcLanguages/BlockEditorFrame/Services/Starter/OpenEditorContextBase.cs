/*
 * Base for the open-editor contexts: it rejects a null argument collection or trigger and exposes
 * both read-only, so every derived context has them set.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Defines necessary arguments to open an editor.
    /// </summary>
    public abstract class OpenEditorContextBase
    {
        private readonly NameObjectCollection m_Arguments;
        private readonly IEditorTrigger m_Trigger;


        protected OpenEditorContextBase(
            NameObjectCollection arguments,
            IEditorTrigger trigger )
        {
            // Both checks run before any derived constructor body, so derived classes can rely on
            // Arguments and Trigger being non-null.
            if( arguments == null )
                throw new ArgumentNullException( nameof( arguments ) );

            if( trigger == null )
                throw new ArgumentNullException( nameof( trigger ) );

            m_Arguments = arguments;
            m_Trigger = trigger;
        }

        public NameObjectCollection Arguments => m_Arguments;

        public IEditorTrigger Trigger => m_Trigger;
    }
}
