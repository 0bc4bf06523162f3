/*
 * Creates the failsafe organization block from the creation information it is given. Create adds a
 * type postfix and automatic numbering to the supplied init values only where those keys are
 * missing. It then decorates them with a fixed system-user organization identity and has the block
 * service create the block. The block is then made visible, set to open without creating tags for
 * simple access, and given the system-generated BRIVOBEX code block settings.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class FobCreator : IBlockCreator
	{
		private readonly IBlockClassificationHeaderDecorator m_BlockClassificationHeaderDecorator;
		private readonly FobCreationInformation m_FobCreationInformation;
		private readonly ISystemGeneratedBrivobexBlockSettings m_SystemGeneratedBrivobexBlockSettings;
		private readonly IExternalServices m_ExternalServices;

		public FobCreator(IExternalServices externalServices, IBlockClassificationHeaderDecorator classificationHeaderDecorator, FobCreationInformation fobCreaInfo, ISystemGeneratedBrivobexBlockSettings systemGeneratedBrivobexBlockSettings)
		{
			if (classificationHeaderDecorator == null) throw new ArgumentNullException(nameof(classificationHeaderDecorator));
			if (fobCreaInfo == null) throw new ArgumentNullException(nameof(fobCreaInfo));
			if (systemGeneratedBrivobexBlockSettings == null) throw new ArgumentNullException(nameof(systemGeneratedBrivobexBlockSettings));
			if (externalServices == null) throw new ArgumentNullException(nameof(externalServices));

			m_BlockClassificationHeaderDecorator = classificationHeaderDecorator;
			m_FobCreationInformation = fobCreaInfo;
			m_SystemGeneratedBrivobexBlockSettings = systemGeneratedBrivobexBlockSettings;
			m_ExternalServices = externalServices;
		}

		#region Implementation of IBlockCreator

		public IFBlock Create(IFBlock basedBlock)
		{
			var initValues = m_FobCreationInformation.InitValues;
			// The collection belongs to m_FobCreationInformation and is changed in place, and
			// values the caller already set win. For example, a supplied TypePostfix stays as
			// given, while AutoNumber true is added only if that key is absent.
			if (!initValues.AllKeys.Contains("TypePostfix"))
			{
				initValues.Add("TypePostfix", "Safety");
			}

			if (!initValues.AllKeys.Contains("AutoNumber"))
			{
				initValues.Add("AutoNumber", true);
			}

			// The identity is fixed here rather than passed in, so every block this creates is
			// decorated the same way.
			m_BlockClassificationHeaderDecorator.DecorateInitialValues(initValues,
				new FBlockIdentity(BlockMainRole.Organization, BlockOrigin.SystemUser, BlockGroup.System,
					BlockName.Organization));

			// The creation information and the edited init values are both passed, so the service
			// receives the added entries.
			var fob = m_ExternalServices.GetBlockService()
					.CreateFailsafeOrganisationBlock(m_FobCreationInformation, initValues);

			fob.HiddenFromUser = false;
			fob.OpensWithoutCreationOfTagsForSimpleAccess = true;
			m_SystemGeneratedBrivobexBlockSettings.ApplyCodeBlockSettings(fob);
			return fob;
		}

		#endregion
	}
}
