/*
 * Keeps the user-defined attributes of a declaration's members in memory as a two-level map from
 * member path to attribute name to Property, and reads and writes them through the storage layer.
 * The map loads lazily on first access through AttributeProperties. Every mutation marks the part
 * dirty, and DoFlush writes the data back. Each path carries a change counter that edits
 * increment. When SetLoadedData swaps in newly loaded data under undo handling, it compares those
 * counters with the previous map and raises a changed event for each new or altered path; undo and
 * redo callbacks also forward to the UDA part manager.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions
{
  /// <summary>
  /// Immutable record of one attribute's stored value, its UdaType and whether it is
  /// system-defined; a missing lookup is expressed as an empty Property? or as default(Property).
  /// </summary>
  internal struct Property
  {
    public readonly string Value;
    public readonly UdaType Type;
    public readonly bool SystemDefined;

    public Property(string value, UdaType type, bool systemDefined)
    {
      Value = value;
      Type = type;
      SystemDefined = systemDefined;
    }
  }

  /// <summary>
  /// Attributes stored for one member path: a name-to-Property map plus a change counter that each
  /// in-place edit increments, so a reload can tell which paths changed.
  /// </summary>
  internal sealed class AttributeProperties
  {
    public PEDictionary<string, Property> Properties { get; }

    /// <summary>
    /// Only equality of counters is compared in SetLoadedData, so a wrap from 65535 back to 0 in an
    /// unchecked context still counts as a change.
    /// </summary>
    public ushort ChangeCount { get; set; }

    public AttributeProperties(int changeCount = 0)
    {
      Properties = new PEDictionary<string, Property>();
      // The int argument is narrowed to ushort; in an unchecked context 70000 becomes 70000 -
      // 65536 = 4464.
      ChangeCount = (ushort) changeCount;
    }
  }

  internal sealed class UDAsExtensionPart : XmlExtensionPart
  {
    /// <summary>
    /// Null until data is loaded; SetLoadedData replaces it with newData or, when newData is null,
    /// with an empty map, and Load reads again while it is still null.
    /// </summary>
    private IDictionary<string, AttributeProperties> m_AttributeProperties;

    /// <summary>
    /// Builds a part for the XElement approach and registers it as a sub-part of root before
    /// returning it.
    /// </summary>
    public static UDAsExtensionPart CreatePart(IXmlPartRoot root)
    {
      UDAsExtensionPart extensionPart = new UDAsExtensionPart(root);
      root.SetSubPart(-1, extensionPart);
      return extensionPart;
    }

    private UDAPartManager UdaService => StorageManager.UDAPartManager;

    public IDictionary<string, AttributeProperties> AttributeProperties
    {
      // Every access goes through Load, which reads from storage only while the map is still null
      // or when forced, so callers never need an explicit load step.
      get
      {
        Load();
        return m_AttributeProperties;
      }
    }

    public bool HasAttributes => AttributeProperties.Count != 0;

    public UDAsExtensionPart(IStorageManager manager, ICoreObject part)
      : base(manager, part, InterfacePartKind.UserDefinedAttribute)
    {
    }

    /// <summary>
    /// This constructor is needed for the new XElement read/store approach.
    /// </summary>
    /// <param name="root"></param>
    public UDAsExtensionPart(IXmlPartRoot root):base(root, InterfacePartKind.UserDefinedAttribute, true)
    {
    }

    public string GetAttributeValue(string path, string attributeName) => GetProperty(path, attributeName)?.Value;

    /// <summary>
    /// A null argument, an unknown path or an unknown name all yield UdaType.Other instead of null.
    /// </summary>
    public UdaType GetAttributeType(string path, string attributeName) => GetProperty(path, attributeName)?.Type ?? UdaType.Other;

    private Property? GetProperty(string path, string attributeName)
    {
      AttributeProperties attr;
      Property attrProps;
      // Null arguments return an empty Property? without touching the map, so no load is
      // triggered; otherwise both the path and the name lookup must succeed.
      return path != null && attributeName != null && this.AttributeProperties.TryGetValue(path, out attr) && attr.Properties.TryGetValue(attributeName, out attrProps) ? new Property?(attrProps) : new Property?();
    }

    public PEDictionary<string, string> GetAttributeValues(string path)
    {
      AttributeProperties attributes = this.GetAttributes(path);
      // Null when the path is null or unknown; otherwise a fresh name-to-value copy, so edits to
      // the result do not reach the stored attributes.
      if (attributes == null)
        return (PEDictionary<string, string>) null;
      PEDictionary<string, string> attributeValues = new PEDictionary<string, string>();
      foreach (KeyValuePair<string, Property> keyValuePair in attributes.Properties)
        attributeValues[keyValuePair.Key] = keyValuePair.Value.Value;
      return attributeValues;
    }

    public bool GetAttribute(string path, string attributeName, out Property attributeProperty)
    {
      if (attributeName != null)
      {
        AttributeProperties attributes = this.GetAttributes(path);
        if (attributes != null && attributes.Properties.TryGetValue(attributeName, out attributeProperty))
          return true;
      }
      // On failure the out value is default(Property), whose Value is null.
      attributeProperty = new Property();
      return false;
    }

    private AttributeProperties GetAttributes(string path)
    {
      AttributeProperties attributeProperties = null;
      if (path != null)
        this.AttributeProperties.TryGetValue(path, out attributeProperties);
      return attributeProperties;
    }

    /// <summary>
    /// Stores the given object under path through Add rather than the indexer, then marks the part
    /// dirty for the next flush.
    /// </summary>
    public void SetAttributes(string path, AttributeProperties attributes)
    {
      this.AttributeProperties.Add(path, attributes);
      SetDirty();
    }

    public void SetAttributeValue(string path, UDA uda)
    {
      // Incomplete attributes are ignored: a null path or name, type Other, or a null value leaves
      // the data and the dirty flag unchanged.
      if (path == null || uda.Name == null || (uda.Type == UdaType.Other || uda.DefaultValue == null))
        return;
      AttributeProperties properties;
      if (!this.AttributeProperties.TryGetValue(path, out properties))
      {
        properties = new AttributeProperties();
        // The entry for a path is created on demand with a counter of 0, which the increment below
        // raises to 1.
        this.AttributeProperties[path] = properties;
      }
      properties.Properties[uda.Name] = new Property(uda.DefaultValue, uda.Type, uda.SystemDefined);
      // Bumping the counter after the overwrite lets SetLoadedData see this path as changed when
      // data is reloaded, for example during undo.
      ++properties.ChangeCount;
      SetDirty();
    }

    public void RemoveAttribute(string path, string attributeName)
    {
      // The HasAttributes check returns early on an empty map, after the map has been loaded.
      if (path == null || attributeName == null || !HasAttributes)
        return;
      AttributeProperties properties;
      if (this.AttributeProperties.TryGetValue(path, out properties))
      {
        properties.Properties.Remove(attributeName);
        // A path that becomes empty is dropped entirely instead of being kept with zero
        // attributes; otherwise its counter is bumped.
        if (properties.Properties.Count == 0)
          this.AttributeProperties.Remove(path);
        else
          ++properties.ChangeCount;
        SetDirty();
      }
    }

    public void RemoveAttributes(string path)
    {
      // The part is marked dirty only when an entry for the path was actually removed.
      if (path == null || !HasAttributes || !this.AttributeProperties.Remove(path))
        return;
      SetDirty();
    }

    public void RemoveAllAttributes() => AttributeProperties.Clear();

    public void RemoveInvalidAttributes(string path, IList<string> validAttributes)
    {
      if (path == null || validAttributes == null || !HasAttributes)
        return;
      AttributeProperties properties;
      if (!this.AttributeProperties.TryGetValue(path, out properties))
        return;
      // Invalid names are collected first and removed in a second pass, so the map is not changed
      // while it is being enumerated.
      List<string> stringList = new List<string>();
      foreach (KeyValuePair<string, Property> keyValuePair in properties.Properties)
      {
        if (!validAttributes.Contains(keyValuePair.Key))
          stringList.Add(keyValuePair.Key);
      }
      // When every name is valid there is no counter bump and no dirty mark.
      if (stringList.Count == 0)
        return;
      foreach (string key in stringList)
        properties.Properties.Remove(key);
      if (properties.Properties.Count == 0)
        this.AttributeProperties.Remove(path);
      else
        ++properties.ChangeCount;
      SetDirty();
    }

    public AttributeProperties GetAttributeProperties(string path)
    {
      AttributeProperties properties;
      this.AttributeProperties.TryGetValue(path, out properties);
      // Returns null for an unknown path.
      return properties;
    }

    public override int Count => this.AttributeProperties.Count;

    #region XElement Read/Write Approach
    
    /// <summary>
    /// Read method for XML based organization data
    /// </summary>
    /// <param name="reader"></param>
    public override void Read(IStorageReader reader) => reader.ReadUdas(this);

    /// <summary>
    /// Loads the data into memory.
    /// </summary>
    /// <param name="force">Force the loading process. Otherwise the data stays in memory if already loaded</param>
    public override void Load(bool force = false)
    {
      // Reads when nothing is loaded yet or when force is set; otherwise the in-memory map is
      // kept.
      if (m_AttributeProperties == null | force)
        Read(StorageInOut);
    }
    #endregion

    protected override void DoFlush()
    {
      // Version bookkeeping runs first, then the attributes are written to storage, and the base
      // flush comes last.
      VersionElementWorkflowHandler.Instance.UpdatePartVersionized(this);
      StorageInOut.StoreUdas(this);
      base.DoFlush();
    }

    public override void ChangedDuringUndo()
    {
      base.ChangedDuringUndo();
      // The base undo handling runs first, and then the UDA manager is told to resync with this
      // part.
      UdaService.UndoRedo(this);
    }

    public override bool DeletedDuringUndo()
    {
      // On deletion the manager is notified with null before the base handling runs.
      UdaService.UndoRedo(null);
      return base.DeletedDuringUndo();
    }

    public void SetLoadedData(PEDictionary<string, AttributeProperties> newData, short undoVersion = 0)
    {
      // The previous map is kept so its change counters can be compared after the swap.
      IDictionary<string, AttributeProperties> attributeProperties = m_AttributeProperties;
      m_AttributeProperties = newData ?? new PEDictionary<string, AttributeProperties>();
      this.UndoHistoryVersion = undoVersion;
      // Change events are raised only when undo handling is active and real data was supplied.
      if (!HandleUndo || newData == null)
        return;
      IDeclaration declaration = Declaration;
      foreach (KeyValuePair<string, AttributeProperties> keyValuePair in newData)
      {
        AttributeProperties properties;
        // A path raises a UDAs changed event when it is new or its counter differs, for example an
        // old count of 3 against a loaded count of 4; paths present only in the old map raise
        // nothing, since only newData is iterated.
        if (!attributeProperties.TryGetValue(keyValuePair.Key, out properties) || properties.ChangeCount != keyValuePair.Value.ChangeCount)
          declaration.EventBroker.RaiseChangedEvent(new MemberID(keyValuePair.Key), MemberProperty.UDAs);
      }
    }
  }
}
