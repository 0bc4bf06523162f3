/*
 * A calculation input holding a list of start values. The list is created on the first read of
 * StartValues and the same instance is returned afterwards, so callers fill it in place rather
 * than assigning one.
 */
#region Using directives
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
#endregion // Using directives

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedIdentificationCalculationInput : ICodedIdentificationCalculationInput
  {
    #region Private fields

    private IList<uint> m_StartValues;

    #endregion

    #region Public properties

    /// <summary>
    /// Contains the startvalues that are added to the CRC of the given member.
    /// </summary>
    public IList<uint> StartValues
    {
      get
      {
        // An input whose start values are never read keeps no list at all.
        if (m_StartValues == null)
        {
          m_StartValues = new List<uint>();
        }

        return m_StartValues;
      }
    }

    #endregion
  }
}
