/*
 * Serves as a single shared factory that creates a named value type validator for a declaration,
 * using that declaration's unit access checker.
 */
using System;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	internal class ExternalTypeDataValidationFactory : IExternalTypeDataValidationFactory
	{
		public static IExternalTypeDataValidationFactory Instance { get; } = new ExternalTypeDataValidationFactory();
		private ExternalTypeDataValidationFactory()
		{
		}
		public IExternalTypeDataValidator GetNamedValueTypeValidator(IDeclaration declaration)
		{
			// A null declaration throws.
			if (declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}
			return new NamedValueTypeValidator(declaration,
				declaration.StorageManager.UnitAccessChecker);
		}
	}
}
