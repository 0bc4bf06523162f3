/*
 * Holds two optional keyed feature maps, one of booleans and one of integer features with a
 * relation, and checks them against another instance, throwing BlockLogicException at the first
 * mismatch. The check runs only when the library-scope flag is set. Otherwise it returns at once
 * without looking at anything, not even a null argument. Both maps are compared the same way: both
 * null passes, exactly one null fails, different counts fail, and then every key of the other
 * instance must exist here with an equal entry. versionGuid and plc are used only to build the
 * exception messages.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// ***************************************************************************
  /// 
  /// <summary>
  /// Represents the information about forbid furthermore use information.
  /// </summary>
  /// 
  /// ***************************************************************************
  internal sealed class ForbidFurthermoreUseConditions
  {
    /// <summary>
    /// Boolean features by name; may stay null, and CommonLibInfoIsEqual treats null as a distinct
    /// state from an empty map.
    /// </summary>
    private IDictionary<string, bool> m_ForbidFurthermoreUseBooleanFeatures;
    /// <summary>
    /// Integer features by name; each entry carries both a Value and a Relation, and both must
    /// match in the consistency check.
    /// </summary>
    private IDictionary<string, InternalElementIntegerFeature> m_ForbidFurthermoreUseIntegerFeatures;

    /// ***************************************************************************
    /// <summary>
    /// Gets or sets the hash map of the forbid furthermore use boolean features.
    /// </summary>
    /// ***************************************************************************
    public IDictionary<string, bool> ForbidFurthermoreUseBooleanFeatures
    {
      get
      {
        return m_ForbidFurthermoreUseBooleanFeatures;
      }
      set
      {
        m_ForbidFurthermoreUseBooleanFeatures = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// Gets or sets the hash map of the forbid furthermore use integer features.
    /// </summary>
    /// ***************************************************************************
    public IDictionary<string, InternalElementIntegerFeature> ForbidFurthermoreUseIntegerFeatures
    {
      get
      {
        return m_ForbidFurthermoreUseIntegerFeatures;
      }
      internal set
      {
        m_ForbidFurthermoreUseIntegerFeatures = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// Checks if the given ForbidFurthermoreUseConditions is consistent with the current instance.
    /// </summary>
    /// <param name="forbidFurthermoreUse">the ForbidFurthermoreUseConditions that have to be checked.</param>
    /// <param name="versionGuid">the VersionGuid of the owner of the ForbidFurthermoreUseConditions.</param>
    /// <param name="plc">the PLC type of the ForbidFurthermoreUseConditions.</param>
    /// <param name="isLibraryScope">the LibraryScope flag</param>
    /// ***************************************************************************
    public void CommonLibInfoIsEqual(ForbidFurthermoreUseConditions forbidFurthermoreUse, Guid versionGuid, string plc, bool isLibraryScope)
    {
      // This return comes before the null check, so a null argument is accepted without error when
      // the scope flag is false.
      if (isLibraryScope == false)
      {
        return;
      }

      if (forbidFurthermoreUse == null)
      {
        throw new ArgumentNullException("forbidFurthermoreUse");
      }

      if (forbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures != null)
      {
        if (ForbidFurthermoreUseBooleanFeatures == null)
        {
          throw new BlockLogicException("ForbidFurthermoreUseBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
        }
        // With equal counts and every key of the other map found here (under the same key
        // comparison), no extra key can be left over on this side, so no reverse loop is needed.
        if (forbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures.Count != ForbidFurthermoreUseBooleanFeatures.Count)
        {
          throw new BlockLogicException("Number of ForbidFurthermoreUseBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
        }
        foreach (string name in forbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures.Keys)
        {
          if (!ForbidFurthermoreUseBooleanFeatures.ContainsKey(name))
          {
            throw new BlockLogicException("ForbidFurthermoreUseBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + name + " are inconsistent stored");
          }
          // The booleans are compared by value; true against false for the same name fails here.
          if (ForbidFurthermoreUseBooleanFeatures[name] != forbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures[name])
          {
            throw new BlockLogicException("ForbidFurthermoreUseBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + name + " has different Values: " + ForbidFurthermoreUseBooleanFeatures[name] + " and " + forbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures[name] + "!");
          }
        }
      }
      else if (ForbidFurthermoreUseBooleanFeatures != null)
      {
        // The other instance has no boolean map while this one has one, even an empty one, so the
        // two are treated as inconsistent.
        throw new BlockLogicException("ForbidFurthermoreUseBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
      }

      if (forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures != null)
      {
        if (ForbidFurthermoreUseIntegerFeatures == null)
        {
          throw new BlockLogicException("ForbidFurthermoreUseIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
        }
        if (forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures.Count != ForbidFurthermoreUseIntegerFeatures.Count)
        {
          throw new BlockLogicException("Number of ForbidFurthermoreUseIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
        }
        foreach (string name in forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures.Keys)
        {
          if (!ForbidFurthermoreUseIntegerFeatures.ContainsKey(name))
          {
            throw new BlockLogicException("ForbidFurthermoreUseIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + name + " are inconsistent stored");
          }
          // Value is checked before Relation, so when both differ the message reports the value
          // difference. Relation is a string compared with !=, which is ordinal and
          // case-sensitive.
          if (ForbidFurthermoreUseIntegerFeatures[name].Value != forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures[name].Value)
          {
            throw new BlockLogicException("ForbidFurthermoreUseIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + name + " has different Values: " + ForbidFurthermoreUseIntegerFeatures[name].Value + " and " + forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures[name].Value + "!");
          }
          if (ForbidFurthermoreUseIntegerFeatures[name].Relation != forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures[name].Relation)
          {
            throw new BlockLogicException("ForbidFurthermoreUseIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + name + " has different Relations: " + ForbidFurthermoreUseIntegerFeatures[name].Relation + " and " + forbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures[name].Relation + "!");
          }
        }
      }
      else if (ForbidFurthermoreUseIntegerFeatures != null)
      {
        // Mirrors the boolean case: a null integer map on the other side only passes if this side
        // is null too.
        throw new BlockLogicException("ForbidFurthermoreUseIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
      }
    }
  }
}
