namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Class to represent the Instruction Floor
    /// </summary>
    internal class Floor : RealConvert
    {
        /// <summary>
        /// Instruction C'tor
        /// </summary>
        /// <param name="dependency">used to initialize the base class</param>
        internal Floor(BaseInstructionDependency dependency)
            : base(Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.FLOOR_Real_DInt, dependency)
        {
        }
    }
}
