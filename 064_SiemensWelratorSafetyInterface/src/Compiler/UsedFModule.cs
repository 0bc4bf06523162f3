/*
 * Records one F module together with its channels that are in use, keyed by the underlying
 * IFChannel. Equality and hash code depend only on the module, so two entries for the same module
 * compare equal whatever channels they hold.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.Compiler
{
	internal class UsedFModule
	{
		private readonly IDictionary<IFChannel, UsedFChannel> m_UsedChannels;
		private UsedFModule(IFModule fModule)
		{
			FModule = fModule;
			m_UsedChannels = new Dictionary<IFChannel, UsedFChannel>();
		}

		public IFModule FModule { get; }

		public IEnumerable<UsedFChannel> UsedChannels => m_UsedChannels.Values;

		public void AddChannel(UsedFChannel usedFChannel)
		{
			// Dictionary.Add throws on a channel already present, so FModules checks
			// TryGetUsedFChannel first. The cast throws if the inner channel is not an IFChannel.
			m_UsedChannels.Add((IFChannel)usedFChannel.Channel.Channel, usedFChannel);
		}

		public bool TryGetUsedFChannel(ICoverChannel channel, out UsedFChannel usedFChannel)
		{
			return m_UsedChannels.TryGetValue((IFChannel)channel.Channel, out usedFChannel);
		}

		public static UsedFModule CreateNew(IFModule fModule)
		{
			return new UsedFModule(fModule);
		}

		public override int GetHashCode()
		{
			return FModule.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var usedfModule = obj as UsedFModule;
			if (usedfModule == null)
			{
				return false;
			}
			return FModule.Equals(usedfModule.FModule);
		}
	}
}
