/*
 * Collects the settings of one diagram part through the exchange Add methods into a part data
 * container, then writes them to a model part built by a supplied factory. A caller fills the
 * container, has Create build the model part, calls FlushData to forward UId, ENO flag, comment
 * id, template settings, equation and pin negation and visibility, and finally calls Purge to drop
 * the container and the factory. The ident mapping interface reads the part's UId and can read or
 * replace the whole container. Every Add method returns true; only the flush reports failure, as
 * the combined result of the model part's own Add calls.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
  using Serialization.DataContainer.Current;
  using Serialization.DataContainer.Current.Connection;
  using Serialization.DataContainer.Current.TemplateVariable;
  using Serialization.ExchangeInterface.Current;
  using Serialization.Feedback.Interface;
  using System;
  using System.Diagnostics;
  using Interfaces.ExchangeInterface.Exchange;
  using Interface;
  using PlcLanguages.FLGraphicEditor;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  /// <summary>
  /// The debugger shows 0 for a missing UId and an empty text for a missing gate instead of null.
  /// </summary>
  [DebuggerDisplay("UId={PartData.UId ?? 0}, Gate={PartData.Gate ?? \"\"}, {GetType().FullName}")]
  internal class PartToEOM : IExchangePartCurrent, IFlushDataToEOM, IUpdateDataToEOM, IPurgeDataToEOM, ICreateExchangeToDecorateToEOM, IdentToIdentData.Interface.IIdentToIdentDataInPart
  {
    #region Construction

    /// <summary>
    /// Both arguments are required and are checked here; the factory is only stored and is not
    /// called until Create.
    /// </summary>
    public PartToEOM(NetToEOM netToEOM, Func<Interfaces.ExchangeInterface.Exchange.IExchangePartEOM> createExchangePart)
    {
      if (netToEOM == null)
      {
        throw new ArgumentNullException("netToEOM");
      }
      if (createExchangePart == null)
      {
        throw new ArgumentNullException("createExchangePart");
      }

      m_NetToEOM = netToEOM;
      m_CreateExchangePart = createExchangePart;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Protected so derived converters can read or swap the container that the Add methods fill and
    /// FlushData reads.
    /// </summary>
    protected PartDataCurrent PartData
    {
      get
      {
        return m_PartData;
      }
      set
      {
        m_PartData = value;
      }
    }

    /// <summary>
    /// Holds null until Create has run; FlushData writes through it.
    /// </summary>
    protected IExchangePartEOM ExchangePart
    {
      get
      {
        return m_ExchangePart;
      }
    }

    /// <summary>
    /// Gives access to the net's dependencies, such as the error feedback that FlushData logs to.
    /// </summary>
    protected NetToEOM NetToEOM
    {
      get
      {
        return m_NetToEOM;
      }
    }

    int? IdentToIdentData.Interface.IIdentToIdentDataInPart.UId
    {
      get
      {
        return PartData.UId;
      }
    }

    /// <summary>
    /// Lets the ident mapping replace the container, so data added before the swap is no longer the
    /// data that gets flushed.
    /// </summary>
    PartDataCurrent IdentToIdentData.Interface.IIdentToIdentDataInPart.PartData
    {
      get
      {
        return PartData;
      }
      set
      {
        PartData = value;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Base hook with nothing to update; derived converters may override it and report failure.
    /// </summary>
    protected virtual bool UpdateData()
    {
      return true;
    }

    protected virtual bool FlushData()
    {
      bool result = true;

      // Checks the factory, not the created part; after Purge the factory is null, so this logs
      // and flags failure and stops the flush.
      if (m_CreateExchangePart == null)
      {
        ErrorFeedbackExtension
          .LogPartError(NetToEOM.Dependency.ErrorFeedback, ErrorKind.PartDoesNotExist, null);
        result = false;
        return result;
      }

      // Scalar values are only forwarded when set, so an unset UId, ENO flag or comment id leaves
      // the model part untouched. The &= form evaluates every call, so all later settings are
      // still sent after one fails, and the flush reports false if any call failed.
      if (m_PartData.UId != null)
        result &= m_ExchangePart.AddUId(m_PartData.UId.Value);
      if (m_PartData.DisableENO != null)
        result &= m_ExchangePart.AddDisableENO(m_PartData.DisableENO.Value);
      if (m_PartData.CommentId != null)
        result &= m_ExchangePart.AddCommentId(m_PartData.CommentId.Value);
      if (m_PartData.TemplateTypes != null)
      {
        foreach (TemplateTypeCurrent templateVariableType in m_PartData.TemplateTypes)
        {
          // The model part gets a type text: the type name when it has visible characters,
          // otherwise the TypeClass value as text; for example a blank or whitespace name falls
          // back to the type class.
          ISplSwType type = templateVariableType.Type;
          string typeDescription = !string.IsNullOrWhiteSpace(type.Name)
            ? type.Name
            : type.TypeClass.ToString();
          result &= m_ExchangePart.AddTemplateType(templateVariableType.Name,
            typeDescription, templateVariableType.Auto);
        }
      }
      if (m_PartData.TemplateCardinalities != null)
      {
        foreach (TemplateCardinalityCurrent templateCardinality in m_PartData.TemplateCardinalities)
        {
          result &= m_ExchangePart.AddTemplateCardinality(templateCardinality.Name,
            templateCardinality.Cardinality);
        }
      }
      if (m_PartData.TemplateOperations != null)
      {
        foreach (TemplateOperationCurrent templateOperation in m_PartData.TemplateOperations)
        {
          result &= m_ExchangePart.AddTemplateOperation(templateOperation.Name,
            templateOperation.Operation);
        }
      }
      if (m_PartData.Equation != null)
      {
        result &= m_ExchangePart.AddEquation(m_PartData.Equation.Equation);
      }
      if (m_PartData.NegatedConnections != null)
      {
        foreach (ConnectionToPartDataCurrent negation in m_PartData.NegatedConnections)
        {
          // Pins of a call part's parameter go through the call-part interface, so the model part
          // must then implement IExchangeCallPartEOM; all other pins use the plain connection
          // method.
          if (negation is ConnectionToCallPartParameterDataCurrent)
            result &=
              ((IExchangeCallPartEOM)m_ExchangePart).AddNegationForParameterConnection(negation
                .ConnectionName);
          else
            result &= m_ExchangePart.AddNegationForConnection(negation.ConnectionName);
        }
      }
      if (m_PartData.InvisibleConnections != null)
      {
        foreach (ConnectionToPartDataCurrent invisible in m_PartData.InvisibleConnections)
        {
          if (invisible is ConnectionToCallPartParameterDataCurrent)
            result &=
              ((IExchangeCallPartEOM)m_ExchangePart).AddInvisibleForParameterConnection(invisible
                .ConnectionName);
          else
            result &= m_ExchangePart.AddInvisibleForConnection(invisible.ConnectionName);
        }
      }

      return result;
    }

    protected virtual bool Purge()
    {
      bool result = true;

      m_PartData = null;
      m_CreateExchangePart = null;

      return result;
    }

    protected virtual void Create()
    {
      // Calls the factory each time it runs, so a second call replaces the earlier model part.
      m_ExchangePart = m_CreateExchangePart();
    }

    #endregion

    #region <!-- IExchangePart -->
    public bool AddUId(int uId)
    {
      // Each scalar Add overwrites the stored value, so the last call wins; for example AddUId(3)
      // then AddUId(7) flushes UId 7.
      m_PartData.UId = uId;
      return true;
    }

    public bool AddGate(string gate)
    {
      m_PartData.Gate = gate;
      return true;
    }

    public bool AddDisableENO(bool disableENO)
    {
      m_PartData.DisableENO = disableENO;
      return true;
    }

    public bool AddCommentId(int commentId)
    {
      m_PartData.CommentId = commentId;
      return true;
    }

    public bool AddTemplateCardinality(string variableName, int cardinality)
    {
      // Each list Add puts one new entry into the container's list and expects that list to exist.
      m_PartData.TemplateCardinalities.Add(new TemplateCardinalityCurrent
      {
        Cardinality = cardinality,
        Name = variableName
      });
      return true;
    }

    public bool AddTemplateOperation(string variableName, string operation)
    {
      m_PartData.TemplateOperations.Add(new TemplateOperationCurrent
      {
        Operation = operation,
        Name = variableName
      });
      return true;
    }

    public bool AddTemplateType(string variableName, ISplSwType ost,
      bool isAuto)
    {
      m_PartData.TemplateTypes.Add(new TemplateTypeCurrent
      {
        Type = ost,
        Name = variableName,
        Auto = isAuto
      });
      return true;
    }

    public bool AddEquation(bool valid, string equation)
    {
      m_PartData.Equation = new EquationContainerCurrent
      {
        Equation = equation,
        Valid = valid
      };
      return true;
    }

    public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
    {
      m_PartData.ViewInfo = new ViewInfoDataCurrent
      {
        Start = start,
        Heigth = heigth,
        Width = width,
        XPos = xpos,
        YPos = ypos
      };
      return true;
    }

    public bool AddNegationForConnection(string pinName)
    {
      m_PartData.NegatedConnections.Add(new ConnectionToPartDataCurrent
      {
        ConnectionName = pinName
      });
      return true;
    }

    public bool AddInvisibleForConnection(string pinName)
    {
      m_PartData.InvisibleConnections.Add(new ConnectionToPartDataCurrent
      {
        ConnectionName = pinName
      });
      return true;
    }

    public bool AddLayer(ElementLayer layer)
    {
      m_PartData.Layer = layer;
      return true;
    }

    public bool AddCommentString(string comment)
    {
      m_PartData.CommentString = comment;
      return true;
    }
    #endregion

    bool IUpdateDataToEOM.UpdateData()
    {
      bool result = true;

      // The non-short-circuit & always runs the virtual method, and since result starts true the
      // outcome is that method's own result.
      return result & UpdateData();
    }

    bool IFlushDataToEOM.FlushData()
    {
      bool result = true;

      return result & FlushData();
    }

    bool IPurgeDataToEOM.Purge()
    {
      bool result = true;

      return result & Purge();
    }

    bool ICreateExchangeToDecorateToEOM.Create()
    {
      bool result = true;

      // Reports true regardless of what the factory returns.
      Create();

      return result;
    }

    private NetToEOM m_NetToEOM;
    private IExchangePartEOM m_ExchangePart;

    private Func<Interfaces.ExchangeInterface.Exchange.IExchangePartEOM>
      m_CreateExchangePart;
    /// <summary>
    /// Created with the object so Add calls work right after construction; Purge sets it to null.
    /// </summary>
    private PartDataCurrent m_PartData = new PartDataCurrent();
  }
}
