/*
 * Table element for a block in a classic safety program that decides how the block compares online
 * with offline. ElementUsedAndCompiled classifies the offline block, and ElementCompareState
 * combines that result with the table's connection state and the two signatures. The signature
 * methods turn an online block's checksum into a signature string, and GetBlockSignature falls
 * back to the checksum of a classic loadable binary. A match needs an available online signature
 * that equals the offline one and an offline block whose change state is DBWasWritten.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Parameter;
using Siemens.Welrator.PlcLanguages.Fetch.BlockProperties;
using Siemens.Welrator.PlcLanguages.Fetch.LinkFetcher;
using Siemens.Welrator.PlcLanguages.Fetch.ParameterFetcher;
using Siemens.Welrator.PlcLanguages.Framework;
using Siemens.Welrator.PlcLanguages.Framework.BlockHandling;
using Siemens.Welrator.PlcLanguages.Framework.OnlineBlocks;
using Siemens.Welrator.PlcLanguages.Framework.UI;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.UI.Common;
using Siemens.Welrator.PlcLanguages.UI.Common.Debugging;
using Siemens.Welrator.PlcLanguages.WrapperLang.Optimizer;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CommonDefinitions;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal.Classic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    internal class
        ClassicFailsafeBlockListElement : FailsafeBlockListElement
    {
        public ClassicFailsafeBlockListElement(IFailsafeObjectFactory failsafeObjectFactory)
            : base(failsafeObjectFactory)
        {
        }

        protected override FailsafeCompareState ElementCompareState
        {
            get
            {
                // Only an online connection can give a state other than Unknown; every other
                // connection state ends at the final return.
                switch (TableInternal.ConnectionState)
                {
                    case ConnectionState.Unknown:
                        return FailsafeCompareState.Unknown;
                    case ConnectionState.Online:
                        // With no valid offline element, an online block that has a core object is
                        // reported as lacking a signature; otherwise the state is Unknown.
                        if (!IsOfflineElementCoreObjectValid)
                        {
                            if (BlockOnlineInternal != null &&
                                BlockOnlineInternal.CoreObject != null)
                            {
                                return FailsafeCompareState.OnlineCodeBlockWithoutSignature;
                            }

                            return FailsafeCompareState.Unknown;
                        }

                        // Online comparison happens only for blocks in the WíthSignature state,
                        // and any other state breaks out to Unknown. Within it, missing on both
                        // sides and missing online are checked before the signatures.
                        if (ElementUsedAndCompiled == FailsafeBlockUsedAndCompiledState.WíthSignature)
                        {
                            if (OfflineOnlineStatus.CompareState == OnlineCompareState.BothMissing)
                            {
                                return FailsafeCompareState.BlockMissing_Online_And__Offline;
                            }

                            if (OfflineOnlineStatus.CompareState == OnlineCompareState.OnlineMissing)
                            {
                                return FailsafeCompareState.OnlineCodeBlockWithoutSignature;
                            }

                            // string.Equals compares ordinally and treats two nulls as equal. All
                            // three tests must hold, so equal signatures on an offline block that
                            // is not DBWasWritten still give Different.
                            if (IsOnlineSignatureAvailable() &&
                                string.Equals(OnlineSignature, OfflineSignature) &&
                                IsOfflineBlockUpToDate())
                            {
                                return FailsafeCompareState.Matching;
                            }

                            return FailsafeCompareState.Different;
                        }

                        break;
                }

                return FailsafeCompareState.Unknown;
            }
        }

        protected override FailsafeBlockUsedAndCompiledState ElementUsedAndCompiled
        {
            get
            {
                // The checks run in order and the first hit wins: no block, a change state other
                // than DBWasWritten, not failsafe in the loadable binary, then whether the factory
                // sees a failsafe offline block. Example: a written, failsafe-loadable block whose
                // offline wrapper is not failsafe gives WithoutSignature.
                if (Block == null)
                {
                    return FailsafeBlockUsedAndCompiledState.Unknown;
                }

                if (Block.CurrentChangeState != ChangeState.DBWasWritten)
                {
                    return FailsafeBlockUsedAndCompiledState.WasChanged;
                }

                if (!F_BlockHelper.GetFailsafeInLoadableBinary(Block))
                {
                    return FailsafeBlockUsedAndCompiledState.NotAvailable;
                }

                if (FailsafeObjectFactory.TryCreate<IOfflineBlockBase>((Block as IBusinessLogicObject)
                        .CoreObject, out var fBlock) &&
                    fBlock.IsFailsafe)
                {
                    return FailsafeBlockUsedAndCompiledState.WíthSignature;
                }

                return FailsafeBlockUsedAndCompiledState.WithoutSignature;
            }
        }

        protected override MultiLanguageString DetermineBlockFunctionInFProgram()
        {
            return TableInternal.KnowHow.GetFBlkFunction(BlockInternal, TableInternal,
                TableInternal.Runtimegroups);
        }

        public override string UniqueOnlineName => AbsolutName.ToString();

        /// <summary>
        /// The signature stays empty when there is no table, no linked online block, or the linked
        /// block reports that its specific block does not exist.
        /// </summary>
        protected override string GetOnlineSignature()
        {
            var result = string.Empty;
            var table = TableInternal;
            if (table != null)
            {
                var linkedOnlineBlock = table.GetOnlineBlock(this);
                if (linkedOnlineBlock != null && linkedOnlineBlock.IsSpecificBlockExisting)
                {
                    var chksum = linkedOnlineBlock.CheckSum;
                    var signatureConv = new Siemens.Welrator.Safety.Core.BlockSignatureConverter();
                    result = signatureConv.ConvertSignature(chksum);
                }
            }

            return result;
        }

        protected override string GetBlockSignature(IBlock block)
        {
            var result = string.Empty;
            if (block != null)
            {
                var coBlock = block.CoreObject;
                if (coBlock != null)
                {
                    var coblockType = coBlock.GetObjectType();
                    // Only online code and data blocks take their signature from the table's
                    // linked online block; unlike GetOnlineSignature, this path does not test
                    // IsSpecificBlockExisting.
                    if (coblockType.IsTypeOf(typeof(OnlineCodeBlockData)) ||
                        coblockType.IsTypeOf(typeof(OnlineDataBlockData)))
                    {
                        var table = TableInternal;
                        if (table != null)
                        {
                            var linkedOnlineBlock = table.GetOnlineBlock(this);
                            if (linkedOnlineBlock != null)
                            {
                                var chksum = linkedOnlineBlock.CheckSum;
                                var signatureConv = new Siemens.Welrator.Safety.Core.BlockSignatureConverter();
                                result = signatureConv.ConvertSignature(chksum);
                            }
                        }
                    }
                }

                // Any block still without a signature falls back to its loadable binary checksum;
                // the cast throws InvalidCastException if that binary is not an
                // IClassicLoadableBinary.
                if (string.IsNullOrEmpty(result) &&
                    block.LoadableBinary is ILoadableBinary plcLang)
                {
                    result = ((IClassicLoadableBinary) plcLang).Checksum;
                }
            }

            return result;
        }

        /// <summary>
        /// The online signature counts as available unless its text equals the not-available
        /// message, compared ordinally.
        /// </summary>
        private bool IsOnlineSignatureAvailable() =>
            string.CompareOrdinal(OnlineSignature, GetMsgNotAvailable().ToString()) != 0;

        private bool IsOfflineBlockUpToDate()
        {
            if (BlockOfflineInternal != null &&
                BlockOfflineInternal.CurrentChangeState == ChangeState.DBWasWritten)
            {
                return true;
            }

            return false;
        }
    }
}
