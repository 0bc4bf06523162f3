/*
 * Adds the message shown when a standard program is loaded onto an active failsafe Classic device.
 * The base BuildMessages calls both overrides here. This variant only adds a special message under
 * the failsafe category line and asks for no PLC stop or password.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Core;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
	/// <summary>
	/// Logic for downloading a Classic safety control from a standard control.
	/// </summary>
	internal class StandardToFailsafeClassicHwcnDownload : StandardToFailsafeHwcnDownloadBase
	{
        /// <summary>
        /// CTor
        /// </summary>
		internal StandardToFailsafeClassicHwcnDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase)
			: base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase) {}

		#region Overrides of StandardToFailsafeDownloadBase

		protected override void DisplayMessageForLoadingFromStdToF()
		{
            // The generator and the category line are created first, because
            // GenerateSpecialMessage uses LoadMessageGenerator and MainCategoryLine.
            CreateLoadMessageGenerator();
            CreateFailsafeCategoryLine();
		    LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget ?? LoadServiceData.LoadConnection.CardReaderSlot,
                    MainCategoryLine, "MessageCannotDeleteSdb99");
		}

		/// <summary>
		/// Left empty, so the Classic path adds no stop or password messages.
		/// </summary>
		protected override void AskForPlcStopAndPassword() {}

		#endregion
	}
}
