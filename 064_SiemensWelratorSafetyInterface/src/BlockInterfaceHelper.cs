namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Helpers over F-block interfaces; 073's data members finder names the class (by a using alias) and uses none
    /// of its members yet.
    /// </summary>
    internal static class BlockInterfaceHelper
    {
    }
}
