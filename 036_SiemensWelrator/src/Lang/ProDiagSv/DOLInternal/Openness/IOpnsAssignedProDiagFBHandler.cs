namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Openness
{
    /// <summary>
    /// Reads and sets the supervision FB assigned to a member, for Openness.
    /// </summary>
    public interface IOpnsAssignedProDiagFBHandler
    {
        /// <summary>The name of the supervision FB assigned to the member.</summary>
        string GetAssignedProDiagFB(global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member);

        /// <summary>Assigns the supervision FB (none where null) to the member.</summary>
        void SetAssignedProDiagFB(global::Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock supervisionFb, global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member);
    }
}
