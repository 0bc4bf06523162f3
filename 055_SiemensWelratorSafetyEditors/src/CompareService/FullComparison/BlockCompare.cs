/*
 * Compares two offline program blocks and returns an equality flag plus a details text. Each block
 * is first classified as failsafe or not, and that pair drives the other comparisons: interface
 * and code signatures are read only for failsafe sides and are replaced by 0 or an empty string
 * otherwise. The blocks count as equal when both the interface signatures and the code signatures
 * match. The text is built from interface, code and checksum messages joined by the shared
 * separator.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Editors.CompareService.SignatureReader;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    internal class BlockCompare : IFullCompare<IOfflineBlockBase>
    {
        /// <summary>
        /// The signature-reader factory is called once for each failsafe, up-to-date block during
        /// Compare, and only the reader's Signature text is used.
        /// </summary>
        public BlockCompare(IClassifier classifier, IFOnlineDlc fOnlineDlc,
            Func<IFBlock, ISignature> createSignatureReader)
        {
            m_Classifier      = classifier;
            m_FOnlineDlc      = fOnlineDlc;
            m_CreateSignatureReader = createSignatureReader;
        }

        public FullCompareResult Compare(IOfflineBlockBase left, IOfflineBlockBase right)
        {
            MultiLanguageString resultText = new MultiLanguageString(string.Empty);

            // isF must be computed first, because both combined comparisons below take each side's
            // classification from it.
            var isF = (left, right).CompareBy(IsF);
            var compileStates = (left, right).CompareBy(block => block.CompileState);
            var signatureHeaders = (left, right).CombinedCompareBy(isF, (block, isF) => isF ? ((IFBlock)block).BlockInterface.Signature : 0);
            // A failsafe block that is not up to date yields an empty signature, which later shows
            // as MsgBinaryEmpty. The && keeps IsUpToDate, and its online query, from running for
            // non-failsafe blocks.
            var signatures = (left, right).CombinedCompareBy(isF, (block, isF) => isF && IsUpToDate(block) ? 
                m_CreateSignatureReader(((IFBlock)block)).Signature : string.Empty);

            // Two non-failsafe blocks give 0 and empty strings on both sides, so they count as
            // equal here.
            bool isEqual = signatureHeaders.AreEqual && signatures.AreEqual;

            if (isF.Left && isF.Right)
            {
                // The code-difference message needs both blocks in the Changed compile state as
                // well as differing signatures; differing signatures alone add nothing here.
                if (!signatures.AreEqual &&
                        compileStates.Left == ChangeState.Changed && compileStates.Right == ChangeState.Changed)
                {
                    resultText.Append(new MultiLanguageString("MsgCodeDifferent", typeof(FailsafeCompareService)));
                    resultText.Append(FullCompareResources.Separator);
                }
                if (!signatureHeaders.AreEqual)
                {
                    resultText.Append(new MultiLanguageString("MsgInterfaceDifferent", typeof(FailsafeCompareService)));
                    resultText.Append(FullCompareResources.Separator);
                }
            }

            // Two empty signatures never count as a binary match, so two stale failsafe blocks
            // fall through to the checksum message.
            if (isF.Left && isF.Right && signatures.AreEqual && !string.IsNullOrEmpty(signatures.Left))
            {
                resultText.Append(new MultiLanguageString("MsgBinaryEqual", typeof(FailsafeCompareService), signatures.Left));
            }
            else
            {
                // Each side is described as not failsafe, as empty, or by its signature text,
                // checked in that order.
                var leftPart = !isF.Left 
                    ? new MultiLanguageString("MsgNotFailsafeBlock", typeof(FailsafeCompareService))
                    : string.IsNullOrEmpty(signatures.Left) 
                        ? new MultiLanguageString("MsgBinaryEmpty", typeof(FailsafeCompareService))
                        : (MultiLanguageString)signatures.Left;

                var rightPart = !isF.Right
                    ? new MultiLanguageString("MsgNotFailsafeBlock", typeof(FailsafeCompareService))
                    : string.IsNullOrEmpty(signatures.Right)
                        ? new MultiLanguageString("MsgBinaryEmpty", typeof(FailsafeCompareService))
                        : (MultiLanguageString)signatures.Right;

                resultText.Append(new MultiLanguageString("MsgCheckSumDifferent", typeof(FailsafeCompareService), leftPart, rightPart));
            }

            return new FullCompareResult(isEqual, resultText);
        }

        private bool IsF(IOfflineBlockBase block)
        {
            return m_Classifier.IsInDomain(block.ExtractEncapsulatedCoreObject()) == ClassifierResult.Success;
        }

        /// <summary>
        /// Library-persisted blocks use their own IsUpToDate flag without contacting the online
        /// service. Other blocks count as up to date when the online service reports them as online
        /// objects, and only otherwise fall back to IsUpToDate.
        /// </summary>
        private bool IsUpToDate(IOfflineBlockBase block)
        {
            if (block.IsInLibraryPersistence)
            {
                return block.IsUpToDate;
            }

            var fOnlineService =
                  m_FOnlineDlc.GetOrCreateFailsafeOnlineService(block.ExtractEncapsulatedCoreObject().GetTarget());
            try
            {
                return fOnlineService.IsOnlineObject(block) || block.IsUpToDate;
            }
            finally
            {
                // Runs whether the query returns or throws, so temporary connections opened for
                // the check are closed after every call.
                fOnlineService?.CloseTemporaryConnections();
            }
        }

        private readonly IClassifier m_Classifier;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly Func<IFBlock, ISignature> m_CreateSignatureReader;
    }
}
