/*
 * Sends each type-change request to a concrete changer, which the factory picks from the base
 * block on every call, then passes the arguments through unchanged and returns that changer's
 * result. Because the choice is made again on each call, blocks on different CPUs can go to
 * different changers through the same instance.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using IFPlainRtgComDB = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainRtgComDB;
using IFPlainSourceDb = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceDb;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal class FunctionalTypeChanger : IFunctionalTypeChanger
    {
        /// <summary>
        /// Always set, because the constructor rejects null.
        /// </summary>
        private readonly IFunctionalTypeChangerFactory m_TypeChangerFactory;

        public FunctionalTypeChanger(IFunctionalTypeChangerFactory typeChangerFactory)
        {
            if (typeChangerFactory == null)
            {
                throw new ArgumentNullException("typeChangerFactory");
            }
            m_TypeChangerFactory = typeChangerFactory;
        }

        public IFPlainRtgComDB ChangeFPlainSourceDbToFPlainRtgComDB(IFPlainSourceDb fPlainSourceDb, IFBlock baseBlock)
        {
            // The factory reads the CPU of baseBlock, so baseBlock is needed here before the
            // concrete changer ever sees it.
            IFunctionalTypeChanger concreteTypeChanger = m_TypeChangerFactory.GetConcreteTypeChanger(baseBlock);
            return concreteTypeChanger.ChangeFPlainSourceDbToFPlainRtgComDB(fPlainSourceDb, baseBlock);
        }

        public IFPlainSourceDb ChangeFPlainRtgComDBToFPlainSourceDb(IFPlainRtgComDB fPlainRtgComDb, IFBlock baseBlock)
        {
            IFunctionalTypeChanger concreteTypeChanger = m_TypeChangerFactory.GetConcreteTypeChanger(baseBlock);
            return concreteTypeChanger.ChangeFPlainRtgComDBToFPlainSourceDb(fPlainRtgComDb, baseBlock);
        }
    }
}
