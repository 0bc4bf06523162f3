/*
 * Picks the facade type for a language control: a UIElement gets the UIElement facade, otherwise a
 * Windows Forms Control gets the Control facade.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    using System;
    using Siemens.Automation.UI.Controls.WindowlessFramework;

    internal sealed class LanguageControlFacadeFactory : ILanguageControlFacadeFactory
    {
        ILanguageControlFacade ILanguageControlFacadeFactory.CreateFacade(ILanguageControl languageControl)
        {
            if (languageControl == null) throw new ArgumentNullException("languageControl");

            if (languageControl is UIElement)
            {
                return new UIElementLanguageControlFacade(languageControl);
            }

            if (languageControl is System.Windows.Forms.Control)
            {
                return new ControlLanguageControlFacade(languageControl);
            }

            // Any other control type gets no facade, so callers receive null.
            return null;
        }
    }
}
