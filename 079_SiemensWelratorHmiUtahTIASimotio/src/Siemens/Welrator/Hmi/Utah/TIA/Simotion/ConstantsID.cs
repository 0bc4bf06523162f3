using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Ids of the host's named constants (<see cref="IOEMSimotionIntegration.GetConstant"/>); 5 and 6 are
	/// the clipboard formats of the workbench's objects and symbols.
	/// </summary>
	public sealed class ConstantsID
	{
		public const uint PropertyCheckExtraSettingsDownloadHMI = 7;

		private ConstantsID()
		{
		}
	}
}
