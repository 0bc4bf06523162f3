namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    public interface IDataMembersToEdit
    {
    }
}
