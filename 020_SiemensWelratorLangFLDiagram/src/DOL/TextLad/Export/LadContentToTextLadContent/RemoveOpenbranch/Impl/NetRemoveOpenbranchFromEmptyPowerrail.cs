using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.RemoveOpenbranch.Impl
{
    /// <summary>
    /// Net decorator that takes the open branch off the powerline wire of a ladder network without
    /// parts before the base update runs, so such a network is written as an empty rung.
    /// </summary>
    internal class NetRemoveOpenbranchFromEmptyPowerrail : NetBaseCurrent
    {
        #region constructors
        public NetRemoveOpenbranchFromEmptyPowerrail(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
        }
        #endregion constructors

        #region methods
        protected override bool UpdateData()
        {
            if (ProgrammingLanguageFLDExtension.IsAnyLAD(NetData.Language.GetValueOrDefault()) && Parts.Count == 0)
            {
                foreach (var powerline in Wires.Where(wire => wire.IsPowerline == true && wire.Connections != null))
                {
                    // An open branch is a connection to the pseudo part "Openbranch" with UId 0.
                    var openbranches = powerline.Connections.OfType<ConnectionToPartDataCurrent>()
                        .Where(con => (con.PartUId ?? 0) == 0
                                      && string.Equals(GateTypeInternal.Openbranch.ToString(), con.ConnectionName, StringComparison.InvariantCultureIgnoreCase))
                        .ToList();
                    foreach (var openbranch in openbranches)
                    {
                        powerline.Connections.Remove(openbranch);
                    }
                }
            }

            //call base
            return base.UpdateData();
        }
        #endregion methods
    }
}
