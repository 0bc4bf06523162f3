/*
 * Adds an unconnected-connection check to the serialization of FLD content, for the net passed in,
 * and logs each finding as a part error. The CheckPosition value picks where the check runs:
 * inside UpdateData before the base update, or inside ForwardDone after the base done. Either way
 * its outcome is ANDed into the base result, so a failed check makes the step return false but
 * never stops the base work. Any CheckPosition value other than these two means the check never
 * runs.
 */
using System;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current
{
  internal class FLDCheckUnconnectedConnections : FLDBaseCurrent
  {
    private IFLDNet           m_Net;
    private CheckPosition     m_CheckPosition;


    /// <summary>
    /// Only net is checked for null here; the exchange, feedback and scenario go to the base
    /// constructor unchanged.
    /// </summary>
    public FLDCheckUnconnectedConnections( CheckPosition checkPosition, IFLDNet net, IExchangeFLDContentCurrent fldExchangeToDecorate, IErrorFeedback errorFeedback, SerializationSzenario szenario)
    : base(errorFeedback, fldExchangeToDecorate, szenario)
    {
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      m_Net = net;
      m_CheckPosition = checkPosition;
    }


    /// <summary>
    /// The AddNet call is not made here; it is wrapped in a delegate handed to the new net, which
    /// also receives the plain base FactoryCurrent.
    /// </summary>
    protected override NetBaseCurrent GetNewBaseNet()
    {
      return new NetBaseCurrent(() => FldExchangeToDecorate.AddNet(), ErrorFeedback, new FactoryCurrent());
    }

    protected override bool UpdateData()
    {
      bool result = true;

      // With BeforeUpdate the check runs before the base update; with AfterDone it runs only after
      // the base done has been forwarded.
      if (m_CheckPosition == CheckPosition.BeforeUpdate)
      {
        result &= CheckUnconnectedConnections();
      }

      // "&=" does not short-circuit, so the base update runs even when the check has already
      // failed.
      result &= base.UpdateData();

      return result;
    }

    protected override bool ForwardDone()
    {
      // The base done is forwarded first, so the check sees the net only after that step.
      bool result = base.ForwardDone();

      if (m_CheckPosition == CheckPosition.AfterDone)
      {
        result &= CheckUnconnectedConnections();
      }
      return result;
    }

    private bool CheckUnconnectedConnections()
    {
      bool result = true;

      Siemens.Welrator.Lang.FLDiagram.DOL.Check.CheckUnconnectedConnections checkUnconnectedConnections = new Siemens.Welrator.Lang.FLDiagram.DOL.Check.CheckUnconnectedConnections(m_Net, false);
      CheckUnconnectedConnectionsResult checkResult = checkUnconnectedConnections.Check();

      // A null result counts as no error and yields true; result becomes false whenever
      // ErrorExists reports true, even if both lists are empty.
      if (checkResult != null && checkResult.ErrorExists())
      {
        foreach (IFLDPartConnection connection in checkResult?.ConnectionHasToBeConnected ?? new IFLDPartConnection[0])
        {
          // Connections that must be connected but are not are logged with only the part UId and
          // the connection name.
          ErrorFeedback.LogPartError(ErrorKind.UnconnectedInputParameter, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, connection?.Part?.UId, null, null, connection.Name));
        }

        foreach (IFLDPartConnection connection in checkResult?.ConnectionCanNotBeConnected ?? new IFLDPartConnection[0])
        {
          // Connections that cannot be connected also carry the wire UId, so the error points to
          // the wire feeding them.
          ErrorFeedback.LogPartError(ErrorKind.WrongWireSourceToConnection, ErrorFeedbackExtension.GetNewExtendedErrorInfo(connection?.Wire?.UId, connection?.Part?.UId, null, null, connection.Name));
        }

        result = false;
      }

      return result;
    }

  }
}
