/*
 * Rewrites a part's gate name during its data update: a gate stored as "?=" is replaced by the
 * assignment-attempt constant before the base update runs.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartSymbolToAssignmentAttempt.Current.Impl
{
    internal class PartPartSymbolToAssignmentAttempt : PartBaseCurrent
    {
        #region Constructors

        public PartPartSymbolToAssignmentAttempt(NetBaseCurrent netBase,
                                 Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        { }
        #endregion

        #region protected Properties and Methodes

        /// <summary>
        /// Wraps PartData.Gate so that the check and the replacement read and write the same field.
        /// </summary>
        private string GateType
        {
            get
            {
                return PartData.Gate;
            }
            set
            {
                PartData.Gate = value;
            }
        }

        /// <summary>
        /// The comparison ignores case and culture, and any other gate, including null, is left
        /// unchanged. The rewrite happens before base.UpdateData so that the base update sees the
        /// new name, and its result is returned as is.
        /// </summary>
        protected override bool UpdateData()
        {
            if (string.Equals("?=",
                               GateType,
                               StringComparison.InvariantCultureIgnoreCase))
            {
                GateType = PartAssignmentAttemptToSymbol.Constants.m_AssignmentAttempt;
            }

            return base.UpdateData();
        }
        #endregion
    }
}
