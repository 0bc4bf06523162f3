using System;

namespace Siemens.Welrator.PlcLanguages.Workspace.CommandExtension
{
    /// <summary>
    /// The culture of the PLC languages' controls, one for the program: tells its listeners when the user interface
    /// language changed (named by ResourcesControl).
    /// </summary>
    public sealed class UIControlCulture
    {
        private UIControlCulture()
        {
        }

        public static UIControlCulture UIControlCultureInstance { get; } = new UIControlCulture();

        public event EventHandler<UILanguageChangedArgs> UILanguageChanged;
    }
}
