/*
 * Computes the b signature value for a data member of the multi-instance parent block, named by
 * the wiring target. GetValue finds that member. For an array member it derives one array index:
 * the module's fail-safe byte length minus a CRC length chosen by F_CRC_Seed_Length. The base
 * class then turns member and index into a b signature. The target's Name decides whether the
 * input or the output length is read, so only the two names in the lookup table are accepted.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using System;
    using System.Collections.Generic;

    using Compiler.BlockSupply;

    using Interface;
    using Interface.CompileInterface;
    using Interface.FOM;
    using Interface.KnowHow;

    using Plus.CodedProtection.IdentifierMapping;
    using FailsafeLibraryPlusBlockParamType = global::Siemens.Welrator.Safety.Interface.FailsafeLibraryPlusBlockParamType;
    using ICompileInterfaceMember = global::Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember;
    using IFModuleDataStructure = global::Siemens.Welrator.Safety.Interface.FOM.IFModuleDataStructure;
    using IFModuleDataStructureExtension = global::Siemens.Welrator.Safety.Interface.FOM.IFModuleDataStructureExtension;
    using IFModuleInformationExtension = global::Siemens.Welrator.Safety.Interface.FOM.IFModuleInformationExtension;

    /// <summary>
    /// Value supplier for getting the b signature of a module data member.
    /// </summary>
    internal class FromModuleBSignature : ModuleBSignatureValueSupplierBase
    {
        /// <summary>
        /// Maps the target name to the length property to read; any other target name makes the
        /// dictionary lookup throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, Func<IFModuleDataStructure, int>> m_LengthByteWithFailsafe;
        /// <summary>
        /// Filled on first use by GetCrcLengthInProfisafe and reused for later calls on the same
        /// instance.
        /// </summary>
        private Dictionary<int, int> m_FCRCLengthParameterToLengthRelation; 

        public FromModuleBSignature(IIdentifierMappingFactory identifierMappingFactory)
            : base(identifierMappingFactory)
        {
            m_LengthByteWithFailsafe = new Dictionary<string, Func<IFModuleDataStructure, int>>
                                           {
                                               { 
                                                   "ItselfLastIndexOutput", dst => dst.LengthByteOutWithFailsafe
                                               },
                                               { 
                                                   "ItselfLastIndexInput", dst => dst.LengthByteInWithFailsafe
                                               }
                                           };
        }

        /// <inheritdoc />
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.FromModuleBSignature;

        /// <inheritdoc />
        protected override long GetValue()
        {
            var dataMember = this.GetDataMember();
            // Stays -1 for a non-array member and is still passed on as the only array index.
            int offset = -1;
            if (dataMember.TypeData.IsArray)
            {
                var fModule = this.Module;
                // For example, a LengthByteOutWithFailsafe of 12 with F_CRC_Seed_Length 0, which
                // maps to 4, gives index 8.
                offset =  this.GetLengthByteWithFailsafe(fModule.DataStructure) - this.GetCrcLengthInProfisafe(fModule.ModuleInformationExtension);
            }

            return this.GetBSignatureOfDataMember(dataMember, offset);
        }

        private int GetCrcLengthInProfisafe(IFModuleInformationExtension moduleInformationExtension)
        {
            if (m_FCRCLengthParameterToLengthRelation == null)
            {
                m_FCRCLengthParameterToLengthRelation = new Dictionary<int, int>
                {
                    { 0,4 },
                    { 2,5 }
                };
            }
            // Only the keys 0 and 2 exist, giving 4 and 5; any other seed length throws
            // KeyNotFoundException.
            return m_FCRCLengthParameterToLengthRelation[moduleInformationExtension.F_CRC_Seed_Length];
        }

        private int GetLengthByteWithFailsafe(IFModuleDataStructureExtension fModuleDataStructure)
        {
            return m_LengthByteWithFailsafe[this.MemberSupply.Source.Target.Name](fModuleDataStructure);
        }

        private ICompileInterfaceMember GetDataMember()
        {
            var memberName = this.MemberSupply.Source.Target.MemberName;
            // Looks the member up on the compile interface of the parent multi-instance block, not
            // on the data block being supplied.
            var dataMember = this.MemberSupply.DataMember.MultiInstanceParent.MultiInstanceBlock.CompileInterface.GetChildByNameOrDefault(memberName);
            if (dataMember == null)
            {
                throw new InvalidOperationException("The instance data block has no " + memberName + " data member!");
            }

            return dataMember;
        }
    }
}
