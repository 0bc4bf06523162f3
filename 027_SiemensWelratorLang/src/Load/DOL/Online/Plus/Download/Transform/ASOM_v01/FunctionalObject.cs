/*
 * Writes a code block's code, signatures, IFR data, callee list, debug info, error-handling flag
 * and long constants into a functional-object writer. TransformEStoAS takes the block from
 * GetIECPLObject as an IBlock. It gets the code through a MultiBinaryTransformHandling built from
 * that block and the context's PlcDownloadInformation. The writes run in a fixed order, and the
 * first failed result is returned with all later writes skipped. The IFR pieces come from the
 * context's IfrManager, and GetDebugInfo supplies the debug data. Parent is a new Block.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ErrorCode = Siemens.Automation.OMSPlus.Managed.ErrorCode;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class FunctionalObject : Transformer<Block>
    {
        public FunctionalObject()
        {
            Parent = new Block();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var writer = Guard.ThrowIfArgumentIsNotOfType<IFunctionalObjectWriter>(simpleWriter, nameof(simpleWriter));
            var plusCodeBlock = (IBlock)IecplUtilities.GetIECPLObject(esObject);
            var binaryArtifactsTransform = new BlockLogic.DOL.Online.Plus.MultiBinaryTransformHandling(plusCodeBlock, transformator.PlcDownloadInformation);
            // For an advanced simulation download, the AdvancedSimulationCode binary must exist.
            // If it is missing, NotFound is returned before any write.
            if (transformator.PlcDownloadInformation.IsAdvancedSimulationDownload)
            {
                if (!binaryArtifactsTransform.HasBinary(PlusBinaryType.AdvancedSimulationCode))
                {
                    return DataAccessResult.FromOmspErrorCode(ErrorCode.NotFound);
                }
            }
            // The code written is the Code artifact of the binary type that GetActiveBinaryType
            // reports.
            var code = binaryArtifactsTransform.GetBinaryArtifact(binaryArtifactsTransform.GetActiveBinaryType(), BlockLogic.DOL.Online.Plus.PlusBinaryArtifacts.Code);
            var dataAccessResult = writer.SetCode(code);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // The parameter-modified value is the caller signature that SignatureFacade computes
            // for the engineering object.
            ulong parameterSignature = SignatureFacade.Instance.GetCallerSignature(esObject);
            dataAccessResult = writer.SetParameterModified(parameterSignature);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // Internal reference data is written only for non-system blocks. System blocks go
            // straight on to the network comments.
            if (!plusCodeBlock.IsSystem)
            {
                var plusParamData = transformator.IfrManager.GetIfrForIntRefData(plusCodeBlock);
                dataAccessResult = writer.SetIntRefData(plusParamData);
                if (dataAccessResult.Failed)
                {
                    return dataAccessResult;
                }
            }

            var ifrForNetworkComments = transformator.IfrManager.GetIfrForNetworkComments(plusCodeBlock);
            dataAccessResult = writer.SetNetworkComments(ifrForNetworkComments);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            var ifrForNetworkTitles = transformator.IfrManager.GetIfrForNetworkTitles(plusCodeBlock);
            dataAccessResult = writer.SetNetworkTitles(ifrForNetworkTitles);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // This direct cast throws InvalidCastException when LoadableBinary is of another type.
            // Its callee list, own signature and long table feed three separate writes.
            var plusLoadableCodeBlockBinary = (IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary;
            dataAccessResult = writer.SetCalleeList(plusLoadableCodeBlockBinary.CalleeList);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            dataAccessResult = writer.SetInterfaceSignature(plusLoadableCodeBlockBinary.OwnSignature);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // Debug info, like the internal reference data, is written only for non-system blocks.
            if (!plusCodeBlock.IsSystem)
            {
                var debugInfo = GetDebugInfo(transformator, plusCodeBlock);
                dataAccessResult = writer.SetDebugInfo(debugInfo);
                if (dataAccessResult.Failed)
                {
                    return dataAccessResult;
                }
            }

            // OWN_ERROR_REACTION is mapped to an int: 1 when it is set and 0 otherwise.
            var isLocalErrorHandling = plusCodeBlock.GetBlockAttribute(PlcLanguages.PLInterface.BlockAttribute.OWN_ERROR_REACTION) ? 1 : 0;
            dataAccessResult = writer.SetLocalErrorHandling(isLocalErrorHandling);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // The long-constants write comes last, and its result is returned whether it failed or
            // not.
            dataAccessResult = writer.SetLongConstants(plusLoadableCodeBlockBinary.ImmediateLongTable);
            return dataAccessResult;
        }

        /// <summary>
        /// Returns the debug data produced by the IDebugInfoFactoryCreator resolved through the
        /// block's working context. The IFR text stays null when IfrManager reports that no body
        /// IFR is required, or when the block is not an IPlusCodeBlockInternal. In those cases the
        /// factory receives that null together with the IfrManager.
        /// </summary>
        private static byte[] GetDebugInfo(ILoadContextWithoutOms transformator, IBlock plusCodeBlock)
        {
            string debugInfoIfr = null;

            if (transformator.IfrManager.IsBodyIFRRequired(((IBusinessLogicObject)plusCodeBlock).CoreObject, true))
            {
                debugInfoIfr = (plusCodeBlock as IPlusCodeBlockInternal)?.GetDebugInfoIFR();
            }
            
            var factory = ((IBusinessLogicObject)plusCodeBlock).CoreObject.GetWorkingContext().DlcResolver.Get<Debug.DOLInternal.IDebugInfoFactoryCreator>();
            return factory.GetDebugInfoData(debugInfoIfr, transformator.IfrManager);
        }
    }
}
