/*
 * Adapts a V12 call-part writer onto a V11 call-part exchange object. The V12 Add methods only
 * buffer values, either in the shared part data of the base class or in a local CallPartDataV12.
 * The V11 object receives nothing until UpdateAndFlushData runs, except that the two reference
 * adders create their V11 reference objects at once. The flush checks both containers and forwards
 * each value that was set, in a fixed order. It then flushes the child references and combines
 * every result into one boolean.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using PartData = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using ExchangeInterface = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using V11 = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;


internal class CallPartToV11 : PartToV11, ExchangeInterface.IExchangeCallPartV12, ExchangeInterface.IExchangePartV12, IUpdateAndFlushData
{
    V11.IExchangeCallPartV11 m_ExchangeCallPart;
    /// <summary>
    /// Holds the call-specific values until the flush; every setter overwrites, so the last call
    /// before the flush wins.
    /// </summary>
    PartData.CallPartDataV12 m_CallPartData = new PartData.CallPartDataV12();

    public CallPartToV11(V11.IExchangeCallPartV11 exchangeCallPart, IDependency dependency) : base(exchangeCallPart, dependency)
    {
        if (exchangeCallPart == null) throw new ArgumentNullException("exchangeCallPart");
        m_ExchangeCallPart = exchangeCallPart;
    }

    #region --- IExchangeCallPartV12 ---

    public bool AddCallType(Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.CallBoxUsage callBoxUsage)
    {
        var success = true;
        m_CallPartData.CallBoxUsage = callBoxUsage;
        return success;
    }

    public bool AddBlockInterfaceInfoIdentRefId(int refId)
    {
        var success = true;
        m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
        return success;
    }

    /// <summary>
    /// The V11 callee reference is created immediately and wrapped; the caller fills the wrapper,
    /// whose buffered data reaches V11 only when this part is flushed. Calling this again replaces
    /// the stored wrapper, so only the newest one is flushed.
    /// </summary>
    public ExchangeInterface.IExchangeReferenceV12 AddCalleeReference()
    {
        m_CallPartData.CodeBlockReference = new ReferenceToV11(m_ExchangeCallPart.AddCalleeReference(), this.Dependency);
        return m_CallPartData.CodeBlockReference;
    }

    public ExchangeInterface.IExchangeReferenceV12 AddInstanceReference()
    {
        m_CallPartData.DataBlockReference = new ReferenceToV11(m_ExchangeCallPart.AddInstanceReference(), this.Dependency);
        return m_CallPartData.DataBlockReference;
    }

    /// <summary>
    /// Negated and invisible pins go into the base class's PartData lists, not into m_CallPartData;
    /// each call appends, so a pin name added twice is kept twice.
    /// </summary>
    public bool AddNegationForParameterConnection(string pinName)
    {
        var success = true;
        this.PartData.NegatedConnections.Add(new PartData.Connection.ConnectionToCallPartParameterDataV12() { ConnectionName = pinName });
        return success;
    }

    public bool AddInvisibleForParameterConnection(string pinName)
    {
        var success = true;
        this.PartData.InvisibleConnections.Add(new PartData.Connection.ConnectionToCallPartParameterDataV12() { ConnectionName = pinName });
        return success;
    }

    public bool AddDisplayName(string displayString)
    {
        bool success = true;
        m_CallPartData.DisplayName = displayString;
        return success;
    }

    #endregion


    #region --- IUpdateAndFlushData ---

    bool IUpdateAndFlushData.UpdateAndFlushData()
    {
        // Results are combined with non-short-circuit &=, so a failing forward does not skip the
        // later ones, and the method returns false if any of them failed.
        var success = true;

        // Both containers are validated before anything is forwarded to V11.
        PartData.CheckConsistency(false);
        m_CallPartData.CheckConsistency();

        if (this.PartData.CommentId.HasValue)
        {
            success &= m_ExchangeCallPart.AddCommentId(this.PartData.CommentId.Value);
        }

        // Null and empty strings are treated alike and not forwarded; the same holds for the
        // display name below.
        if (!string.IsNullOrEmpty(this.PartData.CommentString))
        {
            success &= m_ExchangeCallPart.AddCommentString(this.PartData.CommentString);
        }

        if (this.PartData.DisableENO.HasValue)
        {
            success &= m_ExchangeCallPart.AddDisableENO(this.PartData.DisableENO.Value);
        }

        if (this.PartData.Equation != null)
        {
            success &= m_ExchangeCallPart.AddEquation(this.PartData.Equation.Valid, this.PartData.Equation.Equation);
        }

        success &= UpdateAndFlushConnections();

        success &= UpdateAndFlushTemplateVariables();

        if (this.PartData.UId.HasValue)
        {
            success &= m_ExchangeCallPart.AddUId(this.PartData.UId.Value);
        }

        if (this.PartData.ViewInfo != null)
        {
            var viewInfoData = this.PartData.ViewInfo;
            success &= m_ExchangeCallPart.AddViewInfo(viewInfoData.Start, viewInfoData.Heigth, viewInfoData.Width, viewInfoData.XPos, viewInfoData.YPos);
        }

        if (m_CallPartData.BlockInterfaceInfoIdentRefId.HasValue)
        {
            success &= m_ExchangeCallPart.AddBlockInterfaceInfoIdentRefId(m_CallPartData.BlockInterfaceInfoIdentRefId.Value);
        }

        if (m_CallPartData.CallBoxUsage.HasValue)
        {
            success &= m_ExchangeCallPart.AddCallType(m_CallPartData.CallBoxUsage.Value);
        }

        // Child references are flushed after the part's own values, so their contents reach the
        // V11 reference objects created earlier in AddCalleeReference and AddInstanceReference.
        if (m_CallPartData.CodeBlockReference != null)
        {
            success &= ((IUpdateAndFlushData)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
        }

        if (m_CallPartData.DataBlockReference != null)
        {
            success &= ((IUpdateAndFlushData)m_CallPartData.DataBlockReference).UpdateAndFlushData();
        }

        if (!string.IsNullOrEmpty(m_CallPartData.DisplayName))
        {
            success &= m_ExchangeCallPart.AddDisplayName(m_CallPartData.DisplayName);
        }

        return success;
    }

    #endregion


}

}
