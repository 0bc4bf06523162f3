/*
 * Stores the In and Out value sets an analysis computes for one section and passes the structural
 * properties through to the wrapped compile unit section, so a solution can itself serve as an
 * ICompileUnitSection. No constructor sets that section, so CompileUnitSection must be assigned
 * before SectionId, Language or the other pass-through properties are read.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
  internal class SectionSolution<TValueSet> : ISectionSolution<TValueSet>, ICompileUnitSection
  {
    private ICompileUnitSection m_CompileUnitSection;
    private TValueSet m_SectionIn;
    private TValueSet m_SectionOut;

    public ICompileUnitSection CompileUnitSection
    {
      get
      {
        return m_CompileUnitSection;
      }
      set
      {
        // Null is rejected, so once a section is assigned the pass-through properties always have
        // one to read.
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        m_CompileUnitSection = value;
      }
    }

    public TValueSet In
    {
      get { return m_SectionIn; }
      set { m_SectionIn = value; }
    }

    public TValueSet Out
    {
      get { return m_SectionOut; }
      set { m_SectionOut = value; }
    }

    /// <summary>
    /// Virtual, so derived solutions can supply their own comparison; this default calls lhs.Equals
    /// and needs a non-null lhs when TValueSet is a reference type.
    /// </summary>
    public virtual bool HaveEqualValues(TValueSet lhs, TValueSet rhs)
    {
      // used the Equals method assuming that it will handle TValueSet = IEnumerable<> cases
      return lhs.Equals(rhs);
    }

    public int SectionId
    {
      get
      {
        return CompileUnitSection.SectionId;
      }
    }

    public int StartUid
    {
      get
      {
        return CompileUnitSection.StartUid;
      }
    }

    public int EndUid
    {
      get
      {
        return CompileUnitSection.EndUid;
      }
    }

    public bool IsEntrySection
    {
      get
      {
        return CompileUnitSection.IsEntrySection;
      }
    }

    public bool IsExitSection
    {
      get
      {
        return CompileUnitSection.IsExitSection;
      }
    }

    public bool HasStatements
    {
      get
      {
        return CompileUnitSection.HasStatements;
      }
    }

    public SectionLanguage Language
    {
      get
      {
        return m_CompileUnitSection.Language;
      }
    }

    public override string ToString()
    {
      // Example output: "ID: 3, In:'a', Out:'b'", with each set shown by its own ToString.
      return string.Format("ID: {0}, In:'{1}', Out:'{2}'", SectionId, In, Out);
    }
  }
}
