using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    [SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32", Justification="Standard Language Decision")]
    [PublicUse]
    public enum GateCheckExceptionRule
    {
        /// <summary>
        /// None is 0 and is the default rule.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", Justification="Approved by Standard Language at TIA V13")]
        None,
        Jump,
        Move,
        Coil,
        Contact,
        Logic,
        BlockCoil,
        Joker,
        CallBox,
        CallBoxParam,
        TriggerCoil,
        TriggerContact,
        TriggerBox,
        FlipFlop,
        MoveBlock,
        FillBlock,
        IecCounterTimer,
        SetBitField,
        LRefCallBoxParam,
        FBTCallBoxParam,
        FieldRWMember,
        FieldRWValue,
        OK,
        Compare,
        Convert,   // needed for normal convert box
        TimeOnIECTimer,
        FillBlockInput,
        SimaticCounterPV,
        S_Move,
        VariantGate,
        BoxWithExtraConvertRules, // needed for ConvertBoxRules for GenericBox and S7/PreS7-IecCounterTimer
        BoolPinOnIECCounterTimer,
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        BoolInputOnlyBoolConstantsAllowed, // TIA_V14 (additional rule for VarParam box)
        // Needed for distinguishing between DataTypeConditions.OnlyInstanceType and DataTypeConditions.AssignmentAttempt, case SimaticCounterPV
        AssignmentAttempt,
        none = None,
    }
}
