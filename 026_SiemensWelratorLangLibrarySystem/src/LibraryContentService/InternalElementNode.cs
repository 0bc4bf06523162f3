/*
 * Holds the metadata of one library element: its type, version and library GUIDs, version strings,
 * the needed ES version, per-PLC specifics keyed by PLC name, and an optional map of what it was
 * derived from. Most string setters pass their value through LibraryPool.ShareString before
 * storing it. The copy constructor builds a new PLC-specifics dictionary from the source's
 * entries, but the using-by version list, the derived-from map and the additional-arguments array
 * remain the source's own objects, so changes to them show in both nodes. LibraryVersions turns
 * the created-by and using-by version strings into display versions with lookup tables on
 * LcsResourceManager. CommonLibInfoIsEqual checks a second node for the same element against this
 * one and throws BlockLogicException at the first difference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// ***************************************************************************
  /// 
  /// <summary>
  /// Represents the sub-contents of an element in a library.
  /// </summary>
  /// 
  /// ***************************************************************************
  [DebuggerDisplay("{DebuggerDisplay(),nq}")]
  internal sealed class InternalElementNode : InternalNode
  {
    private string m_ArgumentValue;
    /// <summary>
    /// -1 is the starting value until DefaultFavourite is set; the copy constructor carries the
    /// source's value over.
    /// </summary>
    private short m_DefaultFavourite = -1;
    private string[,] m_AdditionalArguments;
    private string m_DlcServiceID;
    private string m_Version;
    private string m_CreatedByLibVersion;
    /// <summary>
    /// Starts empty and is only read through the property. The copy constructor replaces it with
    /// the source's own list instance, so additions to either node's list show in both.
    /// </summary>
    private readonly List<string> m_UsingByLibVersionList = new List<string>();
    /// <summary>
    /// Created in each constructor, so PlcSpecificaHt is never null.
    /// </summary>
    private readonly PEDictionary<string, InternalElementPLCSpezifica> m_PlcSpecificaHt;
    /// <summary>
    /// Stays null unless set. CommonLibInfoIsEqual requires both nodes to be null here, or both
    /// non-null with matching entries.
    /// </summary>
    private PEDictionary<Guid, Guid> m_DerivedFromVersionTypeGuidHt;
    private string m_IsLibraryElement;
    private Guid m_TypeGuid;
    private PlcLibElementVersionId m_VersionGuid;
    private Guid m_LibGuid;
    private int m_SubMinorVersion;
    private string m_HelpFile;
    private string m_Type;

    /// <summary>
    /// The major version starts at 11. The minor and SP fields start at 0 through the int default,
    /// which matches their default constants.
    /// </summary>
    public const int EsMajorVersionDefault = 11;
    public const int EsMinorVersionDefault = 0;
    private int m_NeededEsMajorVersion = EsMajorVersionDefault;
    private int m_NeededEsMinorVersion;

    public const int EsSpVersionDefault = 0;
    private int m_NeededEsSpVersion;

    /// ***************************************************************************
    /// <summary>
    /// Instantiates an element node without data.
    /// </summary>
    /// <param name="parent">the parent of this node. Must be either LibraryNode or
    /// InternalPathNode</param>
    /// <param name="lcsResourceManager">the resource manager</param>
    /// ***************************************************************************
    public InternalElementNode(InternalNode parent, LcsResourceManager lcsResourceManager)
      : base(parent, lcsResourceManager)
    {
      // Only the PLC-specifics map is created here. The other reference fields stay null until
      // set, except the using-by list, which already starts empty.
      m_PlcSpecificaHt = new PEDictionary<string, InternalElementPLCSpezifica>();
    }
    /// <summary>
    /// Used by the DebuggerDisplay attribute; shows ArgumentValue, IsLibraryElement, VersionGuid
    /// and TypeGuid on one line.
    /// </summary>
    internal string DebuggerDisplay()
    {
      return string.Format("{0} ({1})  V={2} T={3}", ArgumentValue, IsLibraryElement, VersionGuid, TypeGuid);
    }

    /// ***************************************************************************
    /// <summary>
    /// Copies an element node. A deep copy of PlcSpecificaHt will be made.
    /// </summary>
    /// <param name="parent">the parent of this node. Must be either LibraryNode or
    /// InternalPathNode</param>
    /// <param name="lcsResourceManager">the resource manager</param>
    /// <param name="internalElementNode">the element to copy</param>
    /// ***************************************************************************
    public InternalElementNode(InternalNode parent,
                               LcsResourceManager lcsResourceManager,
                               InternalElementNode internalElementNode)
      : base(parent, lcsResourceManager)
    {
      // The source is checked before any copying, so a null source never yields a half-filled
      // node.
      if (internalElementNode == null)
      {
        throw new ArgumentNullException("internalElementNode");
      }
      // The base-class values are read from the source's Local-prefixed members where those exist,
      // and are written back through this node's plain setters.
      NameResId = internalElementNode.NameResId;
      SmallIconIndex = internalElementNode.SmallIconIndex;
      BigIconIndex = internalElementNode.BigIconIndex;
      TreeSortString = internalElementNode.TreeSortString;
      ImageResourceID = internalElementNode.LocalImageResourceID;
      HelpFile = internalElementNode.HelpFile;
      StringResourceAssembly = internalElementNode.LocalStringResourceAssembly;
      StringResourceName = internalElementNode.LocalStringResourceName;
      CommandId = internalElementNode.LocalCommandId;
      ArgumentKey = internalElementNode.LocalArgumentKey;
      m_ArgumentValue = internalElementNode.m_ArgumentValue;
      m_DefaultFavourite = internalElementNode.m_DefaultFavourite;
      // Same reference as the source: the derived-from map is not copied.
      m_DerivedFromVersionTypeGuidHt = internalElementNode.m_DerivedFromVersionTypeGuidHt;
      m_AdditionalArguments = internalElementNode.m_AdditionalArguments;
      m_DlcServiceID = internalElementNode.m_DlcServiceID;
      m_Version = internalElementNode.m_Version;
      m_CreatedByLibVersion = internalElementNode.m_CreatedByLibVersion;
      // Allowed although the field is readonly, since this runs in a constructor; it makes both
      // nodes use one list.
      m_UsingByLibVersionList = internalElementNode.m_UsingByLibVersionList;
      m_IsLibraryElement = internalElementNode.m_IsLibraryElement;
      m_TypeGuid = internalElementNode.m_TypeGuid;
      m_VersionGuid = internalElementNode.m_VersionGuid;
      m_LibGuid = internalElementNode.m_LibGuid;
      m_SubMinorVersion = internalElementNode.m_SubMinorVersion;
      m_Type = internalElementNode.m_Type;
      // The needed ES versions are read through the public properties, which return the same
      // fields.
      m_NeededEsMajorVersion = internalElementNode.NeededEsMajorVersion;
      m_NeededEsMinorVersion = internalElementNode.NeededEsMinorVersion;
      m_NeededEsSpVersion = internalElementNode.NeededEsSpVersion;
      // A new dictionary filled from the source's entries, so adding or removing PLCs here does
      // not affect the source.
      m_PlcSpecificaHt = new PEDictionary<string, InternalElementPLCSpezifica>(internalElementNode.m_PlcSpecificaHt);
    }

    /// ***************************************************************************
    /// <summary>
    /// Needed ES Version Major.
    /// </summary>
    /// ***************************************************************************
    public int NeededEsMajorVersion
    {
      get
      {
        return m_NeededEsMajorVersion;
      }
      set
      {
        m_NeededEsMajorVersion = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// Needed ES Version Minor.
    /// </summary>
    /// ***************************************************************************
    public int NeededEsMinorVersion
    {
      get
      {
        return m_NeededEsMinorVersion;
      }
      set
      {
        m_NeededEsMinorVersion = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// Needed ES Version Patch.
    /// </summary>
    /// ***************************************************************************
    public int NeededEsSpVersion
    {
      get
      {
        return m_NeededEsSpVersion;
      }
      set
      {
        m_NeededEsSpVersion = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the help file's name in case of this node being a library,
    /// the help file's file name for itself will be shared.
    /// </summary>
    /// ***************************************************************************
    public string HelpFile
    {
      get
      {
        return m_HelpFile;
      }
      set
      {
        // The name is passed through the shared string pool, so equal names can use one stored
        // instance.
        m_HelpFile = LibraryPool.ShareString(value);
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the indicator if this element IsLibraryElement.
    /// </summary>
    /// ***************************************************************************
    public string IsLibraryElement
    {
      get
      {
        return m_IsLibraryElement;
      }
      set
      {
        m_IsLibraryElement = LibraryPool.ShareString(value);
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets the list of UsingByLibraryVersion strings.
    /// </summary>
    /// ***************************************************************************
    public List<string> UsingByLibVersionList
    {
      get
      {
        return m_UsingByLibVersionList;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets the list of UsingByMajorLibraryVersion strings
    /// </summary>
    /// ***************************************************************************
    public List<string> UsingByLibMajorVersionList
    {
      get
      {
        // A new list is built on every read. Each entry keeps the text before its first '.', e.g.
        // "V2.1" gives "V2"; an entry with no '.' is kept whole.
        var listAsMajorVersions = new List<string>();
        foreach (string version in m_UsingByLibVersionList)
        {
          var versionParts = version.Split('.');
          listAsMajorVersions.Add(versionParts[0]);
        }
        return listAsMajorVersions;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the 2-dimensional array of additional arguments for creating
    /// an instance using the templateService.
    /// </summary>
    /// ***************************************************************************
    public string[,] AdditionalArguments
    {
      get
      {
        return m_AdditionalArguments;
      }
      internal set
      {
        m_AdditionalArguments = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the DlcServiceID of this node.
    /// </summary>
    /// ***************************************************************************
    public string DlcServiceID
    {
      get
      {
        return m_DlcServiceID;
      }
      internal set
      {
        m_DlcServiceID = LibraryPool.ShareString(value);
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the Version of this node.
    /// </summary>
    /// ***************************************************************************
    public string Version
    {
      get
      {
        return m_Version;
      }
      set
      {
        m_Version = LibraryPool.ShareString(value);
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the indicator if this element CreatedByLibVersion of this node.
    /// </summary>
    /// ***************************************************************************
    public string CreatedByLibVersion
    {
      get
      {
        return m_CreatedByLibVersion;
      }
      set
      {
        m_CreatedByLibVersion = LibraryPool.ShareString(value);
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// Returns true if this element is an F-Type, false otherwise.
    /// </summary>
    /// ***************************************************************************
    public bool IsFType
    {
      get
      {
        // Compared ordinally without regard to case, so "F" and "f" both count; a null Type gives
        // false.
        return (StringComparer.OrdinalIgnoreCase.Equals(m_Type, "F"));
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the Type of this node.
    /// </summary>
    /// ***************************************************************************
    public string Type
    {
      get
      {
        return m_Type;
      }
      set
      {
        m_Type = LibraryPool.ShareString(value);
      }
    }

    /// <summary>
    /// Builds the version list for LibraryVersions: the created-by version comes first, then the
    /// using-by versions in list order. How the entries are written depends on the flag stored for
    /// this LibGuid in LibGuidSwitchMinorHt.
    /// </summary>
    private List<string> GetLibraryVersionsList()
    {
      var versions = new List<string>();

      // Flag true: the stored version strings are returned unchanged.
      if (LcsResourceManager.LibGuidSwitchMinorHt[LibGuid])
      {
        versions.Add(CreatedByLibVersion);

        foreach (string version in UsingByLibVersionList)
        {
          versions.Add(version);
        }
      }
      else
      {
        // Flag false: the major number is taken from the part before the first '.', with its first
        // character dropped. For example "V3.2" gives "V3", then "3", then 3.
        var versionParts = CreatedByLibVersion.Split('.');
        // int.Parse throws FormatException if the rest of that part is not a number.
        int majorVersion = int.Parse(versionParts[0].Remove(0, 1));
        // The minor version is the first entry stored for this major version. This lookup has no
        // presence check, unlike the using-by lookup below.
        int minorVersion = LcsResourceManager.LibGuidHtMajorVersionMinorVersionHt[LibGuid][majorVersion][0];
        versions.Add(LcsResourceManager.MajorMinorVersionToDisplayVersion(majorVersion, minorVersion));

        foreach (string version in UsingByLibVersionList)
        {
          versionParts = version.Split('.');
          majorVersion = int.Parse(versionParts[0].Remove(0, 1));
          // Using-by entries whose major version has no entry in the table are skipped, so the
          // result can be shorter than the using-by list plus one.
          if (LcsResourceManager.LibGuidHtMajorVersionMinorVersionHt[LibGuid].TryGetValue(majorVersion, out var minorList))
          {
            minorVersion = minorList[0];            
            versions.Add(LcsResourceManager.MajorMinorVersionToDisplayVersion(majorVersion, minorVersion));
          }
        }
      }

      return versions;
    }

    /// ***************************************************************************
    /// <summary>
    /// gets the list of restrictions between lib type versions and basic type versions.
    /// </summary>
    /// ***************************************************************************
    public string[] LibraryVersions
    {
      get
      {
        // Only the exact, case-sensitive values "LibType" and "LibBasicType" get versions; any
        // other value, including null, gives an empty array.
        return "LibType" == IsLibraryElement || "LibBasicType" == IsLibraryElement ?
               GetLibraryVersionsList().ToArray() :
               new string[0];
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the DefaultFavourite of this node.
    /// </summary>
    /// ***************************************************************************
    public short DefaultFavourite
    {
      get
      {
        return m_DefaultFavourite;
      }
      set
      {
        m_DefaultFavourite = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the ArgumentValue of this node.
    /// </summary>
    /// ***************************************************************************
    public string ArgumentValue
    {
      get
      {
        return m_ArgumentValue;
      }
      set
      {
        m_ArgumentValue = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the TypeGuid of this node.
    /// </summary>
    /// ***************************************************************************
    public Guid TypeGuid
    {
      get
      {
        return m_TypeGuid;
      }
      set
      {
        m_TypeGuid = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the VersionGuid of this node.
    /// </summary>
    /// ***************************************************************************
    public PlcLibElementVersionId VersionGuid
    {
      get
      {
        return m_VersionGuid;
      }
      set
      {
        m_VersionGuid = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the LibGuid of this node.
    /// </summary>
    /// ***************************************************************************
    public Guid LibGuid
    {
      get
      {
        return m_LibGuid;
      }
      set
      {
        m_LibGuid = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the SubMinorVersion of this node.
    /// </summary>
    /// ***************************************************************************
    public int SubMinorVersion
    {
      get
      {
        return m_SubMinorVersion;
      }
      set
      {
        m_SubMinorVersion = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets a PEDictionary containing mapping of PLCs to
    /// InternalElementPLCSpezifica's.
    /// </summary>
    /// ***************************************************************************
    public PEDictionary<string, InternalElementPLCSpezifica> PlcSpecificaHt
    {
      get
      {
        return m_PlcSpecificaHt;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets a PEDictionary containing mapping of type GUIDs to version GUIDs 
    /// this element is based on, or <c>null</c>.
    /// </summary>
    /// ***************************************************************************
    public PEDictionary<Guid, Guid> DerivedFromVersionTypeGuidHt
    {
      get
      {
        return m_DerivedFromVersionTypeGuidHt;
      }
      set
      {
        m_DerivedFromVersionTypeGuidHt = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// Checks if the given InternalElementNode is consistent with the current instance.
    /// </summary>
    /// <param name="internalElementNode">the InternalElementNode that have to be checked.</param>
    /// <param name="isLibraryScope">the LibraryScope flag</param>
    /// ***************************************************************************
    public void CommonLibInfoIsEqual(InternalElementNode internalElementNode, bool isLibraryScope)
    {
      // With the scope flag false the method returns before the null check, so a null node passes.
      if (isLibraryScope == false)
      {
        return;
      }

      if (internalElementNode == null)
      {
        throw new ArgumentNullException("internalElementNode");
      }

      // Both nodes must name at least one PLC before the LDT names are compared.
      if (PlcSpecificaHt.Count == 0)
      {
        throw new BlockLogicException("No PLCs spezified for Version-Guid: " + internalElementNode.VersionGuid + ". This element is useless!");
      }

      if (internalElementNode.PlcSpecificaHt.Count == 0)
      {
        throw new BlockLogicException("No PLCs spezified for Version-Guid: " + internalElementNode.VersionGuid + ". This element is useless!");
      }

      // lDT is taken from the first key only, because the loop breaks after one pass. It stays
      // null if that first PLC has no "LDT" name.
      string lDT = null;
      foreach (String plc in PlcSpecificaHt.Keys)
      {
        if (PlcSpecificaHt[plc].SpecificName.ContainsKey("LDT"))
        {
          lDT = PlcSpecificaHt[plc].SpecificName["LDT"];
        }
        break;
      }

      // Each of this node's PLCs must agree with the first one: either all have the same "LDT"
      // name or none has one. For example, if the first PLC has "LDT" set to a name and another
      // PLC lacks the key, this throws.
      foreach (String plc in PlcSpecificaHt.Keys)
      {
        if (PlcSpecificaHt[plc].SpecificName.ContainsKey("LDT"))
        {
          if (lDT != PlcSpecificaHt[plc].SpecificName["LDT"])
          {
            throw new BlockLogicException("Different settings for LDT-Name for Version-Guid: " + VersionGuid.ToString() + ". Please set equal information for all PLCs!");
          }
        }
        else
        {
          if (lDT != null)
          {
            throw new BlockLogicException("Different settings for LDT-Name for Version-Guid: " + VersionGuid.ToString() + ". Please set equal information for all PLCs!");
          }
        }
      }

      // The other node's PLCs are held to the same LDT value taken from this node, so both nodes
      // must agree across all their PLCs.
      foreach (String plc in internalElementNode.PlcSpecificaHt.Keys)
      {
        if (internalElementNode.PlcSpecificaHt[plc].SpecificName.ContainsKey("LDT"))
        {
          if (lDT != internalElementNode.PlcSpecificaHt[plc].SpecificName["LDT"])
          {
            throw new BlockLogicException("Different settings for LDT-Name for Version-Guid: " + internalElementNode.VersionGuid.ToString() + ". Please set equal information for all PLCs!");
          }
        }
        else
        {
          if (lDT != null)
          {
            throw new BlockLogicException("Different settings for LDT-Name for Version-Guid: " + internalElementNode.VersionGuid.ToString() + ". Please set equal information for all PLCs!");
          }
        }
      }

      // Same pattern as the feature-map checks: both null passes, exactly one null fails, then the
      // counts and each of the other's type GUIDs and version GUIDs must match.
      if (internalElementNode.m_DerivedFromVersionTypeGuidHt != null)
      {
        if (m_DerivedFromVersionTypeGuidHt == null)
        {
          throw new BlockLogicException("DerivedFrom for Version-Guid: " + VersionGuid.ToString() + " is inconsistent stored");
        }
        if (internalElementNode.m_DerivedFromVersionTypeGuidHt.Count != m_DerivedFromVersionTypeGuidHt.Count)
        {
          throw new BlockLogicException("Number of DerivedFrom for Version-Guid: " + VersionGuid.ToString() + " is inconsistent stored");
        }
        foreach (Guid key in internalElementNode.DerivedFromVersionTypeGuidHt.Keys)
        {
          if (!DerivedFromVersionTypeGuidHt.ContainsKey(key))
          {
            throw new BlockLogicException("DerivedFrom for Version-Guid: " + VersionGuid.ToString() + " is inconsistent stored");
          }
          if (internalElementNode.DerivedFromVersionTypeGuidHt[key] != DerivedFromVersionTypeGuidHt[key])
          {
            throw new BlockLogicException("DerivedFrom for Version-Guid: " + VersionGuid.ToString() + " is inconsistent stored");
          }
        }
      }
      else if (m_DerivedFromVersionTypeGuidHt != null)
      {
        throw new BlockLogicException("DerivedFrom for Version-Guid: " + VersionGuid.ToString() + " is inconsistent stored");
      }

      // These string checks use ordinal, case-sensitive equality; two nulls count as equal.
      if (internalElementNode.DlcServiceID != DlcServiceID)
      {
        throw new BlockLogicException("DLCServiceID:" + internalElementNode.DlcServiceID + " for Version-Guid: " + internalElementNode.VersionGuid.ToString() + " not equal with stored DLCServiceID:" + DlcServiceID);
      }

      if (internalElementNode.Type != Type)
      {
        throw new BlockLogicException("Type:" + internalElementNode.Type + " for Version-Guid: " + internalElementNode.VersionGuid.ToString() + " not equal with stored Type:" + Type);
      }

      if (internalElementNode.TypeGuid != TypeGuid)
      {
        throw new BlockLogicException("TypeGuid:" + internalElementNode.TypeGuid.ToString() + " for Version-Guid: " + internalElementNode.VersionGuid.ToString() + " not equal with stored TypeGuid:" + TypeGuid.ToString());
      }

      if (internalElementNode.CreatedByLibVersion != CreatedByLibVersion)
      {
        throw new BlockLogicException("CreatedByLibVersion:" + internalElementNode.CreatedByLibVersion + " for Version-Guid: " + internalElementNode.VersionGuid.ToString() + " not equal with stored CreatedByLibVersion:" + CreatedByLibVersion);
      }


      // The using-by lists are compared only when neither node has TreeType "Externals". The check
      // compares the counts, then whether each of the other's entries is found here; the order of
      // entries does not matter.
      if (internalElementNode.TreeType != "Externals" && this.TreeType != "Externals")
      {
        if (internalElementNode.UsingByLibVersionList.Count != UsingByLibVersionList.Count)
        {
          throw new BlockLogicException("Number of UsingByLibVersions for Version-Guid: " + VersionGuid.ToString() + " is inconsistent stored");
        }
        foreach (string usingByVersion in internalElementNode.UsingByLibVersionList)
        {
          if (!UsingByLibVersionList.Contains(usingByVersion))
          {
            throw new BlockLogicException("Different settings for UsingByLibVersion for Version-Guid: " + VersionGuid.ToString() + ". Please set equal information!");
          }
        }
      }

      // A SubMinorVersion difference always throws. Only the message changes: when either node is
      // in "Externals", it reports that the element is not up to date and names the library GUID.
      if (internalElementNode.SubMinorVersion != SubMinorVersion)
      {
        if (internalElementNode.TreeType == "Externals" || this.TreeType == "Externals")
        {
          throw new BlockLogicException("The element with Version-Guid == " + internalElementNode.VersionGuid.ToString() + " in the library with LibGUID == " + internalElementNode.LibGuid.ToString() + " is not up to date (SubMinorVersion:" + internalElementNode.SubMinorVersion.ToString() + " and SubMinorVersion:" + SubMinorVersion.ToString() + " found)!");
        }
        else
        {
          throw new BlockLogicException("SubMinorVersion:" + internalElementNode.SubMinorVersion.ToString() + " for Version-Guid: " + internalElementNode.VersionGuid.ToString() + " not equal with stored SubMinorVersion:" + SubMinorVersion.ToString());
        }
      }
    }
  }
}
