namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Openness
{
    /// <summary>
    /// Reads and sets the supervision FB assigned to a member, for Openness.
    /// </summary>
    public interface IOpnsAssignedProDiagFBHandler
    {
    }
}
