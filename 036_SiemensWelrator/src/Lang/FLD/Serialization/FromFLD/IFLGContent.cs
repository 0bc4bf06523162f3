namespace Siemens.Welrator.Lang.FLD.Serialization.FromFLD
{
    /// <summary>
    /// The content of a network in the FLG exchange form, which the net serializer copies to and from.
    /// </summary>
    public interface IFLGContent
    {
    }
}
