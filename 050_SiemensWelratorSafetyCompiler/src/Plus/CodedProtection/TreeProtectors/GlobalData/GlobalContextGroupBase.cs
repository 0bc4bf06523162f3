/*
 * Base for global context groups. It holds an ordered list of elements and a map from identifier
 * type to identifier string. Elements are added, removed and enumerated in insertion order through
 * the list. Identifiers are fixed at construction and should be checked with Has before Get, since
 * Get throws KeyNotFoundException for a missing type. Identifiers rebuilds identifier objects
 * through the factory on every enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal abstract class GlobalContextGroupBase : IGlobalContextGroup
  {
    // must be indexable
    private readonly List<IGlobalContextElement> m_GlobalContextElements = new List<IGlobalContextElement>();
    private readonly Dictionary<GlobalContextGroupIdentifierType, string> m_Identifiers = new Dictionary<GlobalContextGroupIdentifierType, string>();

    private readonly ICallAndAccessTreeFactory m_CallAndAccessTreeFactory;

    protected GlobalContextGroupBase(ICallAndAccessTreeFactory callAndAccessTreeFactory, IEnumerable<GlobalContextGroupIdentifier> identifiers, 
      GlobalContextGroupType globalContextGroupType)
    {
      m_CallAndAccessTreeFactory = callAndAccessTreeFactory;
      GlobalContextGroupType = globalContextGroupType;
      // The factory and group type are already stored when this check runs. Because Dictionary.Add
      // throws ArgumentException on a duplicate key, each identifier type may appear only once.
      if (identifiers == null)
      {
        throw new ArgumentNullException(nameof(identifiers));
      }
      foreach (var identifier in identifiers)
      {
        m_Identifiers.Add(identifier.Type, identifier.Value);
      }
    }

    /// <summary>
    /// Creates a group with no identifiers, so Has returns false for every type.
    /// </summary>
    protected GlobalContextGroupBase(ICallAndAccessTreeFactory callAndAccessTreeFactory, GlobalContextGroupType globalContextGroupType)
        : this(callAndAccessTreeFactory, Enumerable.Empty<GlobalContextGroupIdentifier>(), globalContextGroupType)
    {
    }

    public IEnumerator<IGlobalContextElement> GetEnumerator()
    {
      return m_GlobalContextElements.GetEnumerator();
    }

    /// <summary>
    /// Duplicates and null are not rejected; the element is simply appended at the end.
    /// </summary>
    public void Add(IGlobalContextElement globalContext)
    {
      m_GlobalContextElements.Add(globalContext);
    }

    /// <summary>
    /// Removes only the first element equal to the argument under the default equality comparer.
    /// Returns false when no such element is present.
    /// </summary>
    public bool Remove(IGlobalContextElement globalContext)
    {
      return m_GlobalContextElements.Remove(globalContext);
    }

    public GlobalContextGroupType GlobalContextGroupType { get; }


    public bool Has(GlobalContextGroupIdentifierType globalContextGroupIdentifierType)
    {
      return m_Identifiers.ContainsKey(globalContextGroupIdentifierType);
    }

    public string Get(GlobalContextGroupIdentifierType globalContextGroupIdentifierType)
    {
      return m_Identifiers[globalContextGroupIdentifierType];
    }

    /// <summary>
    /// Evaluated lazily, so each enumeration calls the factory again for every entry and yields new
    /// identifier objects.
    /// </summary>
    public IEnumerable<GlobalContextGroupIdentifier> Identifiers => m_Identifiers.Select(t => m_CallAndAccessTreeFactory.CreateGlobalContextGroupIdentifier(t.Key, t.Value));

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
