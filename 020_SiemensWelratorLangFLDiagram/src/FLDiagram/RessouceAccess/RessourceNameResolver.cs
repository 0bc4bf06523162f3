/*
 * Maps a short name to the full name of an embedded .xsd resource in the assembly that contains
 * this class, ignoring case. Under one static lock, found names are cached and the resource list
 * is read once on first use. A miss scans the whole list again and returns null, and it is not
 * cached.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.RessouceAccess
{
  class RessourceNameResolver
  {
    
    static object m_Lock = new object();
    static string[] m_RessourceStrings = null;
    static IDictionary<string, string> m_NameToRessource = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    private RessourceNameResolver()
    {

    }

    public static string GetFullRessourceNameForXSD(string name)
    {
      RessourceNameResolver resolver = new RessourceNameResolver();

      return resolver.GetFullRessourceNameForXSDInternal(name);
    }

    private string GetFullRessourceNameForXSDInternal(string name)
    {
      lock (m_Lock)
      {
        string fullName;
        if (m_NameToRessource.TryGetValue(name, out fullName))
        {
          return fullName;
        }

        if (m_RessourceStrings == null )
        {
          m_RessourceStrings = GetType().Assembly.GetManifestResourceNames();
        }

        foreach (var ressource in m_RessourceStrings)
        {
          string[] parts = ressource?.Split('.');
          if (parts != null && parts.Length >= 2)
          {
            // Only the last two dot-separated segments count. For a resource A.B.Foo.xsd the name
            // foo matches, while a name that contains a dot never matches.
            if (string.Equals("xsd", parts[parts.Length - 1], StringComparison.InvariantCultureIgnoreCase)
              && string.Equals(name, parts[parts.Length - 2], StringComparison.InvariantCultureIgnoreCase))
            {
              m_NameToRessource.Add(name, ressource);
              return ressource;
            }
          }
        }
      }

      return null;
    }
  }
}
