using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    /// <summary>Creates the location managers of the cross-reference (each with locations of its own).</summary>
    internal class XRefLocationManagerFactory
    {
        public IXRefLocationManagerInternal GetXRefLocationManagerInternal()
        {
            return new XRefLocationManager();
        }
    }
}
