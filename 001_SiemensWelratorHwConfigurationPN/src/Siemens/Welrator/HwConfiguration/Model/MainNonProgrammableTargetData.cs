namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>Object type of the hardware model; objects are asked whether they are of it.</summary>
    public static class MainNonProgrammableTargetData
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.MainNonProgrammableTargetData";
    }
}
