/*
 * Turns a block into an "Application.GotoNavigation" command and runs it through the command
 * processor: the browser id taken from the block's scope travels as the "GenericBrowser.ID"
 * argument, and the block is both the command's object and its context object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    internal sealed class GotoNavigationFacade
    {
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly GenericBrowserIdResolver m_GenericBrowserIdResolver;

        internal GotoNavigationFacade(ICommandProcessor commandProcessor)
        {
            // A null processor fails here, at construction, rather than on the first navigation
            // call.
            m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
            m_GenericBrowserIdResolver = new GenericBrowserIdResolver();
        }

        internal void TrySelectInPnv(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // The id is resolved on each call, so it always matches the block passed in.
            string id = m_GenericBrowserIdResolver.GetFromScopeOfBlock(block);

            NameObjectCollection arguments = new NameObjectCollection()
            {
                { "GenericBrowser.ID", id }
            };

            ICommand gotoNavigationCmd = m_CommandProcessor.CreateCommand("Application.GotoNavigation", new[] { block }, arguments);
            gotoNavigationCmd.ContextObject = block;
            m_CommandProcessor.Execute(gotoNavigationCmd);
        }
    }
}
