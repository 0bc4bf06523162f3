using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// A named property of a PLC content entity with a value of type <typeparamref name="T"/>, as the entity
    /// providers add, read and remove it (<see cref="PlcEntityProperty{T}"/> is one).
    /// </summary>
    public interface VelvoTroEntityProperty<T> : IPlcEntityProperty
    {
    }
}
