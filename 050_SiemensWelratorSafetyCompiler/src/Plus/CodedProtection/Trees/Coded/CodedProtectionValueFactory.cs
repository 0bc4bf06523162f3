/*
 * Creates the coded protection value objects: ignored and regular B signature values, D
 * signatures, tracer values, correction values and global context values. Almost all of them
 * receive the same qualifier identifier factory, which is taken from the code generator service on
 * first use and then cached. The beamed variants only wrap the parameter they are given. The D
 * signature overload that takes a B signature value derives its number from the contained
 * signatures and narrows it to the operand type.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class CodedProtectionValueFactory : AbstractFactory, ICodedProtectionValueFactory
    {
        /// <summary>
        /// Null until the property below first resolves it.
        /// </summary>
        private IQualifierIdentifierFactory m_QualifierIdentifierFactory;

        private IQualifierIdentifierFactory QualifierIdentifierFactory
        {
            get
            {
                // Resolved on first access and kept, so all later values share one instance.
                if (m_QualifierIdentifierFactory == null)
                {
                    m_QualifierIdentifierFactory = Resolve<ICodeGenerator>().QualifierIdentifierFactory;
                }
                return m_QualifierIdentifierFactory;
            }
        }

        public CodedProtectionValueFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        { }

        protected override void RegisterServices()
        {
            // Binds the code generator that the QualifierIdentifierFactory property resolves.
            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
        }

        #region ICodedProtectionValueFactory implementation
        /// <summary>
        /// Called without an argument, the single ignored value is 0.
        /// </summary>
        public IToBeIgnoredBSignatureValue CreateToBeIgnoredBSignatureValue(int value = 0)
        {
            return new ToBeIgnoredBSignatureValue(value, QualifierIdentifierFactory);
        }

        #region ICodedProtectionValueFactory implementation

        public IToBeIgnoredBSignatureValue CreateToBeIgnoredBSignatureValue(IEnumerable<int> values)
        {
            return new MultiToBeIgnoredBSignatureValue(values, QualifierIdentifierFactory);
        }
        #endregion

        public IBSignatureValue CreateBSignatureValue(IEnumerable<IBSignature> bSignatures)
        {
            return new MultipleBSignatureValue(bSignatures, QualifierIdentifierFactory);
        }

        public IBSignatureValue CreateBSignatureValue(params IBSignature[] bSignatures)
        {
            // The cast selects the IEnumerable overload; without it the array argument would bind
            // to this params overload again and recurse endlessly.
            return CreateBSignatureValue((IEnumerable<IBSignature>)bSignatures);
        }

        public IBSignatureValue CreateBeamedBSignatureValue(Interface.Trees.Coded.IBSignatureParameter targetParameter)
        {
            // Unlike most other values, the beamed variants get no qualifier identifier factory.
            return new BeamedBSignature(targetParameter);

        }

        public IDSignatureValue CreateDSignature(ICompileInterfaceMember dataMember)
        {
            return new DSignatureValue(dataMember, QualifierIdentifierFactory);
        }

        public IDSignatureValue CreateDSignature(int value)
        {
            return new DSignatureValue(value, QualifierIdentifierFactory);
        }

        public IDSignatureValue CreateDSignature(IBSignatureValue bSignature, TypeClass operandType)
        {
            // Sums all contained B signature values, doubles the sum and adds a fixed constant;
            // for example, signatures 1 and 2 give 3 * 2 + 0x010003E6 = 0x010003EC, and an empty
            // list gives just the constant.
            var value = bSignature.BSignatures.Sum((t) => { return t.BSignatureValue; }) * 2 + 0x010003E6;
            switch (operandType)
            {
                case TypeClass.Int:
                    // The unchecked cast keeps only the low 16 bits, so 0x010003EC becomes 0x03EC,
                    // that is 1004.
                    return new DSignatureValue(unchecked((short)value), QualifierIdentifierFactory);
                case TypeClass.DInt:
                // DInt and DWord both keep the value unnarrowed.
                case TypeClass.DWord:
                    return new DSignatureValue(value, QualifierIdentifierFactory);
                // Any other operand type is rejected here, after the value has already been
                // computed.
                default: throw new ArgumentOutOfRangeException("operandType");
            }
        }

        public ITracerValue CreateTracerValue(long value)
        {
            return new TracerValue(value, QualifierIdentifierFactory);
        }

        public IBSignatureCorrectionValue CreateBeamedBSignatureCorrectionValue(Plus.CodedProtection.Interface.Trees.Coded.ICodedBSignatureCorrectionParameter codedBSignatureCorrectionParameter)
        {
            return new BeamedBSignatureCorrectionValue(codedBSignatureCorrectionParameter);
        }

        public IBSignatureCorrectionValue CreateDefaultBSignatureCorrectionValue()
        {
            // Carries only the qualifier identifier factory; the overload below also passes type,
            // offset, length and context members.
            return new BSignatureCorrectionValue(QualifierIdentifierFactory);
        }

        public IBSignatureCorrectionValue CreateBSignatureCorrectionParameter(TypeClass type, uint bitOffset, uint grantLength, GctxMembers gctxMembers)
        {
            return new BSignatureCorrectionValue(QualifierIdentifierFactory, type, bitOffset, grantLength, gctxMembers);
        }

        public IValue CreateGlobalContextValue(TypeClass operandType, uint offset, uint grantLength, GctxMembers gctxMembers)
        {
            return new GlobalContextValue(QualifierIdentifierFactory, operandType, offset, grantLength, gctxMembers);
        }
        #endregion
    }
}
