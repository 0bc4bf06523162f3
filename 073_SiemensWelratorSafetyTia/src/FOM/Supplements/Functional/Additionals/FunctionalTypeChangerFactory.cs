/*
 * Holds one instance of each concrete type changer, both built once in the constructor, and
 * returns the one that fits a block's CPU. It gives the plus changer when the CPU's type
 * information reports IsPlus and the classic changer otherwise. Only the plus changer is given the
 * identity storage.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal class FunctionalTypeChangerFactory : IFunctionalTypeChangerFactory
    {
        private readonly IFunctionalTypeChanger m_PlusTypeChanger;
        private readonly IFunctionalTypeChanger m_ClassicTypeChanger;

        /// <summary>
        /// Initializes a new <see cref="T:Siemens.Simatic.Safety.Tia.FOM.Supplements.Functional.Additionals.FunctionalTypeChangerFactory" /> instance.
        /// </summary>
        public FunctionalTypeChangerFactory(IFailsafeBlockIdentityStorage fBlockIdentityStorage)
        {
            if (fBlockIdentityStorage == null)
            {
                throw new ArgumentNullException("fBlockIdentityStorage");
            }
            m_PlusTypeChanger = new PlusTypeChanger(fBlockIdentityStorage);
            m_ClassicTypeChanger = new ClassicTypeChanger();
        }

        public IFunctionalTypeChanger GetConcreteTypeChanger(IFBlock baseBlock)
        {
            // There is no null check here, so a null baseBlock raises NullReferenceException
            // rather than ArgumentNullException.
            var typeInformation = baseBlock.FCpu.TypeInformation;
            if (typeInformation.IsPlus)
            {
                return m_PlusTypeChanger;
            }
            return m_ClassicTypeChanger;
        }
    }
}
