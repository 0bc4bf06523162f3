/*
 * Shared logic for suppliers that turn a compile-interface data member into a b signature value
 * through an identifier mapping. Derived classes choose the data member and the array indices.
 * GetBSignatureOfDataMember reads the FModuleBSignatureType attribute to pick one of two paths: a
 * fixed mapping on the selected array child, or a temporary mapping on the whole member with an
 * array qualifier. The BSignatureTypeDependsOnSize attribute feeds either path, read as an enum
 * name for Fixed and as an integer for Temp.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using System;
    using System.Linq;

    using Compiler.BlockSupply;

    using Interface.Compiler.Plus.CodedProtection;
    using Interface.CompileInterface;
    using Interface.KnowHow;

    using Plus.CodedProtection.IdentifierMapping;
    using FailsafeFixedBSignatureType = global::Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection.FailsafeFixedBSignatureType;
    using ICompileInterfaceMember = global::Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember;

    /// <summary>
    /// Base class for b signature module wiring values.
    /// </summary>
    internal abstract class ModuleBSignatureValueSupplierBase : ModuleValueSupplierBase
    {
        private const String BSignatureTypeFixed = "Fixed";

        private const String BSignatureTypeTemp = "Temp";

        /// <summary>
        /// Set once in the constructor and used to build both kinds of mapping.
        /// </summary>
        private IIdentifierMappingFactory IdentifierMappingFactory { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleBSignatureValueSupplierBase"/> class.
        /// </summary>
        /// <param name="identifierMappingFactory">Is the <see cref="IIdentifierMappingFactory"/>.</param>
        /// <exception cref="ArgumentNullException">is thrown if <paramref name="identifierMappingFactory"/> is null.</exception>
        protected ModuleBSignatureValueSupplierBase(IIdentifierMappingFactory identifierMappingFactory)
        {
            if (identifierMappingFactory == null)
            {
                throw new ArgumentNullException(nameof(identifierMappingFactory));
            }

            this.IdentifierMappingFactory = identifierMappingFactory;
        }

        /// <summary>
        /// Gets the <paramref name="dataMember"/> b signature.
        /// </summary>
        /// <param name="dataMember">Is the <see cref="ICompileInterfaceMember"/>.</param>
        /// <param name="arrayIndices">Is the array indices of the array item.</param>
        /// <returns>The b signature of data member.</returns>
        /// <exception cref="InvalidOperationException">is thrown if no fail-safe type is specified for the b signature.</exception>
        protected Int64 GetBSignatureOfDataMember(ICompileInterfaceMember dataMember, params Int32[] arrayIndices)
        {
            // Both attributes must occur exactly once, since Single throws otherwise, and both are
            // read before either branch runs.
            var algorithmAttributeBSignatureType = this.MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.FModuleBSignatureType);
            var algorithmAttributeBSignatureTypeDependsOnSize = this.MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.BSignatureTypeDependsOnSize);

            // The comparison is ordinal and case-sensitive, so only the exact values Fixed and
            // Temp are handled; anything else reaches the final throw.
            if (algorithmAttributeBSignatureType.Value == BSignatureTypeFixed)
            {
                // The fixed path resolves the concrete array element first and maps that element
                // alone.
                var cifChild = dataMember.GetChildByArrayIndexOrDefault(arrayIndices);
                var mapping = this.IdentifierMappingFactory.CreateBSignatureMapping(
                    cifChild,
                    GetBSignatureFixedType(algorithmAttributeBSignatureTypeDependsOnSize.Value));
                return mapping.GetOrCreateBSignature().BSignatureValue;
            }
            
            if (algorithmAttributeBSignatureType.Value == BSignatureTypeTemp)
            {
                // The temp path maps the whole member and passes the indices as a separate
                // qualifier; Int32.Parse throws FormatException on non-numeric size text.
                var mapping = this.IdentifierMappingFactory.CreateBSignatureMapping(
                    dataMember,
                    this.IdentifierMappingFactory.CreateArrayQualifier(arrayIndices),
                    Int32.Parse(algorithmAttributeBSignatureTypeDependsOnSize.Value));
                return mapping.GetOrCreateBSignature().BSignatureValue;
            }

            throw new InvalidOperationException("The algorithm attribute value " + algorithmAttributeBSignatureType.Value + " from BSignatureType attribute is not supported.");
        }

        private FailsafeFixedBSignatureType GetBSignatureFixedType(String bSignatureFixedType)
        {
            // IsDefined on a string checks enum member names only, so numeric text such as 1 is
            // rejected here even though Enum.Parse would accept it.
            if (!Enum.IsDefined(typeof(FailsafeFixedBSignatureType), bSignatureFixedType))
            {
                throw new InvalidOperationException(
                    "The specified fixed type " + bSignatureFixedType + " is not defined!");
            }

            return (FailsafeFixedBSignatureType)Enum.Parse(typeof(FailsafeFixedBSignatureType), bSignatureFixedType);
        }
    }
}
