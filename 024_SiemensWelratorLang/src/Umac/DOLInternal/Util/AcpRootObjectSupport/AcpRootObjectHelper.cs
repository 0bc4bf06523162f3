using System;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport
{
	/// <summary>
	/// Provides functionality regarding <see cref="AcpRootObject"/> like extraction
	/// from domain objects or factory methods.
	/// </summary>
	public static class AcpRootObjectHelper
	{
		/// <summary>
		/// Tries to extract the <see cref="AcpRootObject"/> from the argument. Throws an exception if
		/// the argument is null, not IServiceProvider or <see cref="IAcpRootObjectProvider"/> could not
		/// be retrieved from it.
		/// </summary>
		/// <param name="domainObject">The domain object that might supports AcpRootObjectProvider.</param>
		/// <returns><see cref="AcpRootObject"/> instance retrieved from the domain object.</returns>
		public static AcpRootObject GetFromDomainObject(object domainObject)
		{
			// The checks run in lookup order: service routing, then the provider, then a valid
			// root object. Each failure throws with its own message.
			if (domainObject == null)
			{
				throw new ArgumentNullException(nameof(domainObject));
			}

			if (!(domainObject is IServiceProvider acpRootDomainObject))
			{
				throw new ArgumentException(
					$"{domainObject} does not support service routing via IServiceProvider");
			}

			if (!acpRootDomainObject.TryGetService<IAcpRootObjectProvider>(out var provider))
			{
				throw new ArgumentException(
					$"{domainObject} does not support service IAcpRootObjectProvider");
			}

			// A provider that reports failure is turned into an exception here, not into
			// AcpRootObject.Empty.
			if (!provider.TryGetAcpRootObject(out var result))
			{
				throw new ArgumentException(
					$"{domainObject} does not provide a valid instance of {nameof(AcpRootObject)}");
			}

			return result;
		}

		/// <summary>
		/// Tries to extract the <see cref="AcpRootObject"/> from the argument. Returns false if
		/// the argument is null, not IServiceProvider or <see cref="IAcpRootObjectProvider"/> could not
		/// be retrieved or could be retrieved but failed.
		/// </summary>
		/// <param name="domainObject">The domain object that might supports AcpRootObjectProvider.</param>
		/// <param name="acpRootObject">The out instance of <see cref="AcpRootObject"/> if found</param>
		/// <returns>true if the instance of <see cref="AcpRootObject"/> can be returned otherwise false</returns>
		public static bool TryGetFromDomainObject(object domainObject, out AcpRootObject acpRootObject)
		{
			// A null argument still throws. Only a missing service routing or a missing provider
			// yields false.
			if (domainObject == null)
			{
				throw new ArgumentNullException(nameof(domainObject));
			}

			if (domainObject is IServiceProvider acpRootDomainObject &&
				acpRootDomainObject.TryGetService<IAcpRootObjectProvider>(out var provider))
			{
				// The provider's own result passes through unchanged, including whatever out value
				// it set on failure.
				return provider.TryGetAcpRootObject(out acpRootObject);
			}

			// Assigned so the out value is defined on every false path.
			acpRootObject = AcpRootObject.Empty;
			return false;
		}
	}
}
