/*
 * Library identifier mapping that joins both compiler mapping contracts with a block, a
 * B-signature data member and flags for the mapping kind and for whether the constants exist.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
    internal interface IIdentifierMappingVisitor<out TResult, in TIn>
    {
        TResult Accept(ILibraryIdentifierMapping mapping, TIn data);
    }

    internal interface ILibraryIdentifierMapping : IIdentifierMappingToPersistedBSignature, IIdentifierMappingToBSignature
    {
        IOfflineBlockBase Block { get; }
        IFDataMember BSignatureDataMember { get; }

        bool IsBSignatureMapping { get; }

        bool UserConstantExists { get; }

        bool CodeConstantExists { get; }

        /// <summary>
        /// Visit takes its type parameters as TResult then TIn, matching IIdentifierMappingVisitor
        /// but in the reverse order from IHtmlVisitor.
        /// </summary>
        TResult Visit<TResult, TIn>(IIdentifierMappingVisitor<TResult, TIn> visitor, TIn data);
    }
}
