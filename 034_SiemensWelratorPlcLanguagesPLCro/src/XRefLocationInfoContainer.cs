/*
 * Holds one cross-reference location for a grid row: its display text, identifiers, access kind,
 * name, operation id and a hidden flag. PSGridObjectBase keeps lists of these, selects one as
 * current and reads its operation id.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid.Enums;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Equals is not overridden, so list lookups compare instances by reference.
  /// </summary>
  public class XRefLocationInfoContainer
  {
    private string m_Location = string.Empty;
    /// <summary>
    /// UID and NetID default to -1 while the string fields default to empty, so an unset id is not
    /// mistaken for id 0.
    /// </summary>
    private int m_UID = -1;
    private int m_NetID = -1;
    private string m_LineID = string.Empty;
    private string m_AccessKind = string.Empty;
    private string m_Name = string.Empty;
    /// <summary>
    /// Defaults to 0. The grid row copies it into its own OperationId, and the Details choice list
    /// derives its marker from it.
    /// </summary>
    private int m_OperationId;
    private bool m_XRefHidden;

    internal bool XRefHidden
    {
      get
      {
        return this.m_XRefHidden;
      }
      set
      {
        this.m_XRefHidden = value;
      }
    }

    internal string Name
    {
      get
      {
        return this.m_Name;
      }
      set
      {
        this.m_Name = value;
      }
    }

    internal string AccessKind
    {
      get
      {
        return this.m_AccessKind;
      }
      set
      {
        this.m_AccessKind = value;
      }
    }

    internal string LineID
    {
      get
      {
        return this.m_LineID;
      }
      set
      {
        this.m_LineID = value;
      }
    }

    internal int NetID
    {
      get
      {
        return this.m_NetID;
      }
      set
      {
        this.m_NetID = value;
      }
    }

    internal int UID
    {
      get
      {
        return this.m_UID;
      }
      set
      {
        this.m_UID = value;
      }
    }

    internal string Location
    {
      get
      {
        return this.m_Location;
      }
      set
      {
        this.m_Location = value;
      }
    }

    internal int OperationId
    {
      get
      {
        return this.m_OperationId;
      }
      set
      {
        this.m_OperationId = value;
      }
    }
  }
}
