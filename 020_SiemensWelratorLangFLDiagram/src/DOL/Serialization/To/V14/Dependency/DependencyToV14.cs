using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency
{
    /// <summary>
    /// Implementation of an dependency injection container for
    /// serialization (SerializationInfoCurrent -> V14).
    /// </summary>
    internal class DependencyToV14 : IDependencyToV14, IBaseDependency
    {
        /// <summary>
        /// Both fields are checked for null in the constructor and are read-only afterwards, so the
        /// getters never return null.
        /// </summary>
        private IErrorFeedback m_ErrorFeedback;
        private IFLDGateLib m_GateLib;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="errorFeedback"></param>
        /// <param name="gateLib"></param>
        public DependencyToV14(IErrorFeedback errorFeedback, IFLDGateLib gateLib)
        {
            if (errorFeedback == null)
            {
                // Rejects a missing dependency at construction rather than at first use during
                // serialization.
                throw new ArgumentNullException("errorFeedback");
            }
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }

            m_ErrorFeedback = errorFeedback;
            m_GateLib = gateLib;
        }

        /// <summary>
        /// Gives a feedback with error information.
        /// </summary>
        public IErrorFeedback ErrorFeedback
        {
            get
            {
                return m_ErrorFeedback;
            }
        }

        /// <summary>
        /// Gives a reference to a <see cref="FLDGateLib"/> (stdgates_block).
        /// </summary>
        public IFLDGateLib GateLib
        {
            get
            {
                return m_GateLib;
            }
        }
    }
}
