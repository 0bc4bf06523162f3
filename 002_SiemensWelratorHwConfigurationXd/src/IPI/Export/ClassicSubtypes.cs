namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Subtype strings for classic devices, each a dot-separated path: a family, then CPU or CP,
    /// then a variant such as a network kind or a PC runtime, plus generic Interface and Port
    /// entries for CPU and CP. The last three constants add a further segment to an existing family
    /// path, so c_S7300_Cpu's value is a prefix of both c_Simotion_C_Cpu and c_Simotion_D_Cpu; only
    /// an exact comparison tells them apart.
    /// </summary>
    internal static class ClassicSubtypes
    {
        internal const string c_S7300_Cpu = "S7300.CPU";

        internal const string c_S7400_Cpu = "S7400.CPU";

        internal const string c_ET200S_Cpu = "ET200S.CPU";

        internal const string c_ET200Pro_Cpu = "ET200Pro.CPU";

        internal const string c_PC_WinLC_Cpu = "PC.CPU.WinLC";

        internal const string c_PC_S7mEC_Cpu = "PC.CPU.S7mEC";

        internal const string c_PC_WinACMP_Cpu = "PC.CPU.WinACMP";

        internal const string c_S7300_CP_IE = "S7300.CP.IE";

        internal const string c_S7300_CP_PB = "S7300.CP.PB";

        internal const string c_S7400_CP_IE = "S7400.CP.IE";

        internal const string c_S7400_CP_PB = "S7400.CP.PB";

        internal const string c_PC_CP_PB = "PC.CP.PB";

        internal const string c_PC_CP_IE = "PC.CP.IE";

        internal const string c_CPU_Interface = "CPU.Interface";

        internal const string c_CP_Interface = "CP.Interface";

        internal const string c_CPU_Port = "CPU.Port";

        internal const string c_CP_Port = "CP.Port";

        internal const string c_Simotion_C_Cpu = "S7300.CPU.Simotion_C";

        internal const string c_Simotion_D_Cpu = "S7300.CPU.Simotion_D";

        internal const string c_Simotion_P_Cpu = "PC.CPU.Simotion_P";
    }
}
