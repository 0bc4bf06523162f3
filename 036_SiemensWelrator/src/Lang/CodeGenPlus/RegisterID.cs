namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The ids of the controller's registers that a varef goes through (<see cref="VARef.RID"/>), as the code generation
    /// names them: TEMP, the local data of the running block, which the symbol information's varef points into. The values
    /// are the stand-in controller's: the tree gives none.
    /// </summary>
    public enum RegisterID : uint
    {
        TEMP = 1,
    }
}
