/*
 * Carries one FLD net and the serialization scenario for the current-format net reader, together
 * with the error-feedback provider that is passed to BaseDependency. The net is checked for null
 * and kept, and both values are exposed read-only.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetReader.Current.Dependency
{
    internal class Dependency : BaseDependency, IDependency
    {
        private IFLDNet m_Net;

        public Dependency(
            IFLDNet net, 
            Func<Serialization.Feedback.Interface.IErrorFeedback> errorFeedbackProvider,
            SerializationSzenario szenario) : base(errorFeedbackProvider)
        {
            // Only the net is checked here; the error-feedback provider goes unchecked to the base
            // constructor.
            if (net == null)
            {
                throw new ArgumentNullException(nameof(net));
            }
            m_Net = net;
            Szenario = szenario;
        }

        public IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }

        /// <summary>
        /// Get-only, so it is fixed to the value passed to the constructor.
        /// </summary>
        public SerializationSzenario Szenario { get; }
    }
}
