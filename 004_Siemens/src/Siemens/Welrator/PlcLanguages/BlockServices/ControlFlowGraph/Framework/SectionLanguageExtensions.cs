/*
 * Maps a programming language to a section language by testing the KOP/FUP, AWL and Graph families
 * in that order and then BRIVOBEX exactly; the first match wins and anything else becomes Undef.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
  internal static class SectionLanguageExtensions
  {
    /// <summary>
    /// Converts ProgrammingLanguage to SectionLanguage
    /// </summary>
    public static SectionLanguage ToSectionLanguage(this ProgrammingLanguage @this)
    {
      if (@this.IsKopFupLanguageFamily())
      {
        return SectionLanguage.Fld;
      }
      if (@this.IsAwlLanguageFamily())
      {
        return SectionLanguage.Stl;
      }
      if (@this.IsGraphLanguageFamily())
      {
        return SectionLanguage.Graph;
      }
      if (@this == ProgrammingLanguage.BRIVOBEX)
      {
        return SectionLanguage.Brivobex;
      }

      return SectionLanguage.Undef;
    }
  }
}
