/*
 * A simatic storage record that adds a type operand ref id. It is the base of the absolute global
 * access record.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class TempBlockAccessData : TempSimaticStorageData
    {
        internal TempBlockAccessData TmpBlockAccessData => this;

        public int TypeOperandRefID { get; set; }

        /// <summary>
        /// Nine storage values are re-read from the source and forwarded. The source's
        /// TmpSimaticStorageData is passed as the underlying storage layer.
        /// </summary>
        internal TempBlockAccessData(int typeOperandRefId, TempSimaticStorageData tmpSimaticStorageData) : base(tmpSimaticStorageData.AbsOffset, tmpSimaticStorageData.IdPath, tmpSimaticStorageData.Section, tmpSimaticStorageData.AccessedArea, tmpSimaticStorageData.AccessModifier, tmpSimaticStorageData.AccessObjects, tmpSimaticStorageData.IsSymbolicOnly, tmpSimaticStorageData.IsReadOnly, tmpSimaticStorageData.Accessibility, tmpSimaticStorageData.TmpSimaticStorageData)
        {
            TypeOperandRefID = typeOperandRefId;
        }
    }
}
