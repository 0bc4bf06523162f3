using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert
{
    /// <summary>
    /// The statements that a value conversion generates; at the end of their lifetime the temporary operands of the conversion are released (once).
    /// </summary>
    public interface ISequence
    {
        IEnumerable<IPlusStatement> Statements { get; }

        void SetLifetimeEnd(IPlusStatement lifeTimeEndStatement);
    }
}
