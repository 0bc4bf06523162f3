using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
  /// <cSummary>
  /// Converter from WSTRING to STRING.
  /// </cSummary>
  internal class WStringStringPair : ConvertiblePair
  {
    /// <summary>
    /// The operator is fixed regardless of the types passed in, so this pair should only be created
    /// for WSTRING to STRING.
    /// </summary>
    public WStringStringPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
      : base(dependency, srcType, destType)
    {
      this.m_Operator = PlusOperator.X_WSTRING_TO_STRING; // WSTRING_TO_STRING
    }

    /// <cSummary>
    /// Indicates whether the converter can cause an error (conversion fails, resulting in ENO = 0 in the source code).
    /// </cSummary>
    /// <returns>
    /// <c>true</c> if the converter can cause an error. Otherwise, <c>false</c>.
    /// </returns>
    public override bool CanFail()
    {
      // Always true, since the narrowing from wide characters can fail at runtime and then clears
      // ENO.
      return true;
    }

    /// <cSummary>
    /// Generates the PLUS code for the conversion from source object to destination object.
    /// </cSummary>
    /// <param name="helper">The instruction generator.</param>
    /// <param name="srcIdent">The source object (a constant, memory area, number range, local data constant, peripheral input or output or comment).</param>
    /// <param name="dstIdent">The destination object (a constant, memory area, number range, local data constant, peripheral input or output or comment).</param>
    /// <param name="genEN">if set to <c>true</c> EN bit has to be generated.</param>
    /// <param name="genENO">if set to <c>true</c> ENO bit has to be generated.</param>
    /// <exception cref="System.ArgumentNullException">helper</exception>
    public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent,
      bool genEN, bool genENO)
    {
      if (helper == null)
        throw new ArgumentNullException("helper");

      TraceConvertPair("WStringStringPair");

      // The operands are ordered destination first, then source, and the type slots below follow
      // that same order.
      IPlusStatement st = helper.Generates(m_Operator, dstIdent, srcIdent);
      st.Types[0] = this.DestType;
      st.Types[1] = this.SrcType;
      // EN and ENO are stored on the single statement as given; no separate check statement is
      // emitted.
      st.Cond = genEN;
      st.Eno = genENO;

      return st;
    }
  }
}
