/*
 * Resolves XML names for exactly one pairing, the "ipi" prefix and its fixed namespace URI,
 * through one shared instance. Any other prefix or URI resolves to null.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.IPI.Utilities
{
  /// <summary>
  /// An IXmlNamespaceResolver that resolves the IPE Merge Exchange namespace.
  /// </summary>
  internal sealed class IpiNamespaceResolver : IXmlNamespaceResolver
  {
    #region Constants

    private IpiNamespaceResolver ()
    {
    }

    /// <summary>
    /// IPE namespace.
    /// </summary>
    public const string IpiNamespace = "http://www.siemens.com/automation/Openness/SW/Interface/v1";

    /// <summary>
    /// IPE namespace prefix.
    /// </summary>
    public const string IpiPrefix = "ipi";

    #endregion

    #region Fields

    public static readonly IXmlNamespaceResolver Instance = new IpiNamespaceResolver ();

    #endregion

    #region Declarations

    private static readonly PEDictionary<string, string> s_Namespaces = new PEDictionary<string, string>
      {
          {IpiPrefix, IpiNamespace}
      };
    #endregion // Declarations

    #region IXmlNamespaceResolver Member

    public IDictionary<string, string> GetNamespacesInScope (XmlNamespaceScope scope)
    {
      // The same single-entry dictionary object is returned for every scope.
      return s_Namespaces;
    }

    public string LookupNamespace (string prefix)
    {
      // The comparison is ordinal and case-sensitive, so "IPI" returns null.
      if (prefix != IpiPrefix)
      {
        return null;
      }
      return IpiNamespace;
    }

    public string LookupPrefix (string namespaceName)
    {
      if (namespaceName != IpiNamespace)
      {
        return null;
      }
      return IpiPrefix;
    }
    #endregion // IXmlNamespaceResolver Member
  }
}
