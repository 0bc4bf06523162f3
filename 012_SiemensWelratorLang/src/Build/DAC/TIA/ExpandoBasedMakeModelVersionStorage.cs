/*
 * Reads and stores the make model version Guid of one PLC target under "MakeModelVersion" in the
 * expando data of the target's program info. This is the same attribute used by the JSON factory's
 * services, so both see the same value.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DACPrivate.TIA;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DAC.TIA
{
	internal class ExpandoBasedMakeModelVersionStorage : IExpandoBasedMakeModelVersionStorage
	{
		private const string c_AttributeName = "MakeModelVersion";

		private readonly ICoreObject m_Target;

		internal ExpandoBasedMakeModelVersionStorage(ICoreObject target)
		{
			m_Target = target ?? throw new ArgumentNullException("target");
		}

		public Guid GetStoredVersion()
		{
			IGenericAttributeSet programInfoAttributeSet = GetProgramInfoAttributeSet();
			if (programInfoAttributeSet == null)
			{
				// Missing program info gives Guid.Empty, the same result as an unset attribute, so
				// callers cannot tell these two cases apart.
				return Guid.Empty;
			}
			return programInfoAttributeSet.GetAttribute("MakeModelVersion", Guid.Empty);
		}

		public void StoreVersion(Guid guid)
		{
			IGenericAttributeSet value = GetProgramInfoAttributeSet() ?? throw new InvalidOperationException("Not able to get attribute 'MakeModelVersion'");
			value.SetAttribute("MakeModelVersion", guid);
		}

		private IGenericAttributeSet GetProgramInfoAttributeSet()
		{
			// Missing target info throws even on a read, unlike missing program info, which only
			// yields null.
			ITargetInfoContainer targetInfo = m_Target.GetTargetInfo();
			if (targetInfo == null)
			{
				throw new InvalidOperationException("Not able to get ITargetInfoContainer for PLC '" + m_Target.GetName() + "'");
			}
			ICoreObject programInfo = targetInfo.ProgramInfo;
			return programInfo?.GetIECPLExpandoData();
		}
	}
}
