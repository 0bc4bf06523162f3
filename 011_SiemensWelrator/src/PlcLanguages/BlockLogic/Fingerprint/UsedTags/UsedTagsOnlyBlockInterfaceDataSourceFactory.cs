/*
 * Creates a UsedTagsOnlyBlockInterfaceDataSource for a core object that has an IECPL object with
 * an ident manager. A raw object that is not an ICoreObject, or that lacks an IECPL object or an
 * ident manager, causes an ArgumentException. One rejected by the loadable creation check receives
 * the shared not-supported data source instead. m_LoadableCreationCheck is assigned only in
 * OnAttach, so the factory must be attached before CreateDataSource is called.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.Lang.Loader.DOL;
using IIdentManagerExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.UsedTags
{
	internal class UsedTagsOnlyBlockInterfaceDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		private ILoadableCreationCheck m_LoadableCreationCheck = null;

		public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
		{
			if (computationContext == null)
			{
				throw new ArgumentNullException(nameof(computationContext));
			}

			ICoreObject co = configurationData.RawObject as ICoreObject;
			if (co == null)
			{
				throw new ArgumentException("unsupported RawObject", nameof(configurationData));
			}

			IIECPLObject iecplObject = co.GetIECPLObject();
			if (iecplObject == null)
			{
				throw new ArgumentException("not an IECPL object: " + co.GetName(), nameof(configurationData));
			}

			if (!m_LoadableCreationCheck.IsSupported(iecplObject))
			{
				return FingerprintNotSupportedDataSource.GetInstance();
			}

			IIdentManagerExternal identManager = iecplObject.IdentManager;
			if (identManager == null)
			{
				throw new ArgumentException("does not provide an ident manager: " + iecplObject.Name, nameof(configurationData));
			}

			return new UsedTagsOnlyBlockInterfaceDataSource(identManager, co);
		}

		protected override bool OnAttach()
		{
			// Resolved before the base OnAttach is called, so the check is in place once
			// attachment completes.
			m_LoadableCreationCheck = WorkingContext.DlcResolver.Get<ILoadableCreationCheck>();

			return base.OnAttach();
		}
	}
}
