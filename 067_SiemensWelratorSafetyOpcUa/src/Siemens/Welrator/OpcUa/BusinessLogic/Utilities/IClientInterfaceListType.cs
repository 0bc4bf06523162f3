namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    public interface IClientInterfaceListType
    {
        /// <summary>The subtype of the list's core object (what ClientInterfaceListTypeBase gives).</summary>
        string Subtype { get; }
    }
}
