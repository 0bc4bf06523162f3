using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.VB.Client
{
    /// <summary>
    /// Marks the member that answers for the commands of a definition (see ViewWorkingContextProvider).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class CommandResponsible : Attribute
    {
        /// <summary>The definition used when none is named.</summary>
        public const string DefaultDefinition = "Default";

        public CommandResponsible(string definition)
        {
            Definition = definition;
        }

        public string Definition { get; }
    }
}
