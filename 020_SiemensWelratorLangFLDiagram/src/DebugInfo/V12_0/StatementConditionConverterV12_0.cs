/*
 * Translates condition values between the PLInterface Condition enumeration and
 * StatementConditionV12_0 in both directions through two static lookup tables. The static
 * constructor fills the forward table once, pair by pair, then derives the reverse table by
 * swapping each key and value, so both tables hold the same pairs. The two public conversion
 * methods read only this shared static state; an instance holds nothing of its own, so all
 * instances share the tables. Any input without a mapping comes back as UNDEF instead of raising
 * an error.
 */
using System.Collections.Generic;
using PlcLanguages = Siemens.Welrator.PlcLanguages;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  internal class StatementConditionConverterV12_0
  {
    /// <summary>
    /// Forward table, keyed by the PLInterface condition; it is the single source for both
    /// directions, so a new condition only needs to be added here.
    /// </summary>
    private static IDictionary<PlcLanguages.PLInterface.Condition, StatementConditionV12_0> m_ConvertFromConditionToStatementConditionV12_0;
    /// <summary>
    /// Reverse table, never filled by hand; it is built from the forward table so the two
    /// directions cannot disagree.
    /// </summary>
    private static IDictionary<StatementConditionV12_0, PlcLanguages.PLInterface.Condition> m_ConvertFromStatementConditionV12_0ToCondition;

    /// <summary>
    /// The CLR runs this once, before the first instance is created or any static member is used,
    /// so the tables are ready before either conversion method reads them.
    /// </summary>
    static StatementConditionConverterV12_0()
    {
      InitStatementConditionConverter();
    }
    
    public StatementConditionConverterV12_0()
    {
    }

    /// <summary>
    /// The null check turns a second call into a no-op, so the Add calls below cannot run twice and
    /// throw on keys already present.
    /// </summary>
    private static void InitStatementConditionConverter()
    {
      if (m_ConvertFromConditionToStatementConditionV12_0 == null)
      {
        m_ConvertFromConditionToStatementConditionV12_0 = new Dictionary<PlcLanguages.PLInterface.Condition, StatementConditionV12_0>();
        // Dictionary.Add throws ArgumentException on a repeated key, so each PLInterface condition
        // may appear only once in this list; each pair maps a member to the member of the same
        // name.
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.A0, StatementConditionV12_0.A0);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.A1, StatementConditionV12_0.A1);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.BR, StatementConditionV12_0.BR);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.EQ, StatementConditionV12_0.EQ);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.GE, StatementConditionV12_0.GE);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.GT, StatementConditionV12_0.GT);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.LE, StatementConditionV12_0.LE);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.LT, StatementConditionV12_0.LT);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NE, StatementConditionV12_0.NE);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NFL, StatementConditionV12_0.NFL);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_BR, StatementConditionV12_0.NOT_BR);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_EQ, StatementConditionV12_0.NOT_EQ);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_GE, StatementConditionV12_0.NOT_GE);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_GT, StatementConditionV12_0.NOT_GT);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_LE, StatementConditionV12_0.NOT_LE);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_LT, StatementConditionV12_0.NOT_LT);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_NE, StatementConditionV12_0.NOT_NE);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_NFL, StatementConditionV12_0.NOT_NFL);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_NU, StatementConditionV12_0.NOT_NU);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_OR, StatementConditionV12_0.NOT_OR);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_OS, StatementConditionV12_0.NOT_OS);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_OV, StatementConditionV12_0.NOT_OV);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_RLO, StatementConditionV12_0.NOT_RLO);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_STA, StatementConditionV12_0.NOT_STA);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NOT_UO, StatementConditionV12_0.NOT_UO);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.NU, StatementConditionV12_0.NU);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.OR, StatementConditionV12_0.OR);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.OS, StatementConditionV12_0.OS);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.OV, StatementConditionV12_0.OV);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.RLO, StatementConditionV12_0.RLO);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.STA, StatementConditionV12_0.STA);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.UNDEF, StatementConditionV12_0.UNDEF);
        m_ConvertFromConditionToStatementConditionV12_0.Add(PlcLanguages.PLInterface.Condition.UO, StatementConditionV12_0.UO);

        // Sized with the forward count so the reverse table needs no regrowth; because each
        // forward value becomes a key, two conditions mapped to the same StatementConditionV12_0
        // would make the Add in the loop throw, which keeps the mapping one-to-one.
        m_ConvertFromStatementConditionV12_0ToCondition = new Dictionary<StatementConditionV12_0, PlcLanguages.PLInterface.Condition>(m_ConvertFromConditionToStatementConditionV12_0.Count);
        foreach (var keyValuePair in m_ConvertFromConditionToStatementConditionV12_0)
        {
          m_ConvertFromStatementConditionV12_0ToCondition.Add(keyValuePair.Value, keyValuePair.Key);
        }
      }
    }

    /// <summary>
    /// UNDEF is answered directly without a lookup; any other value is looked up in the reverse
    /// table, so for example an enum value cast from a number with no entry fails TryGetValue and
    /// yields UNDEF.
    /// </summary>
    public PlcLanguages.PLInterface.Condition ConvertFromStatementConditionToCondition(StatementConditionV12_0 statementCondition)
    {
      PlcLanguages.PLInterface.Condition result;

      if (statementCondition == StatementConditionV12_0.UNDEF)
      {
        result = Siemens.Welrator.PlcLanguages.PLInterface.Condition.UNDEF;
      }
      else if(!m_ConvertFromStatementConditionV12_0ToCondition.TryGetValue(statementCondition, out result))
      {
        // TryGetValue leaves result at the enum's default value on failure, so it is overwritten
        // with UNDEF here.
        result = Siemens.Welrator.PlcLanguages.PLInterface.Condition.UNDEF;
      }

      return result;
    }

    /// <summary>
    /// Mirror of the method above for the forward direction, with the same UNDEF shortcut and the
    /// same UNDEF fallback for conditions absent from the forward table.
    /// </summary>
    public StatementConditionV12_0 ConvertFromConditionStatementCondition(Siemens.Welrator.PlcLanguages.PLInterface.Condition condition)
    {
      StatementConditionV12_0 result;

      if (condition == Siemens.Welrator.PlcLanguages.PLInterface.Condition.UNDEF)
      {
        result = StatementConditionV12_0.UNDEF;
      }
      else if(!m_ConvertFromConditionToStatementConditionV12_0.TryGetValue(condition, out result))
      {
        result = StatementConditionV12_0.UNDEF;
      }

      return result;
    }
  }
}
