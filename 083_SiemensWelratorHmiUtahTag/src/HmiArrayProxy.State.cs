using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// The life state of the array proxy: that of the data type it wraps.
    /// </summary>
    public partial class HmiArrayProxy
    {
        [NotScan, System.ComponentModel.Browsable(false)]
        public bool Deleted
        {
            get { return baseHmiObject.Deleted; }
        }

        public bool IsExternalStringType()
        {
            return ((IDataTypeInfoService)baseHmiObject).IsExternalStringType();
        }

        [NotScan, System.ComponentModel.Browsable(false)]
        public bool Prototype
        {
            get { return baseHmiObject.Prototype; }
        }
    }
}
