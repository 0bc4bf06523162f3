/*
 * Exposes the handler for technical core objects.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects
{
    internal interface IFomCoreObjectsBlFactory
    {
        IFomCoreObjectHandler FomTechnicalCoreObjectHandler { get; }
    }
}
