/*
 * Part decorator that exposes the gate stored in its part data as IUpdateGateNamePart.GateName, so
 * UpdateGateNameAlgo can read and rewrite it.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.Algo;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.V14.Impl
{
    /// <summary>
    /// Updates the gate name of parts.
    /// </summary>
    class PartUpdateGateNameV14 : PartBaseV14, IUpdateGateNamePart
    {

        public PartUpdateGateNameV14(NetBaseV14 netBase, Func<IExchangePartV14> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
           {}


        #region Implementation of IUpdateGateNamePart

        public string GateName
        {
            get { return PartData.Gate; }

            // Writes go straight into PartData.Gate; UpdateGateNameAlgo sets it only when the
            // library's name differs.
            set { PartData.Gate = value; }
        }

        #endregion
    }
}
