using System;

namespace Siemens.Welrator.Safety.Printing.FHwcn {
  /// <summary>
  /// The class stores information to one element, which should be printed.
  /// </summary>
  public class PrintElement : Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement, IPrintData {
    private string m_PrintId;
    private string m_Key;
    private string m_Value;
    private object m_Object;

    /// <summary>
    /// Values are stored as given, null included; only the Key and Value getters replace null or
    /// empty with "--".
    /// </summary>
    public PrintElement( string printId, string key, string val, object obj ) {
      m_PrintId = printId;
      m_Key = key;
      m_Value = val;
      m_Object = obj;
    }

    #region Overridden methods
    /// <summary>
    /// Compares this print element with another object.
    /// </summary>
    /// <returns>True if the other object is a print element with the same content.</returns>
    public override bool Equals( object obj ) {
      // Equality uses the stored fields, so a null key and an empty key are not equal, even though
      // both read back as "--".
      PrintElement pe = obj as PrintElement;
      if (null == pe) {
        return false;
      }

      if ( m_PrintId != pe.m_PrintId ) {
        return false;
      }
      if ( m_Key != pe.m_Key ) {
        return false;
      }
      if ( m_Value != pe.m_Value ) {
        return false;
      }
      if ( m_Object != null && pe.m_Object == null ) {
        return false;
      }
      if ( m_Object == null && pe.m_Object != null ) {
        return false;
      }
      if ( m_Object == null && pe.m_Object == null ) {
        return true;
      }

      // Only consider the special case for string array
      string[] ownObjData = m_Object as string[];
      string[] otherObjData = pe.m_Object as string[];
      if ( ownObjData == null && otherObjData != null ) {
        return false;
      }
      if ( ownObjData != null && otherObjData == null ) {
        return false;
      }
      if ( ownObjData == null && otherObjData == null ) {
        return true;
      }
      if ( ownObjData.Length != otherObjData.Length ) {
        return false;
      }
      for ( int i = 0; i < ownObjData.Length; i++ ) {
        if ( ownObjData[i] != otherObjData[i] ) {
          return false;
        }
      }

      return true;
    }

    public override int GetHashCode() {
      // Uses the stored string fields, so two elements that are equal by Equals have the same hash code.
      unchecked {
        int hash = 17;
        hash = hash * 31 + (m_PrintId == null ? 0 : m_PrintId.GetHashCode());
        hash = hash * 31 + (m_Key == null ? 0 : m_Key.GetHashCode());
        hash = hash * 31 + (m_Value == null ? 0 : m_Value.GetHashCode());
        return hash;
      }
    }

    /// <summary>
    /// toString Methode
    /// </summary>
    /// <returns>The string content of the PrintElement.</returns>
    public override string ToString() {
      return string.Format("PrintElement Id={0};Key={1};Value={2}", m_PrintId ?? "Null", m_Key ?? "Null", m_Value ?? "Null");
    }
    #endregion

    #region Interface IPrintElement

    /// <summary>
    /// Represents item's identity. Can be used by the presentation client. Whether this value should be localized and which resource file is used is defined by the presentation client.
    /// </summary>
    public string PrintId {
      get { return m_PrintId; }
      set { m_PrintId = value; }
    }

    /// <summary>
    /// lible to display or print.
    /// </summary>
    public string Key {
      get {
        // Null and empty both read back as "--".
        return string.IsNullOrEmpty(m_Key) ? "--" : m_Key;
      }
      set { m_Key = value; }
    }

    /// <summary>
    /// value.
    /// </summary>
    public string Value {
      get {
        return string.IsNullOrEmpty(m_Value) ? "--" : m_Value;
      }
      set { m_Value = value; }
    }

    /// <summary>
    /// object to be displayed or printed . 
    /// </summary>
    public Object Object {
      get {
        return m_Object;
      }
      set { m_Object = value; }
    }

    /// <summary>
    /// object to be displayed or printed. If a value is a string array.
    /// </summary>
    public string[] StringData {
      get {
        // Returns null when the extra object is missing or is not a string array.
        string[] result = m_Object as string[];
        return result;
      }
    }


    #endregion

  }
}
