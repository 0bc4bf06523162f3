namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Name of the structures, which may hold more children folders and categories.
    /// </summary>
    public enum LCSStructureTypes
    {
        /// <summary>
        /// Folder is zero, so it is the default for an unset field.
        /// </summary>
        Folder = 0,
        Category = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Element = 2,
        LibraryFolder = 3,
        Structured = 4,
        InstructionCategory = 5,
        CATEGORY = Category,
        FOLDER = Folder,
        Categories = 8,
    }
}
