using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>
    /// Finds the id of the generic browser ("GenericBrowser.ID" of the navigation commands) that shows a block, from the
    /// scope the block lies in.
    /// </summary>
    internal sealed class GenericBrowserIdResolver
    {
        private const string s_ProjectNavigatorId = "ProjectNavigator";

        /// <summary>
        /// The project navigator for a block of the project; null for a block inside a library, which the project
        /// navigator does not show.
        /// </summary>
        internal string GetFromScopeOfBlock(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            return IecplUtilitiesFacade.Instance.IsInsideLibraryEnvironment(block) ? null : s_ProjectNavigatorId;
        }
    }
}
