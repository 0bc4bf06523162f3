namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities
{
    /// <summary>
    /// A relation of a hardware type to other types (which types it contains, can contain or be exchanged with).
    /// </summary>
    public interface IComponentRelationInfo
    {
    }
}
