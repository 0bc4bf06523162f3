namespace Siemens.Welrator.Safety.Interface.FOM.Deletion
{
    public interface IEquality
    {
    }
}
