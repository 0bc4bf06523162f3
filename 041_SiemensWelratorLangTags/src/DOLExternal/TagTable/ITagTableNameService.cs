namespace Siemens.Welrator.Lang.Tags.DOLExternal.TagTable
{
    /// <summary>
    /// Name allocation for tag tables.
    /// </summary>
    public interface ITagTableNameService
    {
        /// <summary>
        /// Produces a unique name for a default-style table.
        /// </summary>
        string GetUniqueDefaultTagTableName();

        /// <summary>
        /// Checks whether a new name is available within the program unit.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>True: Name is available, False: name already used.</returns>
        bool IsTagTableNameUnique(string name);

        /// <summary>
        /// Makes a name unique as far as the program unit is concerned. This is only necessary if
        /// you use variables with different casing, e. g. Value1, Value2 and VALUE2. 
        /// For PLCs all will be written as VALUE1, VALUE2 and VALUE2_1.
        /// This method would produce VALUE2_1.
        /// </summary>
        /// <param name="name">To make unique</param>
        /// <returns>Unique name.</returns>
        string MakeTagTableNameUnique(string name);
    }
}
