/*
 * Abstract base that keeps the core object a domain-model wrapper was built from and exposes it
 * unchanged.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.TagDomainModel
{
	internal abstract class DomainModelObjectBasedOnCoreObject
	{
		protected DomainModelObjectBasedOnCoreObject(ICoreObject coreObject)
		{
			this.m_CoreObject = coreObject;
		}

		public ICoreObject CoreObject
		{
			get
			{
				return this.m_CoreObject;
			}
		}

		private readonly ICoreObject m_CoreObject;
	}
}
