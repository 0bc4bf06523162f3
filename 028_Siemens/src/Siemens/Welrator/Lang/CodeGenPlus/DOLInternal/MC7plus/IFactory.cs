using System.IO;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Creates the MC7plus code generator's objects.
    /// </summary>
    public interface IFactory
    {
        IOptimizationInfo CreateOptimizationInfo(byte v1, byte v2, byte v3, byte v4);
        CsiStream CreateCsiStream(Stream dataOutput, object publicId, object targetId, int csiMode, byte[] mac);
        ICsiVerifier CreateCsiVerifier();
        IMC7plusBinaryWriter CreateMC7plusBinaryWriter(Stream codeOutput, IImmediateLongTable immLongOutput);
        IMC7plusDataAddressEncoder CreateDataAddressEncoder();
        // One argument starts the CRC at 1, as the compilers' own CreateCrcStream(Stream) does.
        CrcStream CreateCrcStream(Stream dataOutput, uint startValue = 1);
        IMC7plusUsedLanguageLevelDetector CreateMc7PlusUsedLanguageLevelDetector();
        IImmediateLongTable CreateImmediateLongTable();
        IMacCalculator CreateMacCalculator();
    }
}
