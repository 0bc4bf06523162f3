/*
 * Wraps a language control in an ILanguageControlFacade.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    internal interface ILanguageControlFacadeFactory
    {
        ILanguageControlFacade CreateFacade(ILanguageControl languageControl);
    }
}
