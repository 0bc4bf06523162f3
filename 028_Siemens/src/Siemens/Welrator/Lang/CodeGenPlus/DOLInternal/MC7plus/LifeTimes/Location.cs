namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes
{
    /// <summary>
    /// The location of a slot with a life time.
    /// </summary>
    public enum Location
    {
        None,
        ByteWord,
        Bit,
        Byte,
        Word,
        DoubleWord,
        QuadrupleWord,
        Real,
        Counter,
        Timer,
        Pointer
    }
}
