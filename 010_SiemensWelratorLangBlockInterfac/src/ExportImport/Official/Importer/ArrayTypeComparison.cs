/*
 * Result codes for comparing two member types during official import.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    internal enum ArrayTypeComparison
    {
        /// <summary>
        /// Zero, so default(ArrayTypeComparison) and an unset field both read as NotArrayType.
        /// </summary>
        NotArrayType = 0,
        IdenticalArrayType,
        DifferentArrayDimension,
        DifferentArrayType
    };
}
