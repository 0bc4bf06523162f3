/*
 * Serves failsafe objects for core objects by handing every request to the technical core object
 * handler, which is taken once from the factory at construction; the output type does not change
 * which handler is used.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects
{
    internal class FomCoreObjectsBl : AbstractFomBl<ICoreObject>
    {
        readonly IFomCoreObjectHandler m_FomTechnicalCoreObjectHandler;

        public FomCoreObjectsBl(IFomCoreObjectsBlFactory blFactory)
        {
            if (blFactory == null)
                throw new ArgumentNullException(nameof(blFactory));

            m_FomTechnicalCoreObjectHandler = blFactory.FomTechnicalCoreObjectHandler;
        }

        protected override IFObject GetFailsafeObject(Type outputType, ICoreObject obj) => m_FomTechnicalCoreObjectHandler.GetFailsafeObject(obj);
    }
}
