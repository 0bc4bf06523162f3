using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;

namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
    /// <summary>
    /// This class provides methods to create instances of <see cref="ISplTypeInfo"/>.
    /// </summary>
    /// <remarks>
    /// The main task of the class is to create instances of <see cref="ISplTypeInfo"/>.
    /// Instances of <see cref="ISplTypeInfo"/> can only be created with instances of
    /// <see cref="INamedValueType"/> therefore each <see cref="ISplTypeInfo"/> provides
    /// the name translation of named values of the <see cref="INamedValueType"/>.
    /// </remarks>
    public class SplTypeInfoFactory : ISplTypeInfoFactory
    {
        /// <summary>
        /// Private constructor; use Instance.
        /// </summary>
        private SplTypeInfoFactory()
        {
        }

        /// <summary>
        /// Creates an <see cref="ISplTypeInfo"/> instance for PLC simulation
        /// </summary>
        /// <returns>An <see cref="ISplTypeInfo"/> instance.</returns>
        public ISplTypeInfo Create(TypeClass typeClass, INamedValueType namedValueType)
        {
            // A null namedValueType still yields an SplTypeInfo whose SymbolicTypeInfo is null, so
            // IsNamedValueType reports false.
            ISymbolicTypeInfo symbolicTypeInfo = null;
            if (namedValueType != null)
            {
                symbolicTypeInfo = new SymbolicTypeInfo(namedValueType);
            }
            return new SplTypeInfo(typeClass, symbolicTypeInfo);
        }

        /// <summary>
        /// Singleton instance of the factory
        /// </summary>
        public static readonly ISplTypeInfoFactory Instance = new SplTypeInfoFactory();
    }
}
