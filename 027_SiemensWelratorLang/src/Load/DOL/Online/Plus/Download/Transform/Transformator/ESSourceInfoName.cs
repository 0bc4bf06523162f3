/*
 * Turns an OnlineRid into an "EsInfo_" name built from its low 16 bits.
 */
using System;
using System.Globalization;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    internal class ESSourceInfoName
    {
        #region Public functions

        public static string CreateFromOnlineRid(OnlineRid rid)
        {
            // For example, 0x12345678 masks to 0x5678 and gives EsInfo_5678, formatted
            // culture-invariantly.
            return string.Format(CultureInfo.InvariantCulture, "EsInfo_{0:X4}", (UInt32)((uint)rid & 0x0000ffffU));
        }

        #endregion
    }
}
