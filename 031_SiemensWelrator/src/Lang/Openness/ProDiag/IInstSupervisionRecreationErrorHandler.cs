namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// The inst supervision recreation error handler, as its users call it.
    /// </summary>
    public interface IInstSupervisionRecreationErrorHandler
    {
    }
}
