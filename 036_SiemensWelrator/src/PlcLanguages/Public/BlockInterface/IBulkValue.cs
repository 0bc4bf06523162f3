namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Allow bulk set/get of values to avoid too many round-trips to the TypeData system.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IBulkValue<T>
    {
        /// <summary>
        /// The number of values available.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Bulk get of array content.
        /// </summary>
        /// <returns></returns>
        T[] GetBulkValues();

        /// <summary>
        /// The value of the array element at the index position.
        /// </summary>
        /// <param name="index">0-based index</param>
        /// <returns>null if value cannot be calculated</returns>
        T this[int index] { get; set; }

        /// <summary>
        /// Bulk set values.
        /// </summary>
        /// <param name="values">values that match the underlying data type</param>
        void FillValues(T[] values);
    }
}
