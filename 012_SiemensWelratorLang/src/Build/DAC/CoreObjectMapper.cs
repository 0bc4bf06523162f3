/*
 * Converts between raw byte ids and core objects. TryGetCoreObject parses the bytes into an
 * ObjectId and looks the instance up in the injected core context, and TryGetCoreObjectId turns an
 * object's Id back into bytes. Both methods throw ArgumentNullException on a null argument.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DACPrivate;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class CoreObjectMapper : ICoreObjectMapper
	{
		internal interface IServices
		{
			ICoreContext CoreContext { get; }
		}

		private readonly IServices m_Services;

		public CoreObjectMapper(IServices services)
		{
			m_Services = services ?? throw new ArgumentNullException("services");
		}

		ICoreObject ICoreObjectMapper.TryGetCoreObject(byte[] id)
		{
			if (id == null)
			{
				throw new ArgumentNullException("id");
			}
			ObjectId id2 = ObjectId.Parse(id);
			return m_Services.CoreContext.LookupInstance(id2);
		}

		byte[] ICoreObjectMapper.TryGetCoreObjectId(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			return coreObject.Id.ToByteArray();
		}
	}
}
