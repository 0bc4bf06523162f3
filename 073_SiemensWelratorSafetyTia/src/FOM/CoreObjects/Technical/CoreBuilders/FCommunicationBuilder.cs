/*
 * Matches core objects whose model type is the safety model's FCommunication and wraps them in the
 * FOM FCommunication core, which also gets the failsafe object factory.
 */
using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FCommunicationBuilder : FailsafeCoreObjectBuilder
    {
        #region Construction

        public FCommunicationBuilder([NotNull] IFailsafeObjectFactory failsafeObjectFactory,
            [NotNull] IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        #endregion

        #region FailsafeCoreObjectBuilder Member

        protected override bool CanHandleCoreObject([NotNull] ICoreObject coreObject)
        {
            // The type is written fully qualified because the imported Cores namespace declares a
            // class with the same simple name, which is the one constructed below.
            return coreObject.IsTypeOf(typeof(global::Siemens.Welrator.Safety.Model.FCommunication));
        }

        protected override IFObject CreateFailsafeCoreObject([NotNull] ICoreObject coreObject)
        {
            return new FCommunication(coreObject, FailsafeObjectFactory);
        }

        #endregion
    }
}
