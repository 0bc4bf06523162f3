namespace Siemens.Welrator.Hmi.Utah.GraphX
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// Screen item Manager interface: the manager registered for the screen item type.
    /// </summary>
    public interface IScreenItemManager : IHmiObjects
    {
    }
}
