namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    public interface IInterfaceAccessWrapper
    {
    }
}
