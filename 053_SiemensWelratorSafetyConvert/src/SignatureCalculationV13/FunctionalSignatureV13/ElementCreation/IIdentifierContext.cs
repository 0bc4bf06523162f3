/*
 * Read-only context for the current identifier position: channel, module, cover block, current
 * block, QConvert info and a byte index, each paired with a Has flag.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IIdentifierContext
    {
        IDiverseFChannel Channel { get; }
        IDiverseFModule Module { get; }
        ICoverBlockInfoAccessor CoverBlock { get; }
        IBlockInfoAccessor CurrentBlock { get; }
        QConvertInfo QConvertInfo { get; }
        uint ByteIndexForQualifiersInProfisafeArray { get; }

        /// <summary>
        /// Check the matching Has flag before reading a property, since a uint index has no other
        /// way to show it is unset.
        /// </summary>
        bool HasCurrentBlock { get; }
        bool HasModule { get; }
        bool HasChannel { get; }
        bool HasCoverBlock { get; }
        bool HasQConvertInfo { get; }
        bool HasByteIndexForQualifiersInProfisafeArray { get; }
    }
}
