namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.GenerateNumber
{
    /// <summary>Kinds of object the number generator gives numbers to.</summary>
    public enum Types
    {
        MasterSystemMasterMode,

        MasterSystem,

        MASTERSYSTEM = MasterSystem
    }
}
