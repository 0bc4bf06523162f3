namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// A named property of an entity of the PLC content with a value of type <typeparamref name="T"/> (its default until set).
    /// </summary>
    public class PlcEntityProperty<T> : IPlcEntityProperty, Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityProperty<T>
    {
        public PlcEntityProperty(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public T Value { get; set; }

        object IPlcEntityProperty.Value => Value;
    }
}
