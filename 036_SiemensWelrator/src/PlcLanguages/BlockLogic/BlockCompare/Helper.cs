using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.TagTable;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Gives the compare of tag tables the ids of the tag table fingerprints that do not decide whether an
    /// online and an offline tag table are equal (see TagTableUploadRun).
    /// </summary>
    public class Helper
    {
        public FingerprintId TagTableInvalidContentFingerprintId
        {
            get { return TagTableFingerprintIds.InvalidContentFingerprintId; }
        }

        public FingerprintId TagTableInvalidConstantsFingerprintId
        {
            get { return TagTableFingerprintIds.InvalidConstantsFingerprintId; }
        }

        public FingerprintId TagTableCompleteContentFingerprintId
        {
            get { return TagTableFingerprintIds.CompleteContentFingerprintId; }
        }

        public FingerprintId TagTableCompleteConstantsFingerprintId
        {
            get { return TagTableFingerprintIds.CompleteConstantsFingerprintId; }
        }
    }
}
