/*
 * Exposes a NetworkCollection through a get-only property.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.ProjectTexts {
    interface INetworkCollectionProvider
    {
        NetworkCollection Collection { get; }
    }
}
