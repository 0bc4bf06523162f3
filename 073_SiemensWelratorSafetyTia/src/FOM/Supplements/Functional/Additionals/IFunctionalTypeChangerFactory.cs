/*
 * Declares one factory method that picks a type changer for a given fail-safe block.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    using System;
    using Siemens.Welrator.Safety.Interface.FOM;

    public interface IFunctionalTypeChangerFactory
    {
        IFunctionalTypeChanger GetConcreteTypeChanger(IFBlock baseBlock);
    }
}
