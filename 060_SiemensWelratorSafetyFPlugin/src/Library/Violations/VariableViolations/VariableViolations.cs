using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.VariableViolations
{
  /// <summary>
  /// Useful implemetation of <see cref="IVariableViolations"/>.
  /// </summary>
  class VariableViolations : IVariableViolations
  {
    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public VariableViolations()
    {
      m_Violations = new List<string>();
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Adds a violation message. A violation describes exactly one occurance. If the same issue occurs 
    /// several times, <see cref="AddViolation"/> must be called repeatedly.
    /// </summary>
    /// <param name="violation">The message describing the violation.</param>
    public void AddViolation(string violation)
    {
      // Duplicates are kept; each call counts as a separate occurrence.
      m_Violations.Add(violation);
    }
    #endregion

    #region Public properties
    /// <summary>
    /// The messages of all violations concatenated to one string.
    /// </summary>
    public string ViolationMessages
    {
      get
      {
        StringBuilder violations = new StringBuilder();
        // Each message ends with a line break; with no violations the result is an empty string.
        m_Violations.ForEach(t => violations.AppendLine(t));
        return violations.ToString();
      }
    }

    /// <summary>
    /// Indicates if one or more violations occured.
    /// </summary>
    public bool HasViolations
    {
      get { return m_Violations.Any(); }
    }
    #endregion

    #region Private fields
    private readonly List<string> m_Violations;
    #endregion
  }
}
