/*
 * Pairs the registration of change handling with its matching unregistration.
 */
namespace Siemens.Welrator.Safety.Editors.FObjectChanges
{
    internal interface IFObjectChangesRegistrar
    {
        void RegisterChanges();

        void UnregisterChanges();
    }
}
