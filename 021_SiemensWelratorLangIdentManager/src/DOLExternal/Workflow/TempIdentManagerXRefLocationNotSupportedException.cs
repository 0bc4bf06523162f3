using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// Thrown when idents with a cross-reference location are asked of the compiler's temporary ident manager,
    /// which keeps no cross references.
    /// </summary>
    [Serializable]
    public class TempIdentManagerXRefLocationNotSupportedException : NotSupportedException
    {
        public TempIdentManagerXRefLocationNotSupportedException()
            : base("The temporary ident manager does not support cross-reference locations.")
        {
        }
    }
}
