using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.DocumentBuilder
{
    /// <summary>
    /// A <see cref="GlobalSearchDocumentBuilderBase"/> implementation to build a runtimegroup document
    /// </summary>
    internal class GlobalSearchRuntimegroupDocumentBuilder : GlobalSearchDocumentBuilderBase
    {
        /// <summary>
        /// Adds nothing; runtime group documents contain only the name field.
        /// </summary>
        internal GlobalSearchRuntimegroupDocumentBuilder(IFObject fObject) : base(fObject)
        {
        }
    }
}
