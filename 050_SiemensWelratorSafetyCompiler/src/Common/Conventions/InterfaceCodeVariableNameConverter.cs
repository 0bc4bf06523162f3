namespace Siemens.Welrator.Safety.Compiler.Common.Conventions
{
  /// <summary>
  /// Class to convert between code variable names and interface names.
  /// </summary>
  /// <remarks>
  /// The interface variable names are modified with a prefix during F compile time so that the 
  /// corresponding code variables are not mixed up with other code variables.
  /// By convention the modified variable names are based on the variable names in the interface.
  /// </remarks>
  internal class InterfaceCodeVariableNameConverter : IInterfaceCodeVariableNameConverter
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="interfacePrefix">The prefix used in the variable names.</param>
    public InterfaceCodeVariableNameConverter(string interfacePrefix)
    {
      // An empty prefix is allowed; the conversions then return names unchanged.
      if (null == interfacePrefix)
      {
        throw new System.ArgumentNullException("interfacePrefix");
      }

      m_InterfacePrefix = interfacePrefix;
    }

    #region IInterfaceCodeVariableNameConverter Members

    /// <summary>
    /// Convert a code variable name to the corresponding interface variable name.
    /// </summary>
    /// <param name="codeName">The code variable name.</param>
    /// <returns>The interface variable name.</returns>
    public string ToInterfaceName(string codeName)
    {
      if (null == codeName)
      {
        throw new System.ArgumentNullException("codeName");
      }

      string interfaceName = codeName;

      // Only a leading prefix is stripped, once; names without it pass through, so ToInterfaceName
      // is not a strict inverse of ToCodeName. Example with prefix "IF_": "IF_IF_x" becomes
      // "IF_x", and "x" stays "x".
      if (interfaceName.StartsWith(m_InterfacePrefix))
      {
        interfaceName = interfaceName.Substring(m_InterfacePrefix.Length);
      }

      return interfaceName;
    }

    /// <summary>
    /// Convert an interface variable name to the corresponding code variable name.
    /// </summary>
    /// <param name="interfaceName">The interface variable name.</param>
    /// <returns>The code variable name.</returns>
    public string ToCodeName(string interfaceName)
    {
      if (null == interfaceName)
      {
        throw new System.ArgumentNullException("interfaceName");
      }

      // The prefix is always added, even if the name already starts with it: "IF_x" becomes
      // "IF_IF_x".
      return (m_InterfacePrefix + interfaceName);
    }

    #endregion

    #region Private member data

    private readonly string m_InterfacePrefix;

    #endregion
  }
}
