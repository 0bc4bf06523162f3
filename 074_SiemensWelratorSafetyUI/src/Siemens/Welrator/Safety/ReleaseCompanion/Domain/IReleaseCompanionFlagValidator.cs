namespace Siemens.Welrator.Safety.ReleaseCompanion.Domain
{
    public interface IReleaseCompanionFlagValidator
    {
    }
}
