/*
 * Hooks layer repair into a net's data update. It gathers the net's labels, parts and wires,
 * builds a uid-to-element map, and runs NetRepairLayerAlgo over them before the base update. The
 * map comes from HelperAlgo, which also takes ErrorFeedback and reports duplicate uids. If
 * building the map fails, repair is skipped and the update reports failure without running the
 * base update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl
{
    internal class NetRepairLayerCurrent : NetBaseCurrent
    {
        #region public Constructor

        public NetRepairLayerCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
                                     FactoryCurrent factory,
                                     IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        { }  
        #endregion

        #region protected Methodes
        /// <summary>
        /// The &amp;&amp; short-circuits, so base.UpdateData runs only when the uid map was built
        /// and repair returned true.
        /// </summary>
        protected override bool UpdateData()
        {
            bool success = true;

            IDictionary<int, IUpdateLayerAlgo> uidToElement;
            if (!TryGetElementUIdDictionary(out uidToElement))
            { success = false; }
            else if (uidToElement != null)
            {
                var algo = new NetRepairLayerAlgo();
                success &= algo.Repair(GetLabels(), GetParts(), GetWires(), uidToElement);
            }

            success = success && base.UpdateData();
            return success;
        }

        #endregion
       
        #region Private Members
        /// <summary>
        /// Casts through object because PartBaseCurrent is not statically an IUpdateLayerAlgo. A
        /// part whose runtime type does not implement the interface throws InvalidCastException
        /// here.
        /// </summary>
        private IList<IUpdateLayerAlgo> GetParts()
        {
            var result = new List<IUpdateLayerAlgo>();

            foreach (PartBaseCurrent part in Parts )
            {
                result.Add((IUpdateLayerAlgo)(object)part);
            }
            return result;
        }

        private IList<IUpdateLayerForReferenceAlgo> GetLabels()
        {
            var result = new List<IUpdateLayerForReferenceAlgo>();

            // The foreach cast requires every label to be a ReferenceRepairLayerCurrent; any other
            // type throws InvalidCastException.
            foreach (ReferenceRepairLayerCurrent label in Labels)
            {
                result.Add(label);
            }
            return result;
        }

        private IList<IUpdateLayerForWireAlgo> GetWires()
        {
            var result = new List<IUpdateLayerForWireAlgo>();

            // The foreach cast requires every wire to be a WireRepairLayerCurrent; any other type
            // throws InvalidCastException.
            foreach (WireRepairLayerCurrent wire in Wires)
            {
                result.Add(wire);
            }
            return result;
        }

        /// <summary>
        /// Only elements that implement IUpdateLayerAlgo are copied, and the rest are dropped, so a
        /// wire connected to such an element later finds no entry and keeps its layer. On failure
        /// the out value stays null.
        /// </summary>
        private bool TryGetElementUIdDictionary(out IDictionary<int, IUpdateLayerAlgo> uidToElement)
        {
            uidToElement = null;

            IList<IIntegerUIdElementCurrent> parts = GetIntegerUIdElements().ToList();
            IList<IIntegerUIdElementCurrent> duplicates;
            IDictionary<int, IIntegerUIdElementCurrent> uidToElementRaw;

            var success = HelperAlgo.TryGetElementUIdDictionary(parts,
                out uidToElementRaw,
                out duplicates,
                ErrorFeedback);

            if (success && parts != null)
            {
                uidToElement = new Dictionary<int, IUpdateLayerAlgo>(parts.Count);

                foreach (var entry in uidToElementRaw)
                {
                    var part = entry.Value as IUpdateLayerAlgo;
                    if (part != null) { uidToElement.Add(entry.Key, part); }
                }
            }

            return success;
        }
        #endregion
    }
}
