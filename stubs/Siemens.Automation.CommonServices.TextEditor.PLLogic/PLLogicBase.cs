// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLogicBase, as the PLC languages name it:
// the logic behind a text editor view, released by Dispose; a language's logic overrides the steps.
using System;

namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class PLLogicBase : IDisposable
    {
        /// <summary>Called once the logic is attached to its view and data.</summary>
        public virtual void PostAttach()
        {
        }

        /// <summary>The text as the editor may take it: the base keeps it as it is.</summary>
        public virtual string RemoveSpecialCharacters(string text) => text;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases what the logic holds; the base holds nothing.</summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
