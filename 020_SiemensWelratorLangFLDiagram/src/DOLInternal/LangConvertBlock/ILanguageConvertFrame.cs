using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock
{
  internal interface ILanguageConvertFrame
  {
    /// <summary>
    /// Converts the Code in the underlying CodeBlock to the specified programming language.
    /// </summary>
    bool ConvertTo(ProgrammingLanguage convertToLanguage);
  }
  
  /// <summary>
  /// Controls what happens to STL comments that a conversion would otherwise lose.
  /// </summary>
  internal enum LoseingSTLCommentsBehavior : int
  {
    None,
    DeleteSTLComments,
    KeepSTLComments,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    AsConverted = 3,
  }
}
