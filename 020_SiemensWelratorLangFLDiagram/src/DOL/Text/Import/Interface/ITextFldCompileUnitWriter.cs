namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    /// <summary>
    /// Responsible for writing content in compileunit
    /// </summary>
    internal interface ITextFldCompileUnitWriter
    {
        /// <summary>
        /// Writes the FLD to compile unit.
        /// </summary>
        void WriteFLDToCompileUnit();
    }
}
