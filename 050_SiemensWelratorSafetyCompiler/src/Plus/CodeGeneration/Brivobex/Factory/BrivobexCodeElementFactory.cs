/*
 * Creates BRIVOBEX code elements, statement tree builders and block code writers, and passes
 * itself to the tree builder, the block cache and the cache elements it creates. Services come
 * from the service container through the base class's Resolve, and RegisterServices registers the
 * body importer under its service id. Fail-safe root elements and statement replacers come from a
 * single block cache built in the constructor, so the writers and root elements of one factory
 * share its cached state. Standard block writers bypass that cache and import text through the
 * body importer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory
{
    /// <summary>
    /// Creates the code elements of the fail-safe blocks' BRIVOBEX code (statements, operands, fragments) and the writers
    /// of the blocks' code. The code elements of a block are kept in one cache per factory, which the fail-safe block
    /// writer invalidates when it changes a block's code.
    /// </summary>
    internal class BrivobexCodeElementFactory : AbstractFactory, IBrivobexCodeElementFactory
    {
        // The BRIVOBEX text importer of the PLC languages (the DLC the block logic's parser context loads by this id).
        private const string BodyImporterServiceId = "Siemens.Welrator.PlcLanguages.BrivobexPLL.AsciiImportExport.BRIVOBEXImport";

        private readonly CodeElementBlockCache m_CodeElementBlockCache;

        public BrivobexCodeElementFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            // The cache is built once per factory and receives this factory, so every fail-safe
            // writer and root element created here works on the same cache.
            m_CodeElementBlockCache = new CodeElementBlockCache(this);
        }

        protected override void RegisterServices()
        {
            Register<IBodyImporter>(BodyImporterServiceId);
        }

        public ICodeElementTreeBuilder CreateStatementTreeBuilder(IFailsafeBrivobexStatementAdapter iecplRoot)
        {
            // Each call builds a new tree builder with a fresh ScannerAndInfoFactory, and the
            // element builder inside it gets this factory.
            return new CodeElementTreeBuilder(iecplRoot, new CodeElementBuilder(this, new ScannerAndInfoFactory()));
        }

        public IBrivobexStatementAdapter CreateBrivobexStatementExtractor(IFCodeBlock codeBlock)
        {
            return new BrivobexStatementAdapter(codeBlock, Resolve<IFailsafeKnowHowProtection>());
        }

        public IFailsafeCodeOperand CreateFailsafeCodeOperand(string text, IIdent ident)
        {
            // A null ident gives an operand without a fail-safe ident; any other ident is wrapped
            // by the common factory resolved from the container.
            return new FailsafeCodeOperand(text, ident == null ? null : Resolve<IBlCommonFactory>().CreateFailsafeIdent(ident));
        }

        public IBlockCodeWriter CreateFailsafeBlockCodeWriter(ICodeBlockBase codeBlock)
        {
            // The hard cast throws InvalidCastException when the block is not an IFCodeBlock.
            IFCodeBlock fCodeBlock = (IFCodeBlock)codeBlock;
            // The writer gets both this block's statement replacer from the cache and the cache
            // itself.
            return new FailsafeBlockCodeWriter(m_CodeElementBlockCache.GetFCodedBrivobexStatementReplacerFor(fCodeBlock), m_CodeElementBlockCache, fCodeBlock);
        }

        public IBlockCodeWriter CreateStandardBlockCodeWriter(ICodeBlockBase codeBlock)
        {
            // Standard writers use the resolved body importer and never touch the block cache.
            return new StandardBlockCodeWriter(Resolve<IBodyImporter>(), codeBlock);
        }

        public IFailsafeCodeElement CreateRootElement(IFCodeBlock codeBlock)
        {
            // The root is taken from the cache, so repeated calls for one block may return a
            // cached element instead of a new one.
            return m_CodeElementBlockCache.GetFailsafeRoot(codeBlock);
        }

        public ICodeElementBlockCacheElement CreateCodeElementBlockCacheElement(IFCodeBlock codeBlock)
        {
            // Each call creates a new cache element for the block and passes this factory to it.
            return new CodeElementBlockCacheElement(codeBlock, this);
        }

        public IFailsafeCodeFragment CreateFailsafeFragment(string text)
        {
            return new FailsafeCodeFragment(text);
        }

        public IFailsafeCodeElement CreateFailsafeCodeElement(StatementTypeEnum statementType, string condition, IFailsafeCodeItemList items)
        {
            return new FailsafeCodeElement(statementType, condition, items);
        }

        public IFailsafeCodeItemList CreateFailsafeCodeItemList(IEnumerable<ICodeItem> items)
        {
            return new FailsafeCodeItemList(items);
        }

        public IForwardLookingEnumerator<T> CreateForwardLookingEnumerator<T>(IEnumerable<T> enumerable)
        {
            // Each call wraps the sequence in a new enumerator.
            return new ForwardLookingEnumerator<T>(enumerable);
        }
    }
}
