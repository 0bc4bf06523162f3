/*
 * Computes entry displays relative to the caller's own namespace through a display string
 * provider. It matches entries whose entity name or namespace starts with the whole typed symbolic
 * text, ignoring case. Both collaborators are required at construction and kept for the strategy's
 * lifetime.
 */
using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    class NamespacesAutoCompleteSolutionStrategy : IAutoCompleteSolutionStrategy
    {
        private readonly string m_CallerEntityNamespace;
        private readonly IDisplayStringProvider m_DisplayStringProvider;

        public NamespacesAutoCompleteSolutionStrategy(string callerEntityNamespace, IDisplayStringProvider displayStringProvider)
        {
            m_CallerEntityNamespace = callerEntityNamespace ?? throw new ArgumentNullException(nameof(callerEntityNamespace));
            m_DisplayStringProvider = displayStringProvider ?? throw new ArgumentNullException(nameof(displayStringProvider));
        }

        public string GetDisplay(string autoCompletionItemNamespace, string autoCompletionItemEntityName)
        {
            return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(m_CallerEntityNamespace,autoCompletionItemNamespace, autoCompletionItemEntityName);
        }

        public bool Matches(AutoCompletionInput input, string autoCompletionItemNamespace, string autoCompletionItemEntityName)
        {
            if (!input.Symbolic.IsValid)
            {
                return false;
            }

            // Unlike the legacy strategy, this uses the full symbolic text rather than only its
            // last part. Input "Lib" therefore matches both an entity "LibMotor" and any entity in
            // a namespace "Library".
            return autoCompletionItemEntityName.StartsWith(input.Symbolic.Text,
                       StringComparison.InvariantCultureIgnoreCase) ||
                   autoCompletionItemNamespace.StartsWith(input.Symbolic.Text,
                       StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
