namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Impl
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;

  #region Internals

  /// <summary>
  /// DTO for passing call update configuration.
  /// </summary>
  internal class CallUpdateConfiguration: ICallUpdateConfiguration
  {
    #region Private

    /// <summary>
    /// Defaults to true, so a configuration built without setting this flag still processes the
    /// call update request.
    /// </summary>
    private bool m_ProcessCallUpdateRequest = true;
    /// <summary>
    /// The remaining flags default to false until a caller sets them; AddActualValues and
    /// ModifyTemplateValuesDisplayedToTheUser below default to true.
    /// </summary>
    private bool m_AutoDelete;
    private bool m_DeleteActualValues;
    private bool m_Force;
    private bool m_UpdateInstanceDB;
    /// <summary>
    /// Defaults to true together with the processing flag, so a bare instance adds actual values
    /// unless told otherwise.
    /// </summary>
    private bool m_AddActualValues = true;
    /// <summary>
    /// Also defaults to true; the factory sets it false only for LREF on a locked library instance
    /// without forced update.
    /// </summary>
    private bool m_ModifyTemplateValuesDisplayedToTheUser = true;

    #endregion

    #region ICallUpdateConfiguration

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter AutoDelete by default.
    /// </summary>
    public bool AutoDelete
    {
      get
      {
        return m_AutoDelete;
      }

      set
      {
        m_AutoDelete = value;
      }
    }

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter DeleteActualValues by default.
    /// </summary>
    public bool DeleteActualValues
    {
      get
      {
        return m_DeleteActualValues;
      }

      set
      {
        m_DeleteActualValues = value;
      }
    }

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter Force by default.
    /// </summary>
    public bool Force
    {
      get
      {
        return m_Force;
      }

      set
      {
        m_Force = value;
      }
    }

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter ProcessCallUpdateRequest by default.
    /// </summary>
    public bool ProcessCallUpdateRequest
    {
      get
      {
        return m_ProcessCallUpdateRequest;
      }

      set
      {
        m_ProcessCallUpdateRequest = value;
      }
    }

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter UpdateInstanceDB by default.
    /// </summary>
    public bool UpdateInstanceDB
    {
      get
      {
        return m_UpdateInstanceDB;
      }

      set
      {
        m_UpdateInstanceDB = value;
      }
    }

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter AddActualValues by default.
    /// </summary>
    public bool AddActualValues
    {
      get
      {
        return m_AddActualValues;
      }

      set
      {
        m_AddActualValues = value;
      }
    }

    /// <summary>
    /// Gets or sets true, if the call update of FlD network should 
    /// set the parameter ModifyTemplateValuesDisplayedToTheUser by default.
    /// </summary>
    public bool ModifyTemplateValuesDisplayedToTheUser
    {
      get
      {
        return m_ModifyTemplateValuesDisplayedToTheUser;
      }

      set
      {
        m_ModifyTemplateValuesDisplayedToTheUser = value;
      }
    }

    #endregion

  }

  #endregion
}
