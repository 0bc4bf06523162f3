/*
 * Rewrites object links stored in expando attribute sets so that they point into the upgraded
 * model. For each object the collector returns for a type, the expando set of the given type is
 * fetched. Each listed attribute that holds an object is cleared and then set to the mapped new
 * object when one exists. In the pattern variant, this applies to every attribute whose name
 * starts with a listed name.
 */
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ExpandoLinkUpdater : IExpandoLinkUpdater
  {
    private readonly IObjectCollector m_ObjectCollector;
    private readonly ISplClientModelUpgrade m_SplClientModelUpgrade;

    public ExpandoLinkUpdater(
      IObjectCollector objectCollector,
      ISplClientModelUpgrade splClientModelUpgrade)
    {
      if (objectCollector == null)
        throw new ArgumentNullException(nameof (objectCollector));
      if (splClientModelUpgrade == null)
        throw new ArgumentNullException(nameof (splClientModelUpgrade));
      m_ObjectCollector = objectCollector;
      m_SplClientModelUpgrade = splClientModelUpgrade;
    }

    public void Relink(Type newObjectType, Type expandoType, params string[] linkNames)
    {
      foreach (ICoreObject instance in m_ObjectCollector.GetObjectsToUpgrade(newObjectType))
      {
        if (TryGetExpando(instance, expandoType, out IGenericAttributeSet expando))
          CheckLinks(expando, linkNames);
      }
    }

    public void RelinkWithPattern(Type newObjectType, Type expandoType, params string[] linkNames)
    {
      foreach (ICoreObject instance in m_ObjectCollector.GetObjectsToUpgrade(newObjectType))
      {
        if (TryGetExpando(instance, expandoType, out IGenericAttributeSet expando))
          CheckLinksWithPattern(expando, linkNames);
      }
    }

    /// <summary>
    /// Attributes whose value is missing or is not a core object are left untouched.
    /// </summary>
    private void CheckLinks(
      IGenericAttributeSet expando,
      IEnumerable<string> expandoNames)
    {
      foreach (string expandoName in expandoNames)
      {
        if (expando.GetAttribute(expandoName) is ICoreObject linkedOldObject)
          RelinkExpandoLink(expando, expandoName, linkedOldObject);
      }
    }

    private void CheckLinksWithPattern(
      IGenericAttributeSet expando,
      IEnumerable<string> expandoNames)
    {
      foreach (string expandoName in expandoNames)
      {
        // Each listed name acts as a prefix: for the name "Link", the attributes "Link", "Link1"
        // and "LinkA" all match.
        foreach (string pattern in GetAttributesStartsWith(expando, expandoName))
        {
          if (expando.GetAttribute(pattern) is ICoreObject linkedOldObject)
            RelinkExpandoLink(expando, pattern, linkedOldObject);
        }
      }
    }

    private void RelinkExpandoLink(
      IGenericAttributeSet expando,
      string linkName,
      ICoreObject linkedOldObject)
    {
      // Clearing first means that when any check below fails, the attribute ends up null instead
      // of still pointing at the old object.
      expando.SetAttribute(linkName, (object) null);
      // Invalid or TRef objects get no replacement.
      if (!linkedOldObject.IsValid || linkedOldObject.IsTRef)
        return;
      ICoreObject newObjectFromOld = GetNewObjectFromOld(linkedOldObject);
      // A missing mapping or a deleted new object also leaves the link cleared.
      if (newObjectFromOld == null || newObjectFromOld.IsDeleted)
        return;
      expando.SetAttribute(linkName, (object) newObjectFromOld);
    }

    private IEnumerable<string> GetAttributesStartsWith(
      IGenericAttributeSet expandoAttributeSet,
      string relation)
    {
      // Uses string.StartsWith(string), which compares using the current culture.
      return expandoAttributeSet.Names.Cast<string>().Where<string>((Func<string, bool>) (t => t.StartsWith(relation)));
    }

    private ICoreObject GetNewObjectFromOld(ICoreObject linkedOldObject)
    {
      return m_SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(linkedOldObject);
    }

    private bool TryGetExpando(
      ICoreObject instance,
      Type expandoType,
      out IGenericAttributeSet expando)
    {
      // A missing set, or one that is not an IGenericAttributeSet, makes the caller skip the
      // object.
      expando = instance.GetAttributeSet(expandoType) as IGenericAttributeSet;
      return expando != null;
    }
  }
}
