/*
 * Collects one reference's UId, operand ref id, display name, conversion type and layer through
 * the exchange Add methods, and holds ident data set by the ident mapping. Create builds the model
 * reference from a supplied factory; FlushData then hands it the ident data, if set, and the UId,
 * if set, while Purge drops the data container and the model reference. Each step chains results
 * with &&, so a step stops forwarding once an earlier check or call has failed.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
  using Interfaces.ExchangeInterface.Exchange;
  using PlcLanguages.FLGraphicEditor;
  using Serialization.DataContainer.Current;
  using Serialization.ExchangeInterface.Current;
  using Serialization.Feedback.Interface;
  using System;
  using System.Diagnostics;
  using DOLInternal.IdentDataEOM.IdentData;
  using Interface;

  [DebuggerDisplay("UId={ReferenceData.UId ?? 0}, RefId={ReferenceData.RefId ?? 0}, DisplayName={ReferenceData.DisplayString ?? \"\"}, {GetType().FullName}")]
  internal class ReferenceToEOM : IExchangeReferenceCurrent, IFlushDataToEOM, IUpdateDataToEOM, IPurgeDataToEOM, ICreateExchangeToDecorateToEOM, IdentToIdentData.Interface.IIdentToIdentDataInReference
  {
    #region Construction

    /// <summary>
    /// Both arguments are required; the factory is only stored until Create calls it.
    /// </summary>
    public ReferenceToEOM(NetToEOM netToEOM, Func<IExchangeReferenceEOM> createExchangeReference)
    {
      if (netToEOM == null)
      {
        throw new ArgumentNullException("netToEOM");
      }
      if (createExchangeReference == null)
      {
        throw new ArgumentNullException("createExchangeReference");
      }

      m_NetToEOM = netToEOM;
      m_CreateReferenceExchangeToDecorate = createExchangeReference;
    }

    #endregion

    #region Properties

    private ReferenceDataCurrent ReferenceData
    {
      get
      {
        return m_ReferenceData;
      }
    }

    /// <summary>
    /// Reads and writes the same RefId that AddIdentRefId sets, so whichever runs last wins.
    /// </summary>
    int? IdentToIdentData.Interface.IIdentToIdentDataInReference.OperandRefId
    {
      get
      {
        return ReferenceData.RefId;
      }
      set
      {
        ReferenceData.RefId = value;
      }
    }

    FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM
      IdentToIdentData.Interface.IIdentToIdentDataInReference.IdentData
    {
      get
      {
        return m_IdentData;
      }
      set
      {
        m_IdentData = value;
      }
    }

    int? IdentToIdentData.Interface.IIdentToIdentDataInReference.UId
    {
      get
      {
        return ReferenceData.UId;
      }
    }

    #endregion

    #region Methods

    protected virtual bool FlushData()
    {
      bool result = true;

      // Only logs when the data is gone; the UId check further down is then skipped.
      if (ReferenceData == null)
      {
        ErrorFeedbackExtension
          .LogReferenceError(m_NetToEOM.Dependency.ErrorFeedback, ErrorKind.ReferenceDoesNotExist,
            null);
        result = false;
      }

      // Without a model reference, from a skipped Create or a Purge, nothing is forwarded and the
      // result stays as the data check left it.
      if (m_ReferenceExchangeToDecorate != null)
      {
        if (m_IdentData != null)
        {
          // Because of &&, a false result from the missing-data check or from AddIdentData skips
          // the later call; for example with the data gone, AddIdentData is not called even when
          // ident data is set.
          result = result && m_ReferenceExchangeToDecorate.AddIdentData(m_IdentData);
        }
        if (ReferenceData != null && ReferenceData.UId != null)
          result = result && m_ReferenceExchangeToDecorate.AddUId(ReferenceData.UId.Value);
      }

      return result;
    }

    protected virtual bool UpdateData()
    {
      return true;
    }

    protected virtual bool Purge()
    {
      bool result = true;

      m_ReferenceData = null;
      m_ReferenceExchangeToDecorate = null;

      return result;
    }

    #endregion

    #region <!-- IExchangeReference-->
    public bool AddUId(int uId)
    {
      m_ReferenceData.UId = uId;
      return true;
    }

    public bool AddIdentRefId(int refId)
    {
      m_ReferenceData.RefId = refId;
      return true;
    }

    public bool AddDisplayName(string displayString)
    {
      m_ReferenceData.DisplayString = displayString;
      return true;
    }

    public bool AddConversionType(PlcLanguages.FLGraphicEditor.ConversionType conversionType)
    {
      m_ReferenceData.ConversionType = conversionType;
      return true;
    }

    public bool AddLayer(PlcLanguages.FLGraphicEditor.ElementLayer layer)
    {
      m_ReferenceData.Layer = layer;
      return true;
    }

    #endregion

    bool IUpdateDataToEOM.UpdateData()
    {
      bool result = true;

      // With result true, && gives exactly the virtual method's result.
      return result && UpdateData();
    }

    bool IFlushDataToEOM.FlushData()
    {
      bool result = true;

      return result && FlushData();
    }

    bool IPurgeDataToEOM.Purge()
    {
      bool result = true;

      return result && Purge();
    }

    bool ICreateExchangeToDecorateToEOM.Create()
    {
      bool result = true;

      // Each call runs the factory again and replaces the model reference; the method always
      // reports true.
      m_ReferenceExchangeToDecorate = m_CreateReferenceExchangeToDecorate();

      return result;
    }

    private NetToEOM m_NetToEOM;
    private IExchangeReferenceEOM m_ReferenceExchangeToDecorate;
    private Func<IExchangeReferenceEOM>
      m_CreateReferenceExchangeToDecorate;
    private IIdentDataEOM m_IdentData;
    /// <summary>
    /// Created with the object so the Add methods can write at once; Purge sets it to null, which
    /// FlushData then reports as a missing reference.
    /// </summary>
    private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();
  }
}
