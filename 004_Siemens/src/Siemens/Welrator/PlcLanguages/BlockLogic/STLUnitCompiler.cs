/*
 * Factory that creates an STL unit compiler over the inherited working context. When a compile
 * unit is given, it attaches that unit and throws BlockLogicException, naming the unit's
 * programming language and context, if Attach returns false.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implementation of IUnitCompiler factory interface for STL.
    /// </summary>
    internal sealed class STLUnitCompiler : DlcBase, IUnitCompilerFactory
    {
        #region IUnitCompilerFactory Members

        /// <summary>
        /// Makes instance.
        /// </summary>
        /// <param name="compileUnit">Optional compilation unit.</param>
        /// <returns>Unit compiler</returns>
        public IUnitCompiler CreateUnitCompiler(
            ICompileUnit compileUnit)
        {
            IUnitCompiler unitCompiler = 
                new STLUnitCompilerImpl(WorkingContext);
            // A null compile unit is allowed and yields a compiler with no unit attached.
            if ((compileUnit != null) && 
                (unitCompiler.Attach(compileUnit) == false))
            {
                throw new BlockLogicException(
                    string.Format(
                    "Can't attach {0} and {1} to unit compiler instance",
                    compileUnit.ProgrammingLanguage,
                    compileUnit.ProgrammingContext));
            }
            return unitCompiler;
        }

        #endregion

    }
}
