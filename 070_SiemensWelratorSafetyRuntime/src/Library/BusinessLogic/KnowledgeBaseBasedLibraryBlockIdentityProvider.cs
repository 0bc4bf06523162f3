/*
 * Resolves the FBlockIdentity of a library block from a knowledge-base map keyed by upper-case
 * version GUID strings. For a block it builds an attribute collection, reads the assignments
 * listed for its version GUID, and lets the one selector that accepts those assignments choose
 * one. The chosen assignment becomes the block's identity, or it is handed to the additional
 * attribute setters. Communication checks work from a GUID alone: they take the single assignment
 * with intent "CodeBlock" and memoise the result per GUID, storing null for misses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class KnowledgeBaseBasedLibraryBlockIdentityProvider : ILibraryBlockIdentityProvider
  {
    /// <summary>
    /// Lookups always go through GetVersionGuidString, so keys must be upper-case invariant GUID
    /// strings to be found.
    /// </summary>
    private readonly IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> m_VersionGuidBlockIdentityMap;
    /// <summary>
    /// Used only by HasPredicate; a null value records a GUID that has no default identity, so it
    /// is not looked up again.
    /// </summary>
    private readonly IDictionary<Guid, FBlockIdentity> m_VersionGuidIdentityCache;
    private readonly IEnumerable<ILibBlockIdentitySelector> m_LibBlockIdentitySelectors;
    private readonly IEnumerable<ILibBlockAdditionalAttributeSetter> m_AdditionalAttributeSetters;

    public IFailsafeObjectFactory FailsafeObjectFactory { get; }

    public KnowledgeBaseBasedLibraryBlockIdentityProvider(IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> map,
      IEnumerable<ILibBlockIdentitySelector> selectors,
      IEnumerable<ILibBlockAdditionalAttributeSetter> additionalAttributeSetters,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (map == null)
        throw new ArgumentNullException("map");

      if (selectors == null)
        throw new ArgumentNullException("selectors");

      if (additionalAttributeSetters == null)
        throw new ArgumentNullException("additionalAttributeSetters");

      m_VersionGuidBlockIdentityMap = map;
      m_LibBlockIdentitySelectors = selectors;
      m_AdditionalAttributeSetters = additionalAttributeSetters;
      m_VersionGuidIdentityCache = new Dictionary<Guid, FBlockIdentity>();
      FailsafeObjectFactory = failsafeObjectFactory;
    }

    /// <summary>
    /// Empty GUID gives null. A selected assignment gives its identity. With no selection, a
    /// non-IDB block gets the unspecific library identity and an IDB block gets null.
    /// </summary>
    public FBlockIdentity ProvideIdentity(ICoreObject block, IIecplInfoPublicFacade iecplInfoFacade)
    {
      var attributeCollection = LibBlockAttributeCollection.GetNewInstance(block, FailsafeObjectFactory, iecplInfoFacade);

      var versionGuidString = GetVersionGuidString(attributeCollection.VersionGuid);

      if (IsVersionGuidValid(attributeCollection.VersionGuid))
      {
        IFBlockIdentityAssignment id;
        if (TryGetFromSelectors(versionGuidString, attributeCollection, out id))
          return id.BlockIdentity;

        if (!attributeCollection.IsBlockIdb)
          return CreateUnspecificIdentityForLibBlocks();
      }

      return null;
    }

    public void SetAdditionalInformation(ICoreObject block, IIecplInfoPublicFacade iecplInfoFacade)
    {
      var attributeCollection = LibBlockAttributeCollection.GetNewInstance(block, FailsafeObjectFactory, iecplInfoFacade);
      var versionGuidString = GetVersionGuidString(attributeCollection.VersionGuid);

      if (IsVersionGuidValid(attributeCollection.VersionGuid))
      {
        IFBlockIdentityAssignment id;
        // For a valid GUID that yields no assignment, no setter runs and the call returns
        // silently.
        if (TryGetFromSelectors(versionGuidString, attributeCollection, out id))
        {
          foreach (var setter in m_AdditionalAttributeSetters)
          {
            setter.SetInformation(block, id);
          }
        }
      }
      else
      {
        // Only an empty version GUID reaches this branch.
        throw new InvalidOperationException("This method should only be called for valid lib blocks with valid versionguid");
      }
    }

    private bool TryGetFromSelectors(string versionGuidString, ILibBlockAttributeCollection blockAttributes, out IFBlockIdentityAssignment id)
    {
      if (m_VersionGuidBlockIdentityMap.ContainsKey(versionGuidString))
      {
        var identities = m_VersionGuidBlockIdentityMap[versionGuidString];

        // An empty assignment list is treated like a missing key.
        if (identities.Any())
        {
          // Single throws InvalidOperationException unless exactly one selector accepts the
          // identities; a selector that returns null makes the result false.
          id = m_LibBlockIdentitySelectors.Single(t => t.CanSelect(identities)).SelectAssignmentInformation(identities, blockAttributes);
          return id != null;
        }
      }

      id = null;
      return false;
    }

    private bool DefaultIntent(IFBlockIdentityAssignment identityAssignment)
    {
      // Matching uses the current culture and ignores case, so "codeblock" also qualifies.
      return identityAssignment.Intent.Equals(
        "CodeBlock",
        StringComparison.CurrentCultureIgnoreCase);
    }

    private bool TryGetDefaultBlockIdentitiy(Guid versionGuid, out FBlockIdentity fBlockIdentity)
    {
      if (!IsVersionGuidValid(versionGuid))
      {
        fBlockIdentity = null;
        return false;
      }

      var versionGuidString = GetVersionGuidString(versionGuid);
      if (!m_VersionGuidBlockIdentityMap.ContainsKey(versionGuidString))
      {
        fBlockIdentity = null;
        return false;
      }

      var identities = m_VersionGuidBlockIdentityMap[versionGuidString];

      if (!identities.Any())
      {
        fBlockIdentity = null;
        return false;
      }

      // SingleOrDefault throws InvalidOperationException if more than one assignment has this
      // intent; if none has it, the result is false.
      var fBlockIdentityAssignment = identities.SingleOrDefault(DefaultIntent);

      if (fBlockIdentityAssignment == null)
      {
        fBlockIdentity = null;
        return false;
      }

      fBlockIdentity = fBlockIdentityAssignment.BlockIdentity;
      return true;
    }

    private FBlockIdentity CreateUnspecificIdentityForLibBlocks()
    {
      return new FBlockIdentity(BlockMainRole.None, BlockOrigin.LibUnspecific, BlockGroup.None, BlockName.None);
    }

    private bool IsVersionGuidValid(Guid versionGuid)
    {
      return versionGuid != Guid.Empty;
    }

    private string GetVersionGuidString(Guid versionGuid)
    {
      // Guid.ToString gives lower-case hyphenated text, so "0f8fad5b-d9cb-469f-a165-70867728950e"
      // becomes "0F8FAD5B-D9CB-469F-A165-70867728950E" to match the map keys.
      return versionGuid.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture);
    }

    public bool IsCommunicationBlock(Guid versionGuid)
    {
      // The method group binds to the private overload that takes an FBlockIdentity.
      return HasPredicate(versionGuid, IsCommunicationBlock);
    }

    public bool IsProfibusCommunicationBlock(Guid versionGuid)
    {
      return HasPredicate(versionGuid, IsProfibusCommunicationBlock);
    }

    private void CacheConditionally(Guid versionGuid, FBlockIdentity id)
    {
      // The first value cached for a GUID is kept and later values are ignored.
      if (!m_VersionGuidIdentityCache.ContainsKey(versionGuid))
      {
        m_VersionGuidIdentityCache.Add(versionGuid, id);
      }
    }

    private bool IsCommunicationBlock(FBlockIdentity id)
    {
      return id.Group == BlockGroup.Communication;
    }

    private bool IsProfibusCommunicationBlock(FBlockIdentity id)
    {
      // A Profibus communication block is a communication block that also has a specific block
      // name.
      return id.Group == BlockGroup.Communication && id.BlockName != BlockName.None;
    }

    private bool HasPredicate(Guid versionGuid, Func<FBlockIdentity, bool> predicate)
    {
      FBlockIdentity id;

      if (m_VersionGuidIdentityCache.TryGetValue(versionGuid, out id))
      {
        // A cached null is a remembered miss, so it returns false without calling the predicate.
        return id != null && predicate(id);
      }

      if (TryGetDefaultBlockIdentitiy(versionGuid, out id))
      {
        CacheConditionally(versionGuid, id);
        return predicate(id);
      }

      // Here id is null after the failed lookup, so the miss is cached as null.
      CacheConditionally(versionGuid, id);
      return false;
    }
  }
}
