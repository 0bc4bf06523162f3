/*
 * Supplies the symbol-keyed cross-reference location manager through one getter.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    public interface IXRefLocationManagerFactory
    {
        IXRefLocationManager GetXRefLocationManager();
    }
}
