/*
 * Factory contract that creates the registrar for object change handling.
 */
namespace Siemens.Welrator.Safety.Editors.FObjectChanges
{
    internal interface IFObjectChangesFactory
    {
        IFObjectChangesRegistrar CreateRegistrationHandler();
    }
}
