using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// Adds the template operation to the base parameter info; it only applies to the TempRef and
    /// TmpInp_TmpOut parameter types.
    /// </summary>
    public interface IFLDLibraryParameterInfo : ILibraryParameterInfo
    {
        /// <summary>
        /// The operator that is used when the parameter type is TempRef or TmpInp_TmpOut.
        /// </summary>
        string TemplateReferenceOperation
        {
            // Meaningless for any other parameter type.
            get;
        }
    }
}
