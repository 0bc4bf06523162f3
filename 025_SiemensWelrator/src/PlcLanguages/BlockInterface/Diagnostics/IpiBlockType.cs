namespace Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics
{
    /// <summary>
    /// The ipi block type values of the PLC languages, as IpiMemberView name them.
    /// </summary>
    public enum IpiBlockType
    {
        ArrayDB,
        DB,
        DataBlock,
        FB,
        FBT,
        FC,
        GM,
        IDB,
        InstanceDataBlock,
        InstanceIDB,
        InstanceIDBNoCode,
        InstanceMDB,
        InstanceMDBNoCode,
        InstanceUDT,
        InstanceUDTNoCode,
        MDB,
        None,
        SDT,
        SFB,
        SFBT,
        SI7,
        UDT,
        UserType
    }
}
