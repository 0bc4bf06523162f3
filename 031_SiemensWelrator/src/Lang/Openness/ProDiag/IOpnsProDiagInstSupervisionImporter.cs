using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// The opns pro diag inst supervision importer, as its users call it.
    /// </summary>
    public interface IOpnsProDiagInstSupervisionImporter
    {
        /// <summary>Keeps the recreation info of the data block or tag table until its instance supervisions are recreated.</summary>
        void StoreRecreationInfoForBlockOrTagTable(ICoreObject blockOrTagTableCoreObject, IInstSupervisionContainerRecreationInfo recreationInfo);

        /// <summary>Recreates the instance supervisions of the data block or tag table with the info kept for it.</summary>
        void RecreateInstSupervisionsWithStoredInfo(ICoreObject blockOrTagTableCoreObject, IInstSupervisionRecreationErrorHandler instSupervisionRecreationErrorHandler);
    }
}
