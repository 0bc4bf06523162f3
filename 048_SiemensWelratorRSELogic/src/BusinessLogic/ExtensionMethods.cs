using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// Provides extention methods to the AwApi for easier access
    /// </summary>
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Returns the core CoreObject attributes
        /// </summary>
        /// <param name="coreObject">The CoreObject</param>
        /// <returns>ICoreAttributes</returns>
        public static ICoreAttributes GetCoreAttributes(this IRSECoreObject coreObject)
        {
            return coreObject.GetAttributeSet<ICoreAttributes>();
        }

        /// <summary>
        /// Casts without checking the type, so an attribute set of another type throws
        /// InvalidCastException.
        /// </summary>
        public static T GetAttributeSet<T>(this IRSECoreObject coreObject) where T : IAttributeSet
        {
            return (T)((Siemens.Automation.ObjectFrame.ICoreObject)coreObject.TheObject).GetAttributeSet(typeof(T));
        }
    }
}
