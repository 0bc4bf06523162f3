/*
 * Creates the MC7plus code-generation objects promised by IFactory. Every method is virtual, so a
 * subclass can replace any single product. Most methods just construct a concrete type.
 * CreateCsiStream and CreateMC7plusBinaryWriter first check their arguments and reject null, or
 * the wrong concrete type, with argument exceptions.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System;
    using System.IO;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    public class Factory : IFactory
    {
        public virtual IOptimizationInfo CreateOptimizationInfo(byte v1, byte v2, byte v3, byte v4)
        {
            // The four bytes go to the OptimizationInfo constructor in the order received.
            return new Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo.OptimizationInfo(v1, v2, v3, v4);
        }

        public virtual CsiStream CreateCsiStream(Stream dataOutput, object publicId,
        object targetId, int csiMode, byte[] mac)
        {
            CsiKeyId publkey, target;

            if (null == dataOutput) {
                throw new ArgumentNullException("dataOutput");
            }

            // With publicId and targetId both null, publkey and target end up referring to the
            // very same new CsiKeyId; if only one is given, the other side keeps that fresh
            // default instance.
            target = new CsiKeyId();
            publkey = target;

            if (publicId != null) {
                // A non-null argument that is not a CsiKeyId makes this cast throw
                // InvalidCastException, and the same holds for targetId below.
                publkey = (CsiKeyId) publicId;
            }

            if (targetId != null) {
                target = (CsiKeyId) targetId;
            }

            CsiStreamImpl retVal = new CsiStreamImpl(dataOutput, publkey, target, csiMode, mac);

            return retVal;
        }

        public virtual ICsiVerifier CreateCsiVerifier()
        {
            return new CsiVerifierImpl();
        }

        public virtual IMC7plusBinaryWriter CreateMC7plusBinaryWriter(System.IO.Stream codeOutput, IImmediateLongTable immLongOutput)
        {
            if (null == codeOutput) {
                throw new ArgumentNullException("codeOutput");
            }

            if (null == immLongOutput) {
                throw new ArgumentNullException("immLongOutput");
            }

            // BinWriter takes the concrete ImmediateLongTable, not the interface, so any other
            // implementation is rejected here with ArgumentException.
            if (!(immLongOutput is ImmediateLongTable)) {
                throw new ArgumentException("Expect own implementation of IImmediateLongTable", "immLongOutput");
            }

            BinWriter retVal = new BinWriter(codeOutput, immLongOutput as ImmediateLongTable);
            return retVal;
        }

        public virtual IMC7plusDataAddressEncoder CreateDataAddressEncoder()
        { 
            return new DataAddressEncoder();
        }

        public virtual CrcStream CreateCrcStream(System.IO.Stream dataOutput, uint startValue)
        {
            return new CrcStreamImpl(dataOutput, startValue);
        }

        public virtual IMC7plusUsedLanguageLevelDetector CreateMc7PlusUsedLanguageLevelDetector()
        {
            return new LanguageLevelDetector();
        }

        public virtual IImmediateLongTable CreateImmediateLongTable()
        {
            return new ImmediateLongTable();
        }

        public virtual IMacCalculator CreateMacCalculator()
        {
            return new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MacCalculator();
        }
    }
}
