using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.VB.Client
{
    /// <summary>
    /// Marks command responsible (named by ViewWorkingContextProvider).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class CommandResponsibleAttribute : Attribute
    {
    }
}
