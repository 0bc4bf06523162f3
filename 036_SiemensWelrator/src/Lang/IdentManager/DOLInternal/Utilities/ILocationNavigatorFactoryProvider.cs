using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// This interface delivers location navigator factory.
    /// </summary>
    public interface ILocationNavigatorFactoryProvider
    {
        /// <summary>
        /// Creates location navigator instance.
        /// </summary>
        /// <returns>location navigator instance</returns>
        IStandardLocationNavigatorFactory CreateStandardLocationNavigatorFactory();
    }
}
