namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    using Interface.Compiler.BlockSupply;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using System.Collections.Generic;
    using IFPlainBlock = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;

    /// <summary>
    /// This interface is used to generate the plain logic of library and frames.
    /// This makes it unnecessary to use a different block source than FProgram. 
    /// </summary>
    internal interface IPlainLibrarySourceBlockFrameTask
    {
        /// <summary>
        /// Produces the plain blocks of the library and frames from the FProgram itself, so no
        /// separate block source is needed; the result can be enumerated by the caller.
        /// </summary>
        IEnumerable<IFPlainBlock> Do();
    }
}
