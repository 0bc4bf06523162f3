/*
 * Wraps a factory session and a data collector behind one environment session that can be closed
 * once. The factory is reached through the factory session, and added block interfaces are handed
 * to the collector. After Close both paths throw InvalidOperationException, and closing the
 * environment also closes the factory session.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL
{
	internal class BlockInterfaceEnvironment : IBlockInterfaceEnvironmentSession
	{
		private IBlockInterfaceFactorySession BlockInterfaceFactorySession
		{
			get
			{
				// Every factory access goes through this guard, so a closed environment fails
				// instead of using a released session.
				if (m_Closed)
				{
					throw new InvalidOperationException("session already closed");
				}
				return m_BlockInterfaceFactorySession;
			}
		}

		public IBlockInterfaceFactory BlockInterfaceFactory
		{
			get
			{
				return BlockInterfaceFactorySession.BlockInterfaceFactory;
			}
		}

		public BlockInterfaceEnvironment(IBlockInterfaceFactorySession blockInterfaceFactorySession, DACPrivate.IBlockInterfaceDataCollector blockInterfaceDataCollector)
		{
			m_BlockInterfaceFactorySession = blockInterfaceFactorySession ?? throw new ArgumentNullException("blockInterfaceFactorySession");
			m_DataCollector = blockInterfaceDataCollector ?? throw new ArgumentNullException("blockInterfaceDataCollector");
		}

		public void AddToEnvironment(IBLBlockInterface blockInterface)
		{
			if (m_Closed)
			{
				throw new InvalidOperationException("session already closed");
			}
			if (blockInterface == null)
			{
				throw new ArgumentNullException("blockInterface");
			}
			m_DataCollector.Collect(blockInterface);
		}

		public void Close()
		{
			if (m_Closed)
			{
				return;
			}
			// The flag is set first, so the guards fail from here on and a second Close returns at
			// once; the factory session is therefore closed at most once.
			m_Closed = true;
			m_DataCollector = null;
			if (m_BlockInterfaceFactorySession != null)
			{
				m_BlockInterfaceFactorySession.Close();
			}
			m_BlockInterfaceFactorySession = null;
		}

		private bool m_Closed;

		private IBlockInterfaceFactorySession m_BlockInterfaceFactorySession;

		private DACPrivate.IBlockInterfaceDataCollector m_DataCollector;
	}
}
