/*
 * A named unit exposing four top-level groups: blocks, data types, tag tables and technological
 * objects.
 */
namespace Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure
{
    internal interface IUnit
    {
        IGroup ProgramBlocks { get; }
        IGroup PLCDatatypes { get; }
        IGroup PLCTagTables { get; }
        IGroup TechnologicalObjects { get; }
        string Name { get; }
    }
}
