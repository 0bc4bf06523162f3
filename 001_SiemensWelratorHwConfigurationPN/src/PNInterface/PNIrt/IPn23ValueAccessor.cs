using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    public interface IPn23ValueAccessor
    {
        /// <summary>
        /// Gets the Pn23 value from the attribute all and sync.
        /// </summary>
        /// <param name="configAttributes">contains all attributes without restrictions</param>
        /// <param name="attributeProperties">restricted attributes</param>
        /// <param name="accessCode">feature specific access code</param>
        /// <param name="defaultValue">default value to return</param>
        uint GetPn23Value(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, uint defaultValue);
        /// <summary>
        /// With checkOnly set, the value is only checked and not written.
        /// </summary>
        void SetPn23(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, uint newValue, bool checkOnly);
    }
}
