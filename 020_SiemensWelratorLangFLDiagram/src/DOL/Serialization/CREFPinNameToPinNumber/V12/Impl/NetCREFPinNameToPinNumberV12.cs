/*
 * A net that runs the pin-name-to-number algorithm over its call parts and wires when its data is
 * updated, and then runs the base update. GetAllCREFs filters Parts down to the call-part
 * subclass, and GetAllWires casts each wire. Both are lazy, so the algorithm sees the collections
 * as they are at the moment it enumerates them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12.Impl
{
    internal class NetCREFPinNameToPinNumberV12 : NetBaseV12
    {
        private IIdentManager m_IdentManager;

        public NetCREFPinNameToPinNumberV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD, FactoryV12 factory, IIdentManager identManager, IErrorFeedback errorFeedback) :
            base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            m_IdentManager = identManager;
        }

        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        /// <summary>
        /// Both steps always run. The algorithm result is combined with &amp;= rather than
        /// short-circuiting, so the base update still happens after a failed conversion, and the
        /// method returns true only if both succeed.
        /// </summary>
        protected override bool UpdateData()
        {
            var ret = true;
            
            ret &= new NetCREFPinNameToPinNumberAlgo(IdentManager, ErrorFeedback).Update(GetAllCREFs(), GetAllWires());
            
            ret &= base.UpdateData();

            return ret;
        }
        
        private IEnumerable<IWireCREFPinNameToPinNumberAlgo> GetAllWires()
        {
            // The foreach cast throws InvalidCastException for any wire that is not of this
            // subclass.
            foreach (WireCREFPinNameToPinNumberV12 wire in Wires)
            {
                yield return wire;
            }
        }
        
        private IEnumerable<ICallPartCREFPinNameToPinNumberAlgo> GetAllCREFs()
        {
            foreach(var part in Parts)
            {
                if(part is CallPartCREFPinNameToPinNumberV12)
                {
                    yield return (CallPartCREFPinNameToPinNumberV12)part;
                }
            }
        }
    }
}
