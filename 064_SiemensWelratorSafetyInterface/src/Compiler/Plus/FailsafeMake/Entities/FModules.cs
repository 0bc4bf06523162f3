/*
 * Collects which F modules, channels, sub-channels and qualifiers are in use, and maps each pair
 * of overall bit address and direction to its cover channel. Add records one channel use into both
 * structures. The merging constructor combines several collections, merging channel usage for
 * modules that appear more than once. GetUsedChannelFor resolves an address and direction back to
 * the registered channel and throws when none exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities
{
	internal class FModules : IFModules
	{
		public FModules()
		{
			m_UsedFModules = new Dictionary<IFModule, UsedFModule>();
			m_UsedFChannels = new Dictionary<BitAddressDirectionMapping, ICoverChannel>();
		}

		public FModules(IEnumerable<IFModules> usedFModulesArray)
			: this()
		{
			// The first UsedFModule seen for a module is stored as is, so later duplicates are
			// merged into that same object from the source collection.
			foreach (var usedFModule in usedFModulesArray)
			{
				foreach (var module in usedFModule)
				{
					var fModule = module.FModule;
					if (!m_UsedFModules.ContainsKey(fModule))
					{
						m_UsedFModules.Add(fModule, module);
					}
					else
					{
						var collectorModule = m_UsedFModules[fModule];
						foreach (var collectorChannel in module.UsedChannels)
						{
							if (!collectorModule.TryGetUsedFChannel(collectorChannel.Channel, out var usedFChannel))
							{
								// A channel unknown to the collected module is taken over as the
								// source's UsedFChannel object.
								collectorModule.AddChannel(collectorChannel);
							}
							else
							{
								// For a channel that is already known, its qualifiers and
								// sub-channels are added to the existing entry.
								foreach (var qualifier in collectorChannel.UsedQualifiers)
								{
									usedFChannel.UsedQualifiers.Add(qualifier);
								}
								foreach (var subchannel in collectorChannel.UsedSubChannels)
								{
									usedFChannel.UsedSubChannels.Add(subchannel);
								}
							}
						}
					}
				}
				// Address mappings are copied only when the source is an FModules; for a key
				// present in several sources, the last one wins.
				CopyDictionariesIfNeeded(usedFModule as FModules);
			}
		}

		private void CopyDictionariesIfNeeded(FModules fModules)
		{
			if (fModules == null)
			{
				return;
			}
			foreach (var source in fModules.m_UsedFChannels)
			{
				m_UsedFChannels[source.Key] = source.Value;
			}
		}

		public ICoverChannel GetUsedChannelFor(uint overallBitAddress, Direction direction)
		{
			var key = new BitAddressDirectionMapping { Direction = direction, OverallBitAddress = overallBitAddress };
			if (!m_UsedFChannels.TryGetValue(key, out var coverChannel))
			{
				throw new FCoverChannelNotFoundException("No channel found for bit address " + overallBitAddress + " and direction " + direction);
			}
			return coverChannel;
		}

		public void Add(ICoverChannel channel, uint absOffset, Direction direction, IFModule fModule, bool inQualifierRange)
		{
			// Creates the module entry on first use of the module.
			if (!TryGetFModule(fModule, out var usedFModule))
			{
				usedFModule = UsedFModule.CreateNew(fModule);
				m_UsedFModules.Add(usedFModule.FModule, usedFModule);
			}

			// Usage is recorded before the address check below, so a mismatch exception leaves the
			// sub-channel or qualifier already added.
			AddUsedFChannel(channel: channel, absOffset: absOffset, direction: direction, usedFModule: usedFModule, inQualifierRange: inQualifierRange);
			var key = new BitAddressDirectionMapping { Direction = direction, OverallBitAddress = absOffset };
			if (!m_UsedFChannels.TryGetValue(key, out var registeredChannel))
			{
				m_UsedFChannels.Add(key, channel);
			}
			else
			{
				// A second registration for the same address and direction must be the same
				// channel; otherwise it throws.
				if (!registeredChannel.Equals(channel))
				{
					throw new FailsafeException("Missmatch between coverChannel and channel!");
				}
			}
		}

		public void Add(IFModule fModule)
		{
			// Adds an empty entry; an existing entry is left as is.
			if (!m_UsedFModules.ContainsKey(fModule))
			{
				m_UsedFModules.Add(fModule, UsedFModule.CreateNew(fModule));
			}
		}

		public void Clear()
		{
			m_UsedFModules.Clear();
			m_UsedFChannels.Clear();
		}

		/// <summary>
		/// Enumerates module entries in dictionary order, which is not guaranteed to be insertion
		/// order.
		/// </summary>
		public IEnumerator<UsedFModule> GetEnumerator()
		{
			return m_UsedFModules.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private readonly Dictionary<IFModule, UsedFModule> m_UsedFModules;
		private readonly Dictionary<BitAddressDirectionMapping, ICoverChannel> m_UsedFChannels;

		private void AddUsedFChannel(ICoverChannel channel, uint absOffset, Direction direction, UsedFModule usedFModule, bool inQualifierRange)
		{
			if (!usedFModule.TryGetUsedFChannel(channel, out var usedFChannel))
			{
				usedFChannel = UsedFChannel.CreateNew(channel);
				usedFModule.AddChannel(usedFChannel);
			}
	
			var fChannel = usedFChannel.Channel.Channel;
			// Only inputs in the qualifier range are recorded as qualifiers; outputs always go to
			// sub-channels, whatever inQualifierRange says.
			if (direction == Direction.Input & inQualifierRange)
			{
				byte subChannelOfQualifierBitAddress = fChannel.GetSubChannelOfQualifierBitAddress(absOffset);
				usedFChannel.UsedQualifiers.Add(subChannelOfQualifierBitAddress);
				return;
			}
			byte subChannel = fChannel.SubChannelOfBitAddress(absOffset);
			usedFChannel.UsedSubChannels.Add(subChannel);
		}

		private bool TryGetFModule(IFModule fModule, out UsedFModule usedFModule)
		{
			// Linear search over the entries by FModule equality, not a dictionary lookup.
			usedFModule = this.SingleOrDefault((UsedFModule t) => t.FModule.Equals(fModule));
			return usedFModule != null;
		}

		/// <summary>
		/// As a struct key, default value equality makes two keys equal when both address and
		/// direction match.
		/// </summary>
		private struct BitAddressDirectionMapping
		{
			public uint OverallBitAddress { get; set; }

			public Direction Direction { get; set; }
		}
	}
}
