namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// The velvo tro entity property of value type <typeparamref name="T"/>, as its users build and read it.
    /// </summary>
    public class VelvoTroEntityProperty<T>
    {
    }
}
