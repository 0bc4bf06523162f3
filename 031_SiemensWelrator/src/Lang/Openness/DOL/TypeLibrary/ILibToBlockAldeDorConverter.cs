namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The lib to block alde dor converter, as its users call it.
    /// </summary>
    public interface ILibToBlockAldeDorConverter
    {
    }
}
