/*
 * Declares read-only strings for a module's data-structure attributes. They cover byte and channel
 * counts per signal type in both directions, plus the structure version, the descriptor CRC,
 * lengths with failsafe data and qualifier bits.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFModuleDataStructureStrings
    {
        /// <summary>
        /// The Bool input entries carry the In1v1 suffix while the Bool output entries do not, so
        /// in/out pairs are not symmetric by name.
        /// </summary>
        string CountByteBoolIn1v1String { get; }
        string CountByteBoolOutString { get; }
        string CountByteCompositeInString { get; }
        string CountByteCompositeOutString { get; }
        string CountByteU8U8InString { get; }
        string CountByteU8U8OutString { get; }
        string CountChannelBoolIn1v1String { get; }
        string CountChannelBoolOutString { get; }
        string CountChannelDIntInString { get; }
        string CountChannelDIntOutString { get; }
        string CountChannelIntInString { get; }
        string CountChannelIntOutString { get; }
        string CountChannelRealInString { get; }
        string CountChannelRealOutString { get; }
        string DataStructureVersionString { get; }
        string FIOStructureDescCRCString { get; }
        string LengthByteInWithFailsafeString { get; }
        string LengthByteOutWithFailsafeString { get; }
        string QualiBitsString { get; }
    }
}
