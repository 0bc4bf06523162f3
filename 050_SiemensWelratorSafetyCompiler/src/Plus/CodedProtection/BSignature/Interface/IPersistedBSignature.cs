/*
 * A B-signature that can be written to XML, compared for equality and deleted, and that links back
 * to its descriptor and local constant.
 */
using System;

using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    interface IPersistedBSignature : IBSignature, IXmlPersist, IEquatable<IPersistedBSignature>
    {
        void Delete();
        IPersistedBSignatureDescriptor SignatureDescriptor { get; }
        LocalConstantDefinition LocalConstantDefinition { get; }

    }
}
