namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The data block kinds by the codes the DB idents carry in TypeOfDB (DatablockType): the standard data
    /// block of the program is the shared, global one (SharedDB, 5); instance and type DBs have codes of their own.
    /// </summary>
    public enum IEC_DB_TYPE
    {
        STANDARD = 5,
        GLOBAL = STANDARD
    }
}
