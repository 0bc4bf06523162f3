/*
 * Builds the software-unit supplement for CPU objects. It accepts any IFObject, but only CPU base
 * objects get through, and it pairs each one with a facade that the technical core factory builds
 * from the object's encapsulated core object.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using ICpuSwUnit = global::Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient.ICpuSwUnit;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class CpuSwUnitBuilder : SupplementBuilderBase
    {
        /// <summary>
        /// The constructor does not check this for null, so a missing factory only shows up when an
        /// object is built.
        /// </summary>
        private IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;

        public override IEnumerable<Type> InterfaceTypes => [typeof(ICpuSwUnit)];

        public CpuSwUnitBuilder(IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
        {
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
        }

        protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
        {
            if (fobject == null)
            {
                throw new ArgumentNullException("fobject");
            }
            // Null gives ArgumentNullException, while a non-null object of another type gives
            // InvalidOperationException.
            if (fobject is not ICpuBase fBase)
            {
                throw new InvalidOperationException("fobject is not of type ICpuBase");
            }
            return new CpuSwUnit(fBase, m_FomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(fobject.ExtractEncapsulatedCoreObject()));
        }
    }
}
