namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public class GlobalContextAccessSubRecordWithTypeStorageBase
    {
    }
}
