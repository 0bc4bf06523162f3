namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// The plus type loadable binary, as its users call it.
    /// </summary>
    public interface IPlusTypeLoadableBinary : Siemens.Welrator.PlcLanguages.BlockLogic.IBaseLoadableBinary
    {
        long WorkMemoryRequired { get; set; }

        long LoadMemoryRequired { get; set; }

        System.DateTime CompileTime { get; set; }

        System.DateTime DownloadTime { get; set; }

        Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryConformanceState LibraryConformance { get; set; }

        /// <summary>Keeps the OMS+ structure data of the type; false where it was refused.</summary>
        bool SetOmspStructData(System.Collections.Generic.List<byte[]> omspStructData);
    }
}
