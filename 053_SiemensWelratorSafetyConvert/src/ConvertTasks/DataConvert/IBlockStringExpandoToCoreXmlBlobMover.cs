using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    /// <summary>
    /// Handler to move string expandos of blocks to core xml blob expandos.
    /// </summary>
    public interface IBlockStringExpandoToCoreXmlBlobMover
    {
        /// <summary>
        /// Moves expandos of the given <paramref name="fBlock"/>.
        /// </summary>
        /// <param name="fBlock">The block.</param>
        /// <returns>Flag which indicates if data are migrated (<c>true</c>) or not (<c>false</c>).</returns>
        bool MoveExpandos(IFBlock fBlock);
    }
}
