using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>
    /// Marks dlc bundle (named by NameProvider, TopCommandService, UndoStateService).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class DlcBundleAttribute : Attribute
    {
    }
}
