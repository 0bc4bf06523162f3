using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	/// <summary>
	/// A single point that creates the type system services.
	/// </summary>
	public interface ITypeSystemServicesFactory
	{
		IArrayNameParser CreateArrayNameParser();

		IGlobalConstantProvider CreateGlobalConstantProvider(
			IGlobalConstantProviderServices services);

		/// <summary>
		/// An array name parser that resolves global constant names inside array bounds.
		/// </summary>
		IArrayNameParser CreateGlobalConstantResolvingArrayNameParser(
			IGlobalConstantResolvingArrayNameParserServices services);

        /// <summary>
        /// Creates a block object for the given IECPLObject.
        /// </summary>
        /// <param name="iecplObject">The IECPLObject associated with the block object.</param>
        /// <returns>The new IBlockObject instance</returns>
        IBlockObject CreateBlockObject(IIECPLObject iecplObject);
	}
}
