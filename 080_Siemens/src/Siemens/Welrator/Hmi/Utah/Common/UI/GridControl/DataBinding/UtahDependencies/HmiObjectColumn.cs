using System;
using System.Collections.Specialized;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
  /// <summary>
  /// Hmi objects specific column definition
  /// </summary>
  public class HmiObjectColumn
  {
    /// <summary>
    /// Where a column is used (the text view maps its columns by it); no caller names a use.
    /// </summary>
    public enum UsageContext
    {
    }

    /// <summary>
    /// Column identifier, which serves as key for resource strings
    /// </summary>
    private string columnIdentifier;
    /// <summary>
    /// Property to show
    /// </summary>
    private string propertyName;
    /// <summary>
    /// Column width in Pixels
    /// </summary>
    int width;
    /// <summary>
    /// Item strings to show instead of original property value
    /// </summary>
    private ItemHashtable itemHash;

    /// <summary>
    /// handy access to referred properties
    /// </summary>
    private System.Collections.IList referredPropertyNames;

    /// <summary>
    /// referred property link which links a property name to its (list of) affected own 
    /// property name
    /// </summary>
    /// <remarks>
    /// not the 'opposite' of referredPropertyNames
    /// </remarks>
    private System.Collections.IDictionary referredProperty2Property;

    /// <summary>
    /// False until ReferredProperty2Property builds the map; ReferredPropertyNames' setter resets
    /// it so the map is rebuilt.
    /// </summary>
    private bool referredProperty2PropertyTransformed;

    /// <summary>
    /// Visible / invisible column
    /// </summary>
    private bool hidden;

    /// <summary>
    /// Create an object column
    /// </summary>
    /// <param name="columnIdentifier">Identifier of the column, ie. the key of a resource string</param>
    /// <param name="propertyName">Property of an Hmi object to show</param>
    /// <param name="itemHash">Item strings to show instead of original property value</param>
    /// <param name="referredNames">referred properties which affect the value this column is bound to</param>
    /// <param name="width">Width of the column in pixels</param>
    /// <param name="hidden">Hide the column header?</param>
    public HmiObjectColumn(string columnIdentifier, string propertyName, ItemHashtable itemHash, 
      string referredNames, int width, bool hidden)
    {
      this.columnIdentifier = columnIdentifier;
      this.propertyName     = propertyName;
      this.itemHash         = itemHash;
      this.width            = width;
      this.hidden           = hidden;
      // Example: "TextList.Text, Name" splits into "TextList.Text" and " Name"; spaces are trimmed
      // later in TransformProperty2Property.
      if ((referredNames != null) && (0 < referredNames.Length))
      {
        this.referredPropertyNames = referredNames.Split(new char[]{','});
      }
      // The link map is built lazily on first access, not here.
      this.referredProperty2PropertyTransformed = false;
    }

    /// <summary>
    /// Create an object column
    /// </summary>
    /// <param name="columnIdentifier">Identifier of the column, ie. the key of a resource string</param>
    /// <param name="propertyName">Property of an Hmi object to show</param>
    /// <param name="hidden">Hide the column header?</param>
    public HmiObjectColumn(string columnIdentifier, string propertyName, bool hidden)
      : this(columnIdentifier, propertyName, null, null, 100, hidden)
    {
      // place holder
    }

    /// <summary>
    /// Create an object column
    /// </summary>
    /// <param name="columnIdentifier">Identifier of the column, ie. the key of a resource string</param>
    /// <param name="propertyName">Property of an Hmi object to show</param>
    /// <param name="referredNames">referred properties which affect the value this column is bound to</param>
    /// <param name="width">Width of the column in pixels</param>
    public HmiObjectColumn(string columnIdentifier, string propertyName, ItemHashtable itemHash,
      string referredNames, int width)
      : this(columnIdentifier, propertyName, itemHash, referredNames, width, false)
    {
      // place holder
    }

    /// <summary>
    /// Create an object column
    /// </summary>
    /// <param name="columnIdentifier">Identifier of the column, ie. the key of a resource string</param>
    /// <param name="propertyName">Property of an Hmi object to show</param>
    /// <param name="referredNames">referred properties which affect the value this column is bound to</param>
    public HmiObjectColumn(string columnIdentifier, string propertyName, ItemHashtable itemHash, 
        string referredNames)
      : this(columnIdentifier, propertyName, itemHash, referredNames, 100)
    {
      // place holder
    }

    /// <summary>
    /// Create an object column
    /// </summary>
    /// <param name="columnIdentifier">Identifier of the column, ie. the key of a resource string</param>
    /// <param name="propertyName">Property of an Hmi object to show</param>
    /// <param name="itemHash">Item strings to show instead of original property value</param>
    public HmiObjectColumn(string columnIdentifier, string propertyName, ItemHashtable itemHash)
      : this(columnIdentifier, propertyName, itemHash, null)
    {
      // place holder
    }

    /// <summary>
    /// Create an object column
    /// </summary>
    /// <param name="columnIdentifier">Identifier of the column, ie. the key of a resource string</param>
    /// <param name="propertyName">Property of an Hmi object to show</param>
    public HmiObjectColumn(string columnIdentifier, string propertyName)
      : this(columnIdentifier, propertyName, null)
    {
      // place holder
    }

    /// <summary>
    /// Handy access to member for users below OBAccess
    /// </summary>
    public int Width
    {
      get
      {
        return width;
      }
    }


    #region Public members for model access

    /// <summary>
    /// The column identifier is a key that can be used for resource strings
    /// </summary>
    /// <remarks>
    /// Don't use this to hard code header text for a column!
    /// </remarks>
    public string ColumnIdentifier
    {
      get
      {
        return columnIdentifier;
      }
    }

    /// <summary>
    /// Property of an Hmi object to show
    /// </summary>
    public string PropertyName
    {
      get
      {
        return propertyName;
      }
    }

    public ItemHashtable ItemHash
    {
      get
      {
        return itemHash;
      }
    }

    /// <summary>
    /// Handy access to referred names. 
    /// </summary>
    /// <remarks>
    /// Use this Method to declare additional property names, which content if column
    /// depend on. If change to value within these 'referred' property occurs column
    /// content will be updated.
    /// </remarks>
    public System.Collections.IList ReferredPropertyNames
    {
      get
      {
        return this.referredPropertyNames; 
      }
      set
      {
        // The link map is rebuilt on next access, so a new list takes effect.
        this.referredPropertyNames = value;
        this.referredProperty2PropertyTransformed = false;
      }
    }

    /// <summary>
    /// Handy access to referred names. 
    /// </summary>
    /// <remarks>
    /// Use this Method to declare additional property names, which content if column
    /// depend on. If change to value within these 'referred' property occurs column
    /// content will be updated.
    /// </remarks>
    public System.Collections.IDictionary ReferredProperty2Property
    {
      get
      {
        if (!this.referredProperty2PropertyTransformed)
        {
          // Built once and cached; null when no usable referred names are set.
          this.referredProperty2Property = this.TransformProperty2Property(this.referredPropertyNames);
          this.referredProperty2PropertyTransformed = true;
        }
        return this.referredProperty2Property; 
      }
    }

    /// <summary>
    /// Hides and unhides the column
    /// </summary>
    public bool Hidden
    {
      get
      {
        return this.hidden;
      }
      set
      {
        this.hidden = value;
      }
    }
    #endregion

    #region helper methods
    /// <summary>
    /// dynamically creates property2property links based on propertyName
    /// </summary>
    /// <param name="monitoredProperties">list of monitored properties</param>
    /// <returns>property to property links or null</returns>
    private System.Collections.IDictionary TransformProperty2Property(
      System.Collections.IList monitoredProperties)
    {
      if ((monitoredProperties != null) && (0 < monitoredProperties.Count))
      {
        System.Collections.IDictionary ownProperties = new ListDictionary();
        string ownProperty = null;
        string referredProperty = null;
        foreach (object o in monitoredProperties)
        {
          // Entries must be strings; any other element type throws InvalidCastException here.
          string monitoredProperty = ((string)o).Trim();
          if (0 < monitoredProperty.Length)
          {
            // Split at the first dot only. "TextList.Text" links own property "TextList" to
            // referred "Text"; "Text" alone links this column's own property to "Text".
            string[] relevantProperties = monitoredProperty.Split(new char[]{'.'}, 2);
            if (1 == relevantProperties.Length)
            {
              ownProperty = this.propertyName;
              referredProperty = relevantProperties[0];
            }
            else if (2 == relevantProperties.Length)
            {
              ownProperty = relevantProperties[0];
              referredProperty = relevantProperties[1];
            }
            else
            {
              // Split with count 2 returns one or two parts, so this branch does not run for
              // non-empty input.
              continue;
            }
            this.AddProperty2Property(ref ownProperties, ownProperty, referredProperty);
          }
        }
        if (0 < ownProperties.Count)
        {
          // Every non-empty map also ties the column's own property to "Name", so a rename of the
          // referred object refreshes the cell.
          this.AddProperty2Property(ref ownProperties, this.propertyName, "Name");
          return ownProperties;
        }
      }
      return null;
    }

    /// <summary>
    /// Example: adding ("TextList","Text") twice leaves a single "Text" in the list under
    /// "TextList".
    /// </summary>
    private void AddProperty2Property(ref System.Collections.IDictionary ownProperties, 
      string ownProperty, string referredProperty)
    {
      System.Collections.IList referredProperties = ownProperties[ownProperty] as System.Collections.IList;
      if (referredProperties == null)
      {
        // The lists are StringCollections, so callers can test them with IList.Contains on
        // property names.
        referredProperties = new System.Collections.Specialized.StringCollection() as System.Collections.IList;
        ownProperties.Add(ownProperty, referredProperties);
      }
      if (!referredProperties.Contains(referredProperty))
      {
        referredProperties.Add(referredProperty);
      }
    }
    #endregion
  }
}
