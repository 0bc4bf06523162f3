using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Extensions for the MC7Plus program code compilation.
    /// </summary>
    public interface IUnitCompilerPlusExtension
    {
        /// <summary>
        /// Is executed at the begin of each compile unit before any other logic.
        /// </summary>
        /// <returns>Resulting program block for injection or null</returns>
        List<IBaseStatement> Prolog();

        /// <summary>
        /// Is executed at the end of each compile unit after any other logic.
        /// </summary>
        /// <param name="isLastlyExecuted"></param>
        /// <returns>Resulting program block for injection or null</returns>
        List<IBaseStatement> Epilog(bool isLastlyExecuted);
    }
}
