using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Factory for creating SplTypeInfo instances for a debug NamedValueType object.
    /// </summary>
    [PublicUse]
    public interface ISplTypeInfoFactory
    {
        /// <summary>
        /// Creates an SplTypeInfo instance for the given typeClass and NamedValue object.
        /// </summary>
        /// <param name="typeClass">TypeClass of the element in the parent type system.</param>
        /// <param name="namedValueType">NamedValueType for which the SplTypeInfo instance should be created.</param>
        /// <returns>SplTypeInfo instance.</returns>
        ISplTypeInfo Create(TypeClass typeClass, INamedValueType namedValueType);
    }
}
