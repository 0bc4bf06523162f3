/*
 * Defines numeric state codes for the parts of a variable table line. Each nested struct groups
 * the codes for one aspect, named by the struct, and holds only static members, so it works as a
 * named scope read as VatAttributeStates.Group.Name. Codes are not unique across groups (0 and 101
 * recur, for example), so a value must be read together with the group it came from. Several
 * groups share codes by assigning one another's fields. ModifyValue, ModifyValueCheckBox and
 * MonitorValue use const, so their values are compiled into callers and can serve as switch case
 * labels. The other groups use static fields that are read at run time.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal class VatAttributeStates
    {
        /// <summary>
        /// Base codes, one per line element. Codes from the other groups lie just above some of
        /// them: ModifyValueCheckBox and ModifyValue together fill 19001 to 19011 above 19000,
        /// ForceValue uses 24001 to 24006 above ForceValueCheckBox, and it uses 26002 to 26005
        /// above ForceValueBmp2.
        /// </summary>
        internal struct Default
        {
            public static long ModifyValueCheckBox = 19000;
            public static long ModifyValueBmp2 = 21000;
            public static long ForceValueCheckBox = 24000;
            public static long ForceValueBmp2 = 26000;
            public static long Comment = 28000;

            /// <summary>
            /// The four line codes 1111 to 1114 are separate values, not bit flags. 1111 | 1112
            /// gives 1119, not 1113, so the child-and-structured case has to be tested as its own
            /// code.
            /// </summary>
            public static long LineIsChild = 1111;
            public static long LineIsStructured = 1112;
            public static long LineIsChildAndStructured = 1113;
            public static long LineHasToMuchChildren = 1114;
        }

        #region status bmp 1
        /// <summary>
        /// The four codes above Default form a causer and a reason pair, first for force (10001,
        /// 10002) and then for modify (10003, 10004).
        /// </summary>
        internal struct Status1Bmp
        {
            public static long None = 0;

            //Any kind of issue group
            public static long Default = 10000;

            //The following is used by monitor and by force
            public static long ForceDuplicateCauser = 10001;
            public static long ForceDuplicateReason = 10002;

            public static long ModifyDuplicateCauser = 10003;
            public static long ModifyDuplicateReason = 10004;
        }
        #endregion

        #region status bmp 2
        /// <summary>
        /// The forced and periphery block 1020 to 1031 is reused by value in Address and TagName.
        /// It is mirrored with the same last two digits in MonitorValue (17020 to 17031) and
        /// ForceValue (24020 to 24031).
        /// </summary>
        internal struct Status2Bmp
        {
            public static long None = 0;

            //also used for address
            public static long SyntaxError = 101;

            //used also for force value
            public static long OperandForced = 1020;
            public static long OperandForcedNoValueS71200 = 1021;
            public static long OperandForcedNoValueS7300400 = 1022;
            public static long OperandForcedNoModule = 1023;            
            public static long OperandForcedImplicite = 1024;
            public static long OperandForcedImplicitePartly = 1025;
            public static long OperandForcedImpliciteNoValueS71200 = 1026;
            public static long OperandForcedImpliciteNoValueS7300400 = 1027;
            public static long OperandForcedImpliciteNoModule = 1028;

            /// <summary>
            /// These three periphery codes continue the forced block directly at 1029 to 1031.
            /// </summary>
            public static long InfluencedByForcedPeriphery = 1029;
            public static long InfluencedFullyByForcedPeriphery = 1030;
            public static long InfluencedPartlyByForcedPeriphery = 1031;

            //used only by monitor
            public static long Default = 11000;

            /// <summary>
            /// These codes sit above this group's Default of 11000, while the shared forced codes
            /// lie far below it at 1020 to 1031.
            /// </summary>
            public static long OperandIsF = 11015;
            public static long OperandIsFAndModified = 11016;
            public static long OperandIsFAndModifiedSingleShot = 11017;
        }
        #endregion

        #region address
        internal struct Address
        {
            public static long None = 0;

            /// <summary>
            /// Copies Status2Bmp.SyntaxError, so both groups report 101. Because the source is a
            /// static field, the value is taken once, when this struct's static fields are
            /// initialized.
            /// </summary>
            public static long SyntaxError = VatAttributeStates.Status2Bmp.SyntaxError;
            /// <summary>
            /// The Address codes line up with TagName by their last digits. For example,
            /// DataTypeMismatch is 102 here and 13002 there, and OperandOffsetInvalid is 107 and
            /// 13007.
            /// </summary>
            public static long DataTypeMismatch = 102;
            public static long TypeSafeDBNoAbsolutAddress = 103;
            public static long StructOperandOfIDBInOutSectionCannotBeMonitoredOrModified = 104;
            public static long OperandOffsetInvalid = 107;
            public static long AddressIsOutOfRange = 108;

            public static long Default = 12000;

            /// <summary>
            /// Connection and job problems sit just above Default. PLCOnOffMismatch uses 12005, the
            /// same last digits as TagName 13005 and ForceValue 24005.
            /// </summary>
            public static long LostConnection = 12001;
            public static long MonitorJobLimitation = 12002;
            public static long PLCOnOffMismatch = 12005;

            /// <summary>
            /// Only the first four forced codes, 1020 to 1023, are aliased here. Status2Bmp's
            /// implicit-force and periphery codes have no Address counterpart.
            /// </summary>
            public static long OperandForced = VatAttributeStates.Status2Bmp.OperandForced;
            public static long OperandForcedNoValueS71200 = VatAttributeStates.Status2Bmp.OperandForcedNoValueS71200;
            public static long OperandForcedNoValueS7300400 = VatAttributeStates.Status2Bmp.OperandForcedNoValueS7300400;
            public static long OperandForcedNoModule = VatAttributeStates.Status2Bmp.OperandForcedNoModule;
        }
        #endregion

        #region symbol
        internal struct TagName
        {
            public static long None = 0;

            public static long Default = 13000;

            /// <summary>
            /// TagName.SyntaxError is 13001, not the 101 that Address and Status2Bmp share, so a
            /// tag name syntax error can be told apart from an address one by its value.
            /// </summary>
            public static long SyntaxError = 13001;
            public static long DataTypeMismatch = 13002;
            public static long StructOperandOfIDBInOutSectionCannotBeMonitoredOrModified = 13004;
            public static long OperandOffsetInvalid = 13007;
            public static long AddressIsOutOfRange = 13008;

            public static long PLCOnOffMismatch = 13005;

            /// <summary>
            /// As in Address, only the four forced codes 1020 to 1023 are shared by value with
            /// Status2Bmp.
            /// </summary>
            public static long OperandForced = VatAttributeStates.Status2Bmp.OperandForced;
            public static long OperandForcedNoValueS71200 = VatAttributeStates.Status2Bmp.OperandForcedNoValueS71200;
            public static long OperandForcedNoValueS7300400 = VatAttributeStates.Status2Bmp.OperandForcedNoValueS7300400;
            public static long OperandForcedNoModule = VatAttributeStates.Status2Bmp.OperandForcedNoModule;
        }
        #endregion

        #region plc
        /// <summary>
        /// Plc has only None and Default, so a line's PLC part can be in no other state from this
        /// table.
        /// </summary>
        internal struct Plc
        {
            public static long None = 0;

            public static long Default = 14000;
        }
        #endregion

        #region format
        internal struct Format
        {
            public static long None = 0;

            public static long Default = 15000;
            /// <summary>
            /// Empty is the only state besides None and Default, one above Default at 15001.
            /// </summary>
            public static long Empty = 15001;
        }
        #endregion


        #region monitor trigger
        internal struct MonitorTrigger
        {
            //None Trigger
            public static long None = 0;

            public static long Default = 18000;  // if no other status is group is active this is used

            /// <summary>
            /// MonitorTrigger.Empty is Default + 1, while ModifyTrigger.Empty is Default + 2
            /// (23002), so the two trigger groups do not share offsets.
            /// </summary>
            public static long Empty = 18001;
        }
        #endregion

        #region modify trigger
        internal struct ModifyTrigger
        {
            //None Trigger
            public static long None = 0;

            public static long Default = 23000; // if no other status is group is active this is used

            public static long Empty = 23002;
        }
        #endregion

        #region modify value
        /// <summary>
        /// The codes fall into bands. 1003 to 1011 are reasons a value cannot be modified. 3000 to
        /// 3086 cover modify activity and check box states. 19004 to 19008 sit inside the check box
        /// range. Default 22000 stands apart from all of them.
        /// </summary>
        internal struct ModifyValue
        {
            //all acrivities that indicate a none valid modify value used by check value

            public const long None = 0;

            public const long PENotModifyable = 1003;
            public const long TypeSafeDBOnOffMismatchNotModifyable = 1004;
            public const long StructInInOutSectionOfIDBNotModifyable = 1005;
            public const long OperandsWithInValidOffsetNotModifyable = 1007;
            public const long WrongOperandNotModifyable = 1008;
            public const long ProcessModeCannotModifyPQ = 1009;
            public const long FailsafeAddressCannotBeModified = 1010;
            public const long TableBasicModeCannotModifyPQ = 1011;

            public const long ModifyNotActive = 3000;
            public const long ModifyPermanentActiveS71200 = 3001;
            public const long ModifyPermanentActiveS7300400 = 3007;
            public const long ModifyOnceActive = 3002;
            public const long NoValue = 3005;
            public const long NoModule = 3006;
            public const long InvalidModifyValueOptimizedDB = 3008;

            public const long ModifyTriggerIsStartPlcInStopOrHalt = 3020;

            /// <summary>
            /// These check box states share their last two digits with ForceValue's 4051 to 4058:
            /// 51 not checked, 52 checked, 53 collision, 54 user intention, 56 data type mismatch,
            /// 57 PLC cannot.
            /// </summary>
            public const long ModifyValueCheckBoxStateNotChecked = 3051;
            public const long ModifyValueCheckBoxStateChecked = 3052;
            public const long ModifyValueCheckBoxStateNotCheckedErrorCollision = 3053;
            public const long ModifyValueCheckBoxStateNotCheckedErrorUserIntention = 3054;
            public const long ModifyValueCheckBoxStateNotCheckedDataTypeMismatch = 3056;
            public const long ModifyValueCheckBoxStateNotCheckedPlcCanNotModify = 3057;
            public const long ModifyValueCheckBoxStateNotCheckedTypeSafeDBOnOffMismatch = 3058;
            public const long ModifyValueCheckBoxStateNotCheckedProcessModeCannotModifyPQ = 3059;
            public const long ModifyValueCheckBoxStateNotCheckedOperandsWithInValidOffsetNotModifyable = 3060;
            public const long ModifyValueCheckBoxStateNotCheckedFailsafeAddressCannotBeModified = 3061;
            public const long ModifyValueCheckBoxStateNotCheckedTableBasicModeCannotModifyPQ = 3062;
            
            /// <summary>
            /// 3081 pairs with ForceValue.ForceValuePlcCanNotForce at 4081.
            /// </summary>
            public const long ModifyValuePlcCanNotModify = 3081;

            public const long Default = 22000;

            /// <summary>
            /// These five codes fill the gap in ModifyValueCheckBox's own codes (19001 to 19003 and
            /// 19009 to 19011), so the two groups together use 19001 to 19011 without overlap.
            /// </summary>
            public const long ModifyValueCheckBoxPduSize = 19004;
            public const long OperandAllreadyForced = 19005;
            public const long OperandAlreadyCheckForForcing = 19006;
            public const long Offline = 19007;
            public const long ModifyJobLimitation = 19008;

            // The states of a modify the line views show, after ModifyValuePlcCanNotModify.
            public const long OneTimeOperation = 3082;
            public const long ModifyNowAppliedSuccessfully = 3083;
            public const long AppliedPermanently = 3084;
            public const long PermanentModifyLimitedSupport = 3085;
            public const long CpuMustBeInRun = 3086;

        }
        #endregion

        #region modify value check box
        /// <summary>
        /// The states of a line's modify value check box, from the check box base in Default (19000).
        /// </summary>
        internal struct ModifyValueCheckBox
        {
            public const long UnChecked = 19001;
            public const long Checked = 19002;
            public const long Disabled = 19003;
            public const long Invalid = 19009;
            public const long NotSupported = 19010;
            public const long CanNotBeVarified = 19011;
        }
        #endregion

        #region monitor value
        internal struct MonitorValue
        {
            /// <summary>
            /// None here is 17000, not the 0 used by most groups, so a test for 0 as no state does
            /// not match it. Default is 17032, above the periphery codes, not the round 17000.
            /// </summary>
            public const long None = 17000;

            public const long Ok = 17001;
            public const long SubstituedValue = 17002;
            public const long NoValue = 17003;
            public const long Bit0 = 17004;
            public const long Bit1 = 17005;
            public const long PduSize = 17006;
            public const long MonitorActivInStopNoMonitorValue = 17007;
            public const long MonitorActivInHaltNoMonitorValue = 17008;

            /// <summary>
            /// The forced block 17020 to 17031 mirrors Status2Bmp's 1020 to 1031 and ForceValue's
            /// 24020 to 24031 by its last two digits.
            /// </summary>
            public const long Forced = 17020;
            public const long ForcedNoValueS71200 = 17021;
            public const long ForcedNoValueS7300400 = 17022;
            public const long ForcedNoModule = 17023;
            public const long ForcedImplicte = 17024;
            public const long ForcedImplicitePartly = 17025;
            public const long ForcedImpliciteNoValueS71200 = 17026;
            public const long ForcedImpliciteNoValueS7300400 = 17027;
            public const long ForcedImpliciteNoModule = 17028;

            public const long InfluencedByForcedPeriphery = 17029;
            public const long InfluencedFullyByForcedPeriphery = 17030;
            public const long InfluencedPartlyByForcedPeriphery = 17031;

            /// <summary>
            /// The reasons a value cannot be monitored lie between the value states (17001 to
            /// 17008) and the forced block (17020 and up).
            /// </summary>
            public const long TypeSafeDBOnOffMismatchNotMonitorable = 17012;
            public const long PANotMonitorable = 17013;
            public const long WrongOperandNotMonitorable = 17014;
            public const long StructInInOutSectionOfIDBNotMonitorable = 17016;
            public const long OperandsWithInValidOffsetNotMonitorable = 17017;
            public const long ProcessModeCannotMonitorPI = 17018;
            public const long TableBasicModeCannotMonitorPI = 17019;

            // The force states under the names the line views give them (the same codes as above),
            // then the states of the job the views show.
            public const long OperandForced = Forced;
            /// <summary>
            /// These aliases are consts with the same values as the Forced constants above. A
            /// switch therefore cannot list a name from each set as separate case labels, because
            /// the compiler rejects duplicate case values.
            /// </summary>
            public const long OperandForcedNoValueS71200 = ForcedNoValueS71200;
            public const long OperandForcedNoValueS7300400 = ForcedNoValueS7300400;
            public const long OperandForcedNoModule = ForcedNoModule;
            public const long OperandForcedImplicite = ForcedImplicte;
            public const long OperandForcedImplicitePartly = ForcedImplicitePartly;
            public const long OperandForcedImpliciteNoValueS71200 = ForcedImpliciteNoValueS71200;
            public const long OperandForcedImpliciteNoValueS7300400 = ForcedImpliciteNoValueS7300400;
            public const long OperandForcedImpliciteNoModule = ForcedImpliciteNoModule;
            /// <summary>
            /// Default and the job states continue the numbering at 17032 to 17037, after the
            /// periphery codes.
            /// </summary>
            public const long Default = 17032;
            public const long InvalidVat = 17033;
            public const long ValidOperand = 17034;
            public const long TooManyJobs = 17035;
            public const long Stopped = 17036;
            public const long Halted = 17037;
        }
        #endregion

        #region force value
        /// <summary>
        /// ForceValue spreads over 24001 to 24031, 4051 to 4081, 5000 to 5005, 26002 to 26005, and
        /// Default 27000. Its fields are static, unlike the const fields of ModifyValue.
        /// </summary>
        internal struct ForceValue
        {
            public static long None = 0;
            public static long NotForceAble = 24001;
            public static long PLC400InvalidForceOperand = 24004;
            public static long PLCOnOffMismatch = 24005;
            public static long FailsafeAddressCannotBeForced = 24006;

            public static long ForceValueCheckBoxStateNotChecked = 4051;
            public static long ForceValueCheckBoxStateChecked = 4052;
            public static long ForceValueCheckBoxStateNotCheckedErrorCollision = 4053;
            public static long ForceValueCheckBoxStateNotCheckedErrorUserIntention = 4054;
            /// <summary>
            /// 4055 has no 3055 counterpart in ModifyValue, whose PDU size code is 19004 instead.
            /// </summary>
            public static long ForceValueCheckBoxStateForcePduSize = 4055;
            public static long ForceValueCheckBoxStateNotCheckedDataTypeMismatch = 4056;
            public static long ForceValueCheckBoxStateNotCheckedPlcCanNotForce = 4057;
            public static long ForceValueCheckBoxStateNotCheckedFailsafeAddressCannotBeForced = 4058;

            public static long ForceValuePlcCanNotForce = 4081;

            /// <summary>
            /// These parallel ModifyValue's ModifyNotActive 3000 and NoValue 3005 at the same
            /// offsets within their thousand.
            /// </summary>
            public static long ForceNotActive = 5000;
            public static long ForceActive = 5001;
            public static long ForcedNoValue = 5005;

            public static long Default = 27000;

            public static long OperandAllreadyForced = 24002;
            public static long Offline = 24003;

            public static long OperandNotForcedCheckboxChecked = 26002;
            public static long OperandForcedCheckboxNotChecked = 26003;
            public static long OperandForcedValueChanged = 26004;
            public static long ModifyActive = 26005;

            public static long OperandForced = 24020;
            public static long OperandForcedNoValueS71200 = 24021;
            public static long OperandForcedNoValueS7300400 = 24022;
            public static long OperandForcedNoModule = 24023;            
            public static long OperandForcedImplicite = 24024;
            public static long OperandForcedImplicitePartly = 24025;
            public static long OperandForcedImpliciteNoValueS71200 = 24026;
            public static long OperandForcedImpliciteNoValueS7300400 = 24027;
            public static long OperandForcedImpliciteNoModule = 24028;

            public static long InfluencedByForcedPeriphery = 24029;
            public static long InfluencedFullyByForcedPeriphery = 24030;
            public static long InfluencedPartlyByForcedPeriphery = 24031;
        }
        #endregion

        #region tag comment
        /// <summary>
        /// 4000 and 4001 share a thousand with ForceValue's 4051 to 4081 codes but do not collide
        /// with them.
        /// </summary>
        internal struct TagComment
        {
            public static long Default = 4000;
            public static long TagCommentNotEmpty = 4001;
         
        }
        #endregion

        #region value
        /// <summary>
        /// The entered-value errors 151 to 154 sit next to Address's 101 to 108. DataTypeMismatch
        /// is 153 here, distinct from Address 102 and TagName 13002.
        /// </summary>
        internal struct Value
        {
            public static long None = 0;
            
            public static long SyntaxError = 151;
            public static long RangeError = 152;
            public static long DataTypeMismatch = 153;
            public static long OperandIsStructured = 154;

        }
        #endregion

    }
}
