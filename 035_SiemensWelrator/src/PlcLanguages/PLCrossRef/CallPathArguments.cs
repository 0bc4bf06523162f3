using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Defines Arguments for NotifyCallPath-Event.
  /// </summary>
  [PublicUse]
  public class CallPathArguments : EventArgs
  {
    /// <summary>
    /// The three arrays are set independently and are not checked for equal length or null.
    /// </summary>
    private ICoreObject[] m_CoreObject;
    private string[] m_NetId;
    private string[] m_UId;

    /// <summary>
    /// List of Core-Objects that contain the statements required to compose the local call chain.
    /// </summary>
    public ICoreObject[] CoreObject
    {
      get
      {
        return this.m_CoreObject;
      }
      set
      {
        // The array is stored by reference, so the caller and the handlers share it.
        this.m_CoreObject = value;
      }
    }

    /// <summary>
    /// List of Network-ids of the object containing the statements in the call chain.
    /// </summary>
    public string[] NetId
    {
      get
      {
        return this.m_NetId;
      }
      set
      {
        this.m_NetId = value;
      }
    }

    /// <summary>
    /// List of UIDs of the statements contained in the call chain.
    /// </summary>
    public string[] UId
    {
      get
      {
        return this.m_UId;
      }
      set
      {
        this.m_UId = value;
      }
    }
  }
}
