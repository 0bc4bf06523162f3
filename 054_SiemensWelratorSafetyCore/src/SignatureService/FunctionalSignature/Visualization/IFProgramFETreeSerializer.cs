using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
    /// <summary>
    /// Writes a program tree to files named from a base name.
    /// </summary>
    internal interface IFProgramFETreeSerializer
    {
        /// <summary>
        /// Serializes the given tree.
        /// </summary>
        /// <param name="fProgramFeTree">The tree to serialize.</param>
        /// <param name="baseName">The base name for the files to save i.e. "MyExport".</param>
        /// <param name="filterForCompileSignature">If true then only signatures required for compile are added.</param>
        /// <param name="debugMode">true => also human readable XML and signatures are exported; false => only fast non human readable XML is exported.</param>
        /// <param name="processSpecificFiles">true => fat processSpecific files are generated; false => normal files are generated.</param>
         void Serialize<T>(IFProgramFETree fProgramFeTree, string baseName, bool filterForCompileSignature = false, bool debugMode = true, bool processSpecificFiles = false) where T : class, ISourceElement;
    }
}
