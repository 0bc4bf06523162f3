/*
 * Shows banners in a frame info area that describe how a block is opened, and rebuilds them
 * whenever the open mode provider raises OpenModeChanged. Each rebuild first removes every banner
 * added before. It then shows either a single banner for an idents-inconsistent open mode, or one
 * banner for each open mode whose state is a lock held in another session or application or a lost
 * project connection. m_ShownBannerCategories records which states have a banner and under which
 * category, and RemoveAllFrameInfos removes exactly those. The constructor builds the first set of
 * banners before subscribing, and Dispose unsubscribes and makes late notifications do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
	internal sealed class FrameInfoAreaBasedOpenModeVisualizer : IDisposable
	{
		/// <summary>
		/// Keyed by open mode state, so at most one banner exists per state; the value is the
		/// category under which that banner was set and must later be removed.
		/// </summary>
		private readonly Dictionary<OpenMode, string> m_ShownBannerCategories = new Dictionary<OpenMode, string>();
		private readonly IFrameInfoArea m_FrameInfoArea;
		private readonly IOpenModeProvider m_OpenModeProvider;
		private readonly IOpenModeDescriptorHandler<IFrameInfoAreaSupportFactory> m_FrameInfoAreaSupportFactoryCreator;
		private readonly IOpenModeDescriptorHandler<string> m_CategoryProvider;
		private IFrameInfoAreaSupportFactory m_ActiveFactory;
		private bool m_IsDisposed;

		public FrameInfoAreaBasedOpenModeVisualizer( IFrameInfoArea frameInfoArea,
			IOpenModeProvider openModeProvider,
			IOpenModeDescriptorHandler<IFrameInfoAreaSupportFactory> frameInfoAreaSupportFactoryCreator,
			IOpenModeDescriptorHandler<string> categoryProvider )
		{
			if ( frameInfoArea == null )
				throw new ArgumentNullException( "frameInfoArea" );

			if ( openModeProvider == null )
				throw new ArgumentNullException( "openModeProvider" );

			if ( frameInfoAreaSupportFactoryCreator == null )
				throw new ArgumentNullException( "frameInfoAreaSupportFactoryCreator" );

			if ( categoryProvider == null )
				throw new ArgumentNullException( "categoryProvider" );

			m_FrameInfoArea = frameInfoArea;
			m_OpenModeProvider = openModeProvider;
			m_FrameInfoAreaSupportFactoryCreator = frameInfoAreaSupportFactoryCreator;
			m_CategoryProvider = categoryProvider;

			UpdateFrameInfo();

			Attach();
		}

		private void Attach()
		{
			m_OpenModeProvider.OpenModeChanged += OpenModeChanged;
		}

		public void Detach()
		{
			m_OpenModeProvider.OpenModeChanged -= OpenModeChanged;
		}

		private void UpdateFrameInfo()
		{
			// Materialized once because the list is walked twice: first for the idents check, then
			// for adding banners.
			var openModes = m_OpenModeProvider.GetAvailableOpenModes().ToList();

			// Clearing first makes every update a full rebuild, so banners for states that have
			// disappeared go away.
			RemoveAllFrameInfos();

			var openModeWithInConsistentIdents = GetOpenModeWithInConsistentIdents( openModes );

			// This open mode suppresses all others. Its factory comes straight from its
			// descriptor, skipping the state filter, and the early return leaves the remaining
			// modes without banners.
			if ( openModeWithInConsistentIdents != null )
			{
				AddFrameInfo( openModeWithInConsistentIdents, openModeWithInConsistentIdents.HandleDescriptorWith( m_FrameInfoAreaSupportFactoryCreator ) );
				return;
			}

			AddFrameInfos( openModes );
		}

		private void AddFrameInfos( List<IOpenMode> openModes )
		{
			foreach ( var openMode in openModes )
			{
				// Skips states that already received a banner in this rebuild; for example, two
				// modes both in LockedByUserInOtherSession produce one banner.
				if ( m_ShownBannerCategories.Keys.Contains( openMode.State ) ) continue;
				AddFrameInfo( openMode );
			}
		}

		private void RemoveAllFrameInfos()
		{
			foreach ( var banner in m_ShownBannerCategories.Values )
				m_FrameInfoArea.RemoveInfo( banner );

			m_ShownBannerCategories.Clear();
		}

		private void AddFrameInfo( IOpenMode openMode, IFrameInfoAreaSupportFactory newsupportfactory )
		{
			// A null factory falls back to the state-filtered lookup. So when the idents
			// descriptor yields no factory, a banner appears only if the mode's state is one of
			// the three listed states.
			m_ActiveFactory = newsupportfactory ?? GetInfoAreaSupportFactory( openMode );

			if (m_ActiveFactory != null)
				AddFrameInfo( openMode.State, openMode.Descriptor, m_ActiveFactory );
		}

		private IFrameInfoAreaSupportFactory GetInfoAreaSupportFactory( IOpenMode openMode )
		{
			if ( !ShouldAddFrameInfoForOpenMode( openMode ) )
				return null;

			return openMode.HandleDescriptorWith( m_FrameInfoAreaSupportFactoryCreator );
		}

		private string GetBannerCategory( OpenModeDescriptor descriptor )
		{
			return descriptor.HandleWith( m_CategoryProvider );
		}

		/// <summary>
		/// Only these three states produce banners on the normal path; any other state yields a
		/// null factory and therefore no banner.
		/// </summary>
		private static bool ShouldAddFrameInfoForOpenMode( IOpenMode openMode )
		{
			switch ( openMode.State )
			{
				case OpenMode.LockedByUserInOtherSession:
				case OpenMode.LockedByUserInOtherApplication:
				case OpenMode.ProjectConnectionLost:
					return true;
			}

			return false;
		}

		private void AddFrameInfo( OpenMode openMode, OpenModeDescriptor descriptor, IFrameInfoAreaSupportFactory infoAreaSupportFactory )
		{
			// Also guards states reached through the idents path.
			if ( m_ShownBannerCategories.ContainsKey( openMode ) )
				return;

			var category = GetBannerCategory( descriptor );
			m_FrameInfoArea.SetInfo( category, infoAreaSupportFactory );
			m_ShownBannerCategories.Add( openMode, category );
		}

		private void OpenModeChanged( object sender, EventArgs eventArgs )
		{
			// Ignores notifications that still arrive after Dispose.
			if ( m_IsDisposed )
				return;

			UpdateFrameInfo();
		}

		private void AddFrameInfo( IOpenMode openMode )
		{
			var ifc = GetInfoAreaSupportFactory( openMode );
			AddFrameInfo( openMode, ifc  );
		}

		/// <summary>
		/// Returns the idents-inconsistent mode only when no know-how-protected mode is in the
		/// list. With both message ids present, the result is null and the normal path runs. With
		/// several inconsistent modes, the last one wins. Null entries and descriptors that are not
		/// message-id based pass through the null-conditional accesses without matching.
		/// </summary>
		private IOpenMode GetOpenModeWithInConsistentIdents( List<IOpenMode> openModes )
		{
			IOpenMode readOnlyIdentsInconsistentOpenMode = null;
			bool readOnlyKnowHowProtected = false;

			foreach ( var openMode in openModes )
			{
				var messageDescriptor = openMode?.Descriptor as MessageIdBasedOpenModeDescriptor;
				var messageId = messageDescriptor?.MessageId;

				if ( Equals( messageId, "BL_BLOCK_READONLY_IDENTS_INCONSISTENT" ) )
					readOnlyIdentsInconsistentOpenMode = openMode;
				else if ( Equals( messageId, "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED" ) )
					readOnlyKnowHowProtected = true;
			}

			if ( readOnlyIdentsInconsistentOpenMode == null || readOnlyKnowHowProtected )
				return null;

			return readOnlyIdentsInconsistentOpenMode;
		}

		/// <summary>
		/// Unsubscribes before setting the flag; banners already shown are left in place.
		/// </summary>
		public void Dispose()
		{
			Detach();
			m_IsDisposed = true;
		}
	}
}
