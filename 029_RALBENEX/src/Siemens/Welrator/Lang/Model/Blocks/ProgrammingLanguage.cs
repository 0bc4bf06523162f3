namespace Siemens.Welrator.Lang.Model.Blocks {
    
    
    /// <summary>
    /// The programming language of a block, a compile unit or a code block (an attribute value of the
    /// meta model, created by ProgrammingLanguageFactory from its number). The languages are named by
    /// the parts that tell them apart.
    /// </summary>
    public enum ProgrammingLanguage {
    }
}
