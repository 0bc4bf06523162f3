/*
 * Compares the failsafe interface signatures of two UDT signature supplements and builds a
 * localized comment for the result. It first compares each side's failsafe-compliance flag; if
 * neither side is compliant, the pair counts as equal and gets no comment. Otherwise it compares
 * each side's formatted signature, using a fixed literal for a side that is not compliant. Two
 * compliant sides with equal, non-empty signatures get the equal message. Every other case gets
 * the different message, which names both sides.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    internal class UdtCompare : IFullCompare<IUdtInterfaceSignatureSupplement>
    {
        public FullCompareResult Compare(
          IUdtInterfaceSignatureSupplement left,
          IUdtInterfaceSignatureSupplement right)
        {
            MultiLanguageString comments = new MultiLanguageString(string.Empty);
            CompareResult<bool> isFailsafeResult = (left, right).CompareBy<IUdtInterfaceSignatureSupplement, bool>((Func<IUdtInterfaceSignatureSupplement, bool>)(udt => ((IUdtInterfaceSignatureSupplement)udt).Object.IsFailsafeCompliant));
            if (!isFailsafeResult.Left && !isFailsafeResult.Right)
                return new FullCompareResult(true, comments);
            // CombinedCompareBy passes each side's compliance flag along, so a non-compliant side
            // never contributes its own signature text.
            CompareResult<string> interfaceSigResult = (left, right).CombinedCompareBy<IUdtInterfaceSignatureSupplement, bool, string>(isFailsafeResult, (Func<IUdtInterfaceSignatureSupplement, bool, string>)((udt, isF) => isF ? udt.InterfaceSignatureUserFormatted : "0x00000000"));
            if (interfaceSigResult.AreEqual && !string.IsNullOrEmpty(interfaceSigResult.Left) && (isFailsafeResult.Left && isFailsafeResult.Right))
            {
                string interfaceSignatureUserFormatted = interfaceSigResult.Left;
                comments.Append(new MultiLanguageString("MsgDataTypeInterfaceEqual", typeof(FailsafeCompareService), new object[1]
                {
          (object) interfaceSignatureUserFormatted
                }));
                return new FullCompareResult(true, comments);
            }
            // The left text is chosen in this order: the no-failsafe-usage message, then the
            // empty-binary message, and otherwise the signature itself through the
            // MultiLanguageString conversion.
            MultiLanguageString msgLeft = !isFailsafeResult.Left ? new MultiLanguageString("MsgNoFailsafeUsage", typeof(FailsafeCompareService)) : (string.IsNullOrEmpty(interfaceSigResult.Left) ? new MultiLanguageString("MsgBinaryEmpty", typeof(FailsafeCompareService)) : (MultiLanguageString)interfaceSigResult.Left);
            MultiLanguageString msgRight = !isFailsafeResult.Right ? new MultiLanguageString("MsgNoFailsafeUsage", typeof(FailsafeCompareService)) : (string.IsNullOrEmpty(interfaceSigResult.Right) ? new MultiLanguageString("MsgBinaryEmpty", typeof(FailsafeCompareService)) : (MultiLanguageString)interfaceSigResult.Right);
            comments.Append(new MultiLanguageString("MsgDataTypeInterfaceDifferent", typeof(FailsafeCompareService), new object[2]
            {
        (object) msgLeft,
        (object) msgRight
            }));
            // Returns the signature comparison alone. Example: one compliant side with signature
            // "A" and one non-compliant side compare "A" with the fixed literal, so the result is
            // false.
            return new FullCompareResult(interfaceSigResult.AreEqual, comments);
        }
    }
}
