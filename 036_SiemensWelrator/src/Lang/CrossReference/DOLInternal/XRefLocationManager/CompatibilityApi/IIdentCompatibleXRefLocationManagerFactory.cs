/*
 * Supplies the ident-keyed cross-reference location manager through one getter.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    public interface IIdentCompatibleXRefLocationManagerFactory
    {
        IIdentCompatibleXRefLocationManager GetXRefLocationManager();
    }
}
