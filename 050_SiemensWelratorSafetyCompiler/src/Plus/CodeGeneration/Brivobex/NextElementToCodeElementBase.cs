/*
 * Base classes for converters that turn a stream of element infos into code items. The outer base
 * holds the code element factory and can rescan a statement's deep text through the shared adapter
 * scanner. The specialized base adds a visitor that builds code items. Before DoConvert runs, it
 * requires the enumerator's current element to be one the converter is responsible for.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal abstract class NextElementToCodeElementBase : INextElementToCodeElement
    {
        protected IBrivobexCodeElementFactory BrivobexFactory { get; }

        private IScannerFactory ScannerFactory { get; }

        protected NextElementToCodeElementBase(
            IBrivobexCodeElementFactory brivobexFactory,
            IScannerFactory scannerFactory)
        {
            if (brivobexFactory == null)
            {
                throw new ArgumentNullException("brivobexFactory");
            }
            if (scannerFactory == null)
            {
                throw new ArgumentNullException("scannerFactory");
            }
            
            this.BrivobexFactory = brivobexFactory;
            this.ScannerFactory = scannerFactory;
        }
        
        protected IEnumerable<INextElementInfo> GetElementInfosForStatement(IFailsafeBrivobexStatementAdapter statement, string deepText)
        {
            // The returned sequence is lazy, so scanning and any scan exception happen only when
            // the caller enumerates it.
            return this.ScannerFactory.CreateAdapterScanner().GetElements(statement, deepText);
        }
        
        public abstract IEnumerable<ICodeItem> Convert(IForwardLookingEnumerator<INextElementInfo> elementInfos);
    }
    
    internal abstract class SpecializedNextElementToCodeElementBase : NextElementToCodeElementBase, ISpecializedNextElementToCodeElement
    {
        protected INextElementInfoVisitor<ICodeItem> CodeItemBuilder { get; }

        protected SpecializedNextElementToCodeElementBase(
            IBrivobexCodeElementFactory brivobexFactory,
            IScannerFactory scannerFactory,
            INextElementInfoVisitor<ICodeItem> codeItemBuilder)
            : base(brivobexFactory, scannerFactory)
        {
            if (codeItemBuilder == null)
            {
                throw new ArgumentNullException("codeItemBuilder");
            }

            this.CodeItemBuilder = codeItemBuilder;
        }

        /// <summary>
        /// Convert is not an iterator, so the null and responsibility checks run at the call itself
        /// even though DoConvert may defer its work.
        /// </summary>
        public sealed override IEnumerable<ICodeItem> Convert(IForwardLookingEnumerator<INextElementInfo> elementInfos)
        {
            if (elementInfos == null)
            {
                throw new ArgumentNullException("elementInfos");
            }
            // Responsibility is judged on Current alone, so DoConvert implementations can rely on
            // Current being an element they accept.
            if (!this.IsResponsibleFor(elementInfos.Current))
            {
                throw new InvalidOperationException(string.Format("{0} cant Can not convert element infos, when not responsible.", GetType()));
            }
            return this.DoConvert(elementInfos);
        }

        protected abstract IEnumerable<ICodeItem> DoConvert(IForwardLookingEnumerator<INextElementInfo> elementInfos);
        
        public abstract bool IsResponsibleFor(INextElementInfo elementToTakeResponsibilityFor);
    }
}
