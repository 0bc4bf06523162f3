/*
 * Creates a UsedTagsDataSource for a block's core object by walking down to its IECPL object and
 * that object's ident manager. Objects rejected by the loadable creation check get the shared
 * not-supported data source instead, and other unusable input throws ArgumentException. OnAttach
 * must run before CreateDataSource, because it is what resolves m_LoadableCreationCheck from the
 * working context's DLC resolver.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Loader.DOL;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.UsedTags
{
	class UsedTagsDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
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

			// An unsupported object is not an error: the caller receives a data source that
			// reports not supported.
			if (!m_LoadableCreationCheck.IsSupported(iecplObject))
			{
				return FingerprintNotSupportedDataSource.GetInstance();
			}
			
			var identManager = iecplObject.IdentManager;
			if (identManager == null)
			{
				throw new ArgumentException("does not provide an ident manager: " + iecplObject.Name, nameof(configurationData));
			}

			return new UsedTagsDataSource(identManager, co);
		}

		protected override bool OnAttach()
		{
			m_LoadableCreationCheck = WorkingContext.DlcResolver.Get<ILoadableCreationCheck>();

			return base.OnAttach();
		}
	}
}
