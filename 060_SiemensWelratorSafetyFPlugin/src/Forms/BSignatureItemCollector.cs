/*
 * Base for the collectors that turn a coded tree and an F-block into B-signature results. It holds
 * only the identifier mapping factory that subclasses use to build signature mappings.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal abstract class BSignatureItemCollector : IBSignatureItemCollector
    {
        protected IIdentifierMappingFactory IdentifierMappingFactory { get; }


        protected BSignatureItemCollector(IIdentifierMappingFactory identifierMappingFactory)
        {
            // Rejecting null here lets every subclass use IdentifierMappingFactory without
            // checking it again.
            if (identifierMappingFactory == null)
            {
                throw new ArgumentNullException(nameof(identifierMappingFactory));
            }

            IdentifierMappingFactory = identifierMappingFactory;
        }


        public abstract IEnumerable<IBSignatureFinderResult> Collect(ICodedTree codedTree, IFBlock block);
    }
}
