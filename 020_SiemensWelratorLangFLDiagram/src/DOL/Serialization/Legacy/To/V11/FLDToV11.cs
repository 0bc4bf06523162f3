/*
 * Adapts V12 FLD content onto a V11 content object. AddNet creates the V11 net at once and wraps
 * it, and Done flushes the wrapped net and then finishes the V11 content.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using ExchangeInterface = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using V11 = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;


internal class FLDToV11 : BaseToV11, ExchangeInterface.IExchangeFLDContentV12
{
    V11.IExchangeFLDContentV11 m_ExchangeFLDContext;
    NetToV11 m_Net;

    public FLDToV11(V11.IExchangeFLDContentV11 exchangeFLDContext, IDependency dependency) : base(dependency)
    {
        if (exchangeFLDContext == null) throw new ArgumentNullException("exchangeFLDContext");

        m_ExchangeFLDContext = exchangeFLDContext;
    }

    #region --- IExchangeFLDContentV12 ---

    /// <summary>
    /// Only one net is kept; a second call replaces the first wrapper, so only the last one is
    /// flushed by Done.
    /// </summary>
    public ExchangeInterface.IExchangeNetV12 AddNet()
    {
        m_Net = new NetToV11(m_ExchangeFLDContext.AddNet(), this.Dependency);
        return m_Net;
    }

    public bool Done()
    {
        var success = true;

        // Without a net, Done returns true and never calls the V11 Done.
        if (m_Net != null)
        {
            success &= ((IUpdateAndFlushData)m_Net).UpdateAndFlushData();
            success &= success & m_ExchangeFLDContext.Done();
        }

        return success;
    }

    #endregion


}

}
