using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// Base of the provider of a controller's unit manager data (units, system objects and
    /// system constants).
    /// </summary>
    public abstract class PlcUnitManagerProvider : PlcEntityDataProvider<VelvoTroUnitManager>
    {
        protected PlcUnitManagerProvider(IXmlSerializer<VelvoTroUnitManager> serializer)
            : base(serializer)
        {
        }
    }
}
