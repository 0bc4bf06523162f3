/*
 * A constant record that also carries the ref id of a simatic storage ident. It is built by
 * copying the fields of an existing constant record.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempAddressData : TempConstantData
    {
        internal TempAddressData TmpAddressData => this;

        public int SimaticStorageRefId { get; set; }

        /// <summary>
        /// The init info object is passed on by reference, so this record and the source share it.
        /// A Format or Value change made through either one shows in both.
        /// </summary>
        internal TempAddressData(int simaticStorageRefId, TempConstantData tempConstantData) : base(tempConstantData.InitInfoValue, tempConstantData.StringValue, tempConstantData.IsSymbolic, tempConstantData.FormatFlags, tempConstantData.TmpOperandData)
        {
            SimaticStorageRefId = simaticStorageRefId;
        }
    }
}
