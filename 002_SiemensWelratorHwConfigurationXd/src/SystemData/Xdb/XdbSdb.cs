/*
 * Minimal base for XDB SDB record types on RawDataBase. Its Serialize override returns null
 * instead of bytes, so callers cannot get record data from Serialize.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    /// <summary>
    /// Xdb Sdb data Base class
    /// </summary>
    internal class XdbSdb : RawDataBase
    {
        public XdbSdb()
        {
        }
        public override Byte[] Serialize()
        {
            return null;
        }
    }

}
