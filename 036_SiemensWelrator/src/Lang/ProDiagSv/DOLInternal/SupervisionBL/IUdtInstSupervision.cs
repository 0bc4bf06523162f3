namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A supervision of an instance of a PLC data type (in a tag table or a block), made from the
    /// data type's supervision.
    /// </summary>
    public interface IUdtInstSupervision : IInstSupervision
    {
        void Delete();
    }
}
