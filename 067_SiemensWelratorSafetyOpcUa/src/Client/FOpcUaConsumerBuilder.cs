using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The class FOpcUaConsumerBuilder builds instances of the TIA object <see cref="SafetyOverOpcUaConsumer"/>.
    /// </summary>
    internal class FOpcUaConsumerBuilder : FailsafeCoreObjectBuilder
    {
        #region Properties

        /// <summary>
        /// Passed unchanged to every consumer this builder creates.
        /// </summary>
        private IClientModel ClientModel { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FOpcUaConsumerBuilder"/>.
        /// </summary>
        /// <param name="failsafeObjectFactory">The fail safe object factory.</param>
        /// <param name="fomTechnicalCoreObjectsBlFactory">The IFomTechnicalCoreObjectsBlFactory</param>
        /// <param name="clientModel">The client model is used to build OPC UA read type descriptions.</param>
        public FOpcUaConsumerBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                   IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IClientModel clientModel)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Stored without a null check; a null model reaches each FOpcUaConsumer as is.
            ClientModel = clientModel;
        }

        #endregion

        #region Overrides

        /// <inheritdoc /> 
        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // A null object is reported as not handled rather than raising an exception.
            return coreObject != null && coreObject.IsTypeOf(typeof (SafetyOverOpcUaConsumer));
        }

        /// <inheritdoc /> 
        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Null is rejected here as well, since this method may run without
            // CanHandleCoreObject.
            if(coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            // Every consumer gets its own new serializer, while the client model is shared.
            return new FOpcUaConsumer(coreObject, FailsafeObjectFactory, CreateFOpcSerializer(), ClientModel);
        }

        private IFOpcSerializer CreateFOpcSerializer()
        {
            return new FOpcSerializer(); 
        }

        #endregion
    }
}
