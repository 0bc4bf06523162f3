/*
 * Maps debug-job flags, or a counter argument plus two user-intent booleans, to a numeric
 * attribute id. Each method returns the id through an out parameter and reports whether an id
 * applies. Both methods are static and keep no state, so they can be called in any order. Callers
 * should read the out value only when the method returns true; on false it stays 0.
 */
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes
{
    public class ModifyValueAttributeHandling
    {
        #region internal methods
        /// <summary>
        /// Tests the flags in a fixed priority. Drive comes first, then any of Counter, Timer,
        /// Struct, Variant or Array, then Unit, then a set that lacks Ascii or lacks P. The method
        /// returns false only for a set that holds both Ascii and P and none of the earlier flags.
        /// Example: None gives 3005 through the last check, Ascii|P gives false with id 0, and
        /// Drive|Array gives 3006 because Drive is checked first.
        /// </summary>
        internal static bool GetModifyValueAttributIdFromDebugValueJobFlags(DebugValueJobFlags flags, out long modifyValueAttributId)
        {
            modifyValueAttributId = 0;

            if ((flags & DebugValueJobFlags.Drive) != 0)
            {
                modifyValueAttributId = 3006;
                return true;
            }

            if ((flags & DebugValueJobFlags.Counter) != 0 ||
                (flags & DebugValueJobFlags.Timer) != 0 ||
                (flags & DebugValueJobFlags.Struct) != 0 ||
                (flags & DebugValueJobFlags.Variant) != 0 ||
                (flags & DebugValueJobFlags.Array) != 0)
            {
                modifyValueAttributId = 3005;
                return true;
            }

            if ((flags & DebugValueJobFlags.Unit) != 0)
            {
                modifyValueAttributId = 3008;
                return true;
            }

            if ((flags & DebugValueJobFlags.Ascii) == 0 || (flags & DebugValueJobFlags.P) == 0)
            {
                modifyValueAttributId = 3005;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false with id 0 when canModifyAddress is true; otherwise every counter argument
        /// gets an id and the result is true. For DB, Unknown, FC, UDT/UDTAlt and unlisted values,
        /// checkedUserIntention set together with checkedForJob clear picks the 3xxx id, and any
        /// other pairing picks the 1xxx id. So DB with (true, false) gives 3059 and DB with (true,
        /// true) gives 1009. FB and OB ignore both booleans.
        /// </summary>
        internal static bool GetModifyValueAttributIdFromCounterArgument(bool canModifyAddress, CounterArgument counterArgument, bool checkedUserIntention, bool checkedForJob, out long modifyValueAttributId)
        {
            modifyValueAttributId = 0;

            if (canModifyAddress)
            {
                return false;
            }

            switch (counterArgument)
            {
                case CounterArgument.DB:
                    if (checkedUserIntention && !checkedForJob)
                    {
                        modifyValueAttributId = 3059;
                    }
                    else
                    {
                        modifyValueAttributId = 1009;
                    }
                    break;

                case CounterArgument.Unknown:
                    if (checkedUserIntention && !checkedForJob)
                    {
                        modifyValueAttributId = 3060;
                    }
                    else
                    {
                        modifyValueAttributId = 1007;
                    }
                    break;

                case CounterArgument.FB:
                    modifyValueAttributId = 1005;
                    break;

                case CounterArgument.OB:
                    modifyValueAttributId = 1003;
                    break;

                case CounterArgument.FC:
                    if (checkedUserIntention && !checkedForJob)
                    {
                        modifyValueAttributId = 3062;
                    }
                    else
                    {
                        modifyValueAttributId = 1011;
                    }
                    break;

                // UDTAlt shares the UDT ids, 3061 or 1010.
                case CounterArgument.UDT:
                case CounterArgument.UDTAlt:
                    if (checkedUserIntention && !checkedForJob)
                    {
                        modifyValueAttributId = 3061;
                    }
                    else
                    {
                        modifyValueAttributId = 1010;
                    }
                    break;

                default:
                    // Any other combination of the flags falls back to the 1xxx id.
                    if (checkedUserIntention && !checkedForJob)
                    {
                        modifyValueAttributId = 3054;
                    }
                    else
                    {
                        modifyValueAttributId = 1008;
                    }
                    break;
            }

            return true;
        }
        #endregion
    }
}
