namespace Siemens.Welrator.Safety.Interface.FOM.Deletion
{
    public class NameObjectIdPair
    {
    }
}
