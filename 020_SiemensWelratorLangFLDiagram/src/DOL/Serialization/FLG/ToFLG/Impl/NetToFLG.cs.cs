/*
 * Buffers one network of the current exchange format and writes it into the matching FLG net when
 * UpdateAndFlushData is called. Net properties are collected in a NetDataCurrent, while labels,
 * references, parts and wires are each created on the FLG side at once and kept in wrapper lists.
 * The flush writes the net's own properties first and then flushes every child in a fixed order:
 * labels, references, parts, wires. Child wrappers are made through the shared FactoryToFLG and
 * get this net passed in, so they can reach the factory and the error feedback.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
    internal class NetToFLG : IExchangeNetCurrent, IUpdateAndFlushData
    {
        IErrorFeedback m_ErrorFeedback;
        IExchangeNetForFLG m_FLGExchangeNetToDecorate;
        /// <summary>
        /// The four child lists are created the first time an item is added; null means none of
        /// that kind were added, and the flush skips them.
        /// </summary>
        IList<ReferenceToFLG> m_Labels;
        IList<ReferenceToFLG> m_References;
        IList<PartToFLG> m_Parts;
        IList<WireToFLG> m_Wires;
        FactoryToFLG m_Factory;
        /// <summary>
        /// Net properties are buffered here as nullable values, so only the properties that were
        /// actually given are written.
        /// </summary>
        NetDataCurrent m_NetData = new NetDataCurrent();

        /// <summary>
        /// All three arguments are required; any null throws ArgumentNullException before fields
        /// are set.
        /// </summary>
        public NetToFLG(IErrorFeedback errorFeedback, IExchangeNetForFLG flgExchangeNetToDecorate, FactoryToFLG factory)
        {
            if (null == errorFeedback)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            if (null == flgExchangeNetToDecorate)
            {
                throw new ArgumentNullException("flgExchangeNetToDecorate");
            }

            if (null == factory)
            {
                throw new ArgumentNullException("factory");
            }

            m_ErrorFeedback = errorFeedback;
            m_FLGExchangeNetToDecorate = flgExchangeNetToDecorate;
            m_Factory = factory;
        }

        public FactoryToFLG Factory
        {
            get
            {
                return m_Factory;
            }
        }

        public IErrorFeedback ErrorFeedback
        {
            get
            {
                return m_ErrorFeedback;
            }
        }

        /// <summary>
        /// Adds every part kind to the single m_Parts list, so parts are flushed in the order they
        /// were added whatever their type.
        /// </summary>
        private IExchangePartCurrent AddNewPart(PartToFLG newPart)
        {
            if (null == m_Parts)
            {
                m_Parts = new List<PartToFLG>();
            }
            m_Parts.Add(newPart);
            return newPart;
        }

        #region IExchangeNetCurrent Members

        public bool AddName(string name)
        {
            m_NetData.Name = name;
            return true;
        }

        public bool AddLang(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            m_NetData.Language = language;
            return true;
        }

        public bool AddRouted(bool routed)
        {
            m_NetData.Routed = routed;
            return true;
        }

        public bool AddRefId(int refId)
        {
            m_NetData.RefId = refId;
            return true;
        }

        public bool AddUId(int uId)
        {
            m_NetData.UId = uId;
            return true;
        }

        public IExchangeReferenceCurrent AddLabel()
        {
            ReferenceToFLG labelRef = Factory.GetNewReferenceToFLG(this, m_FLGExchangeNetToDecorate.AddLabel());

            if (null == m_Labels)
            {
                m_Labels = new List<ReferenceToFLG>();
            }
            m_Labels.Add(labelRef);

            return labelRef;
        }

        public IExchangePartCurrent AddPart()
        {
            return AddNewPart(Factory.GetNewPartToFLG(this, m_FLGExchangeNetToDecorate.AddPart()));
        }

        public IExchangeCallPartCurrent AddCallPart()
        {
            // The cast back succeeds because the factory returned a CallPartToFLG, which
            // implements the call-part interface.
            return (IExchangeCallPartCurrent)AddNewPart(Factory.GetNewCallPartToFLG(this, m_FLGExchangeNetToDecorate.AddCallPart()));
        }

        public IExchangeInstructionPartCurrent AddInstructionPart()
        {
            return (IExchangeInstructionPartCurrent)AddNewPart(Factory.GetNewInstructionPartToFLG(this, m_FLGExchangeNetToDecorate.AddInstructionPart()));
        }

        public IExchangeReferenceCurrent AddReference()
        {
            ReferenceToFLG refRef = Factory.GetNewReferenceToFLG(this, m_FLGExchangeNetToDecorate.AddReference());

            if (null == m_References)
            {
                m_References = new List<ReferenceToFLG>();
            }
            m_References.Add(refRef);

            return refRef;
        }

        public IExchangeWireCurrent AddWire()
        {
            WireToFLG wireRef = Factory.GetNewWireToFLG(this, m_FLGExchangeNetToDecorate.AddWire());

            if (null == m_Wires)
            {
                m_Wires = new List<WireToFLG>();
            }
            m_Wires.Add(wireRef);

            return wireRef;
        }

        #endregion IExchangeNetCurrent Members

        #region IUpdateAndFlushData Members

        /// <summary>
        /// Uses &amp;= and never stops early: every property and child is written even after a
        /// failure, and the result is true only if all of them report true.
        /// </summary>
        public bool UpdateAndFlushData()
        {
            bool retVal = true;
            // Checked before anything is written, so the FLG net never receives data that has not
            // passed this check.
            m_NetData.CheckConsistency();

            if (null != m_NetData.Language)
            {
                retVal &= m_FLGExchangeNetToDecorate.AddLang(m_NetData.Language.Value);
            }
            if (null != m_NetData.Routed)
            {
                retVal &= m_FLGExchangeNetToDecorate.AddRouted(m_NetData.Routed.Value);
            }
            if (null != m_NetData.RefId)
            {
                retVal &= m_FLGExchangeNetToDecorate.AddRefId(m_NetData.RefId.Value);
            }
            if (null != m_NetData.UId)
            {
                retVal &= m_FLGExchangeNetToDecorate.AddUId(m_NetData.UId.Value);
            }

            // Name is written after the numeric and flag properties and before any children.
            if (null != m_NetData.Name)
            {
                retVal &= m_FLGExchangeNetToDecorate.AddName(m_NetData.Name);
            }
            if (null != m_Labels)
            {
                foreach (var label in m_Labels)
                {
                    retVal &= label.UpdateAndFlushData();
                }
            }
            if (null != m_References)
            {
                foreach (var reference in m_References)
                {
                    retVal &= reference.UpdateAndFlushData();
                }
            }
            // Parts are flushed after labels and references; each part also flushes the references
            // it owns.
            if (null != m_Parts)
            {
                foreach (var part in m_Parts)
                {
                    retVal &= part.UpdateAndFlushData();
                }
            }
            if (null != m_Wires)
            {
                foreach (var wire in m_Wires)
                {
                    retVal &= wire.UpdateAndFlushData();
                }
            }
            return retVal;
        }

        #endregion IUpdateAndFlushData Members
    } // class
}
