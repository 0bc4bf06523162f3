using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using System;

namespace Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport
{
	/// <summary>
	/// A default implementation of IAcpRootObjectProvider to be used by domain objects. Delivers an instance of
	/// <see cref="AcpRootObject" /> built with the help of a factory method.
	/// </summary>
	/// <typeparam name="TAcpDomainObjectImpl">The type of the domain object configured by this provider.</typeparam>
	public class DefaultAcpRootObjectProvider<TAcpDomainObjectImpl>
		: IAcpRootObjectProvider
	{
		/// <summary>
		/// The factory runs on every TryGetAcpRootObject call and nothing is cached. Each call
		/// therefore reflects what the factory returns at that moment.
		/// </summary>
		protected TAcpDomainObjectImpl AcpRootDomainObject { get; }

		private Func<TAcpDomainObjectImpl, AcpRootObject> AcpRootObjectFactory { get; }

		/// <summary>
		/// Intializes a new instance with a object upon which the given factory method will operate.
		/// </summary>
		/// <param name="acpRootDomainObject">An instance of the type managed by this provider.</param>
		/// <param name="acpRootObjectFactory">A method that will create an instance of <see cref="AcpRootObject"/>.</param>
		public DefaultAcpRootObjectProvider(
			TAcpDomainObjectImpl acpRootDomainObject,
			Func<TAcpDomainObjectImpl, AcpRootObject> acpRootObjectFactory)
		{
			// For a value-type TAcpDomainObjectImpl this comparison is always false, so only
			// reference types can be rejected.
			if (acpRootDomainObject == null)
			{
				throw new ArgumentNullException(nameof(acpRootDomainObject));
			}

			if (acpRootObjectFactory == null)
			{
				throw new ArgumentNullException(nameof(acpRootObjectFactory));
			}

			AcpRootDomainObject = acpRootDomainObject;
			AcpRootObjectFactory = acpRootObjectFactory;
		}

		bool IAcpRootObjectProvider.TryGetAcpRootObject(out AcpRootObject acpRootObject)
		{
			acpRootObject = AcpRootObjectFactory(AcpRootDomainObject);

			// Success means the factory result differs from AcpRootObject.Empty. The out value is
			// set even when false is returned.
			return AcpRootObject.Empty.Equals(acpRootObject) == false;
		}
	}
}
