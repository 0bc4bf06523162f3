namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Ceil instruction
    /// </summary>
    internal class Ceil : RealConvert
    {
        /// <summary>
        /// Instruction C'tor
        /// </summary>
        /// <param name="dependency">used to initialize the base class</param>
        internal Ceil(BaseInstructionDependency dependency)
            : base(Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.CEIL_Real_DInt, dependency)
        {
        }
    }
}
