using System;

namespace Siemens.Welrator.PlcLanguages.Workspace.CommandExtension
{
    /// <summary>
    /// The data of a uilanguage changed event of the PLC languages (named by ResourcesControl).
    /// </summary>
    public class UILanguageChangedArgs : EventArgs
    {
    }
}
