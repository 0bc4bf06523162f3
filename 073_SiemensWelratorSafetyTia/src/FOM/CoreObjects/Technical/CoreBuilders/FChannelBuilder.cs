/*
 * Builder that accepts core objects of type FChannelInfo and wraps each one in a new FChannel. It
 * passes in the failsafe object factory from the base and the channel extension factory supplied
 * at construction. The constructor rejects a null extension factory, so every FChannel this
 * builder creates receives one.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// Builder that creates a <see cref="FChannel"/>
    /// </summary>
    internal class FChannelBuilder : FailsafeCoreObjectBuilder
    {
        #region fields

        /// <summary>
        /// Set once in the constructor and passed unchanged to every FChannel this builder creates.
        /// </summary>
        private readonly IFChannelExtensionFactory m_FChannelExtensionFactory;

        #endregion

        #region ctor

        public FChannelBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IFChannelExtensionFactory fChannelExtensionFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            if (fChannelExtensionFactory == null)
            {
                throw new ArgumentNullException("fChannelExtensionFactory");
            }
            m_FChannelExtensionFactory = fChannelExtensionFactory;
        }

        #endregion

        #region override FailsafeCoreObjectBuilder

        /// <see cref="FailsafeCoreObjectBuilder.CanHandleCoreObject(ICoreObject)"/>
        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Acceptance depends only on the core object's type; no domain or safety-subtype check
            // is made here.
            return coreObject.IsTypeOf(typeof(FChannelInfo));
        }

        /// <see cref="FailsafeCoreObjectBuilder.CreateFailsafeCoreObject(ICoreObject)"/>
        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Each call creates a separate FChannel bound to the given core object.
            return new FChannel(coreObject, FailsafeObjectFactory, m_FChannelExtensionFactory);
        }
        #endregion
    }
}
