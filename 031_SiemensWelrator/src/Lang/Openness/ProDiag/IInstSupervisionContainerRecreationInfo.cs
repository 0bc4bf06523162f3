namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// The inst supervision container recreation info, as its users call it.
    /// </summary>
    public interface IInstSupervisionContainerRecreationInfo
    {
    }
}
