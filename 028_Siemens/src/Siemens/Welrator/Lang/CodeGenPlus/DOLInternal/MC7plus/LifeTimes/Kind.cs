namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes
{
    /// <summary>
    /// The kind of a slot's life time.
    /// </summary>
    public enum Kind
    {
        Global,
        InterNet,
        Input,
        Final
    }
}
