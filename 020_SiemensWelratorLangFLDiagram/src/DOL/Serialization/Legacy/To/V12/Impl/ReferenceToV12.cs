/*
 * Adapts the V14 reference interface onto a V12 exchange reference. Each Add method only stores
 * its value in a ReferenceDataV14 and returns true. UpdateAndFlushData validates the container and
 * then forwards only the values that were set, so nothing reaches V12 before the flush.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using DataContainer = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using ExchangeInterface = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using FLGraphicEditor = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

using Serialization = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using SerializationV14 = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;


internal class ReferenceToV12 : BaseToV12, SerializationV14.IExchangeReferenceV14, IUpdateAndFlushData
{
    Serialization.IExchangeReferenceV12 m_ExchangeReference;
    /// <summary>
    /// Buffer for all values; repeated Add calls overwrite, so the last value before the flush is
    /// the one sent.
    /// </summary>
    DataContainer.ReferenceDataV14 m_ReferenceData = new DataContainer.ReferenceDataV14();

    public ReferenceToV12(Serialization.IExchangeReferenceV12 exchangeReference, Dependency.IDependencyV12 dependency) : base(dependency)
    {
        if (exchangeReference == null) throw new ArgumentNullException("exchangeReference");
        m_ExchangeReference = exchangeReference;
    }

    #region --- IExchangeReferenceV12 ---

    public bool AddUId(int uId)
    {
        var success = true;
        m_ReferenceData.UId = uId;
        return success;
    }

    public bool AddIdentRefId(int refId)
    {
        var success = true;
        m_ReferenceData.RefId = refId;
        return success;
    }

    public bool AddDisplayName(string displayString)
    {
        var success = true;
        m_ReferenceData.DisplayString = displayString;
        return success;
    }

    public bool AddConversionType(FLGraphicEditor.ConversionType conversionType)
    {
        var success = true;
        m_ReferenceData.ConversionType = conversionType;
        return success;
    }

    public bool AddLayer(FLGraphicEditor.ElementLayer layer)
    {
        var success = true;
        m_ReferenceData.Layer = layer;
        return success;
    }

    #endregion


    #region --- IUpdateAndFlushData ---

    /// <summary>
    /// Values go out in the order conversion type, display name, layer, ref id, UId, regardless of
    /// the order they were added. Each forward is attempted even if an earlier one failed, and the
    /// result is false if any failed.
    /// </summary>
    bool IUpdateAndFlushData.UpdateAndFlushData()
    {
        var success = true;

        m_ReferenceData.CheckConsistency();

        if (m_ReferenceData.ConversionType.HasValue)
        {
            success &= m_ExchangeReference.AddConversionType(m_ReferenceData.ConversionType.Value);
        }

        // A null or empty display string is skipped, so an explicitly empty name never reaches
        // V12.
        if (!string.IsNullOrEmpty(m_ReferenceData.DisplayString))
        {
            success &= m_ExchangeReference.AddDisplayName(m_ReferenceData.DisplayString);
        }

        if (m_ReferenceData.Layer.HasValue)
        {
            success &= m_ExchangeReference.AddLayer(m_ReferenceData.Layer.Value);
        }

        if (m_ReferenceData.RefId.HasValue)
        {
            success &= m_ExchangeReference.AddIdentRefId(m_ReferenceData.RefId.Value);
        }

        if (m_ReferenceData.UId.HasValue)
        {
            success &= m_ExchangeReference.AddUId(m_ReferenceData.UId.Value);
        }

        return success;
    }

    #endregion


}

}
