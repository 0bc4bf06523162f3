/*
 * Builds the data source for the comments fingerprint of a code block. CreateDataSource first
 * checks that the computation context asks for a supported fingerprint. It then resolves the raw
 * core object to its code-block business logic. If the block's protection info is not unlocked, it
 * returns the shared not-supported source. Otherwise it returns a CommentsFingerprintDataSource
 * over the block and context, using a new CompileUnitCoreTextProvider. OnRequestNewInstance
 * returns a new factory.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Blocks.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.CodeBlock
{
    internal sealed class CommentsFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        /// <summary>
        /// Only the comments fingerprint is listed, so any other id in the context makes
        /// CreateDataSource throw ArgumentException.
        /// </summary>
        internal static FingerprintId[] s_AllSupportedFingeprints = new FingerprintId[] {FingerprintId.Comments };
        
        public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            if (computationContext == null) throw new ArgumentNullException(nameof(computationContext));

            if(!s_AllSupportedFingeprints.Contains(computationContext.FingerprintId))
                throw new ArgumentException("The FingerprintId " + FingerprintId.GetConfigurationName(computationContext.FingerprintId) + " is not expected by this data-source!", nameof(computationContext));

            var iCoreObj = configurationData.RawObject as ICoreObject;
            if (iCoreObj == null) throw new ArgumentException("Expect ICoreObject as RawObject", nameof(configurationData));

            // The core object must resolve to an ICodeBlock business-logic object; anything else,
            // including null, throws ArgumentException.
            var blockData = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(iCoreObj) as ICodeBlock;
            if (blockData == null)
            {
                throw new ArgumentException("Expect IPlusCodeBlock as business logic object", nameof(configurationData));
            }
            
            // When a protected block is not unlocked, its compile units are never read for this
            // fingerprint.
            if (!ProtectionSupport.GetCodeBlockProtectionInfo(iCoreObj).IsUnlocked)
                return FingerprintNotSupportedDataSource.GetInstance();

            return new CommentsFingerprintDataSource(blockData, computationContext, new CompileUnitCoreTextProvider());
        }

        protected override IDlc OnRequestNewInstance()
        {
            return new CommentsFingerprintDataSourceFactory();
        }
    }
}
