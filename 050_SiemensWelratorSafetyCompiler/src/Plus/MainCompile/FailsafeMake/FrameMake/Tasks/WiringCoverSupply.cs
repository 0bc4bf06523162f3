using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Linq;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Provides methods required to create data transfers between signals and cover concepts.
    /// </summary>
    internal class WiringCoverSupply : IWiringCoverSupply
    {
        private readonly ICodedTree m_CodedTree;
        private readonly WiringStateElementContainer m_WiringState;
        private readonly InterfaceMapper m_InterfaceMapper;
        private readonly SafetySystemVersion m_SafetySystemVersion;

        public WiringCoverSupply(ICodedTree codedTree, WiringStateElementContainer wiringState, InterfaceMapper interfaceMapper)
        {
            m_CodedTree = codedTree ?? throw /* ArgumentNullException */ new ArgumentNullException("codedTree");
            m_WiringState = wiringState ?? throw /* ArgumentNullException */ new ArgumentNullException("wiringState");
            m_InterfaceMapper = interfaceMapper ?? throw /* ArgumentNullException */ new ArgumentNullException("interfaceMapper");
            // The stored version string uses dots, but enum member names cannot contain them, so
            // "2.1" is parsed as the member 2_1. Enum.Parse throws ArgumentException if no member
            // matches, so construction fails for an unknown version.
            m_SafetySystemVersion = (SafetySystemVersion)Enum.Parse(typeof(SafetySystemVersion), codedTree.FCpu.FProgramSettings.SafetySystemVersion.Replace('.', '_'));
        }

        public bool CheckConstraints(BaseWire wire)
        {
            
            // Every check starts as true, so a constraint the wire does not carry never blocks it.
            bool profisafeConstraint = true;
            bool rioConstraint = true;
            bool minSSV = true;
            bool maxSSV = true;

            if(wire.RioConstraint != null)
            {
                // Cover criteria are looked up only when a remote I/O constraint is present,
                // because that lookup can throw for some calls.
                rioConstraint = new NeedsDslWiringDependsOnQualifierMode()
                    .NeedsDslWiring(GetCoverCriteria(wire), wire.RioConstraint);
            }

            if(wire.ProfisafeConstraint != null)
            {
                // Parsing is case-sensitive. Any value other than ReplicatedOnCpu, including text
                // that does not parse, throws instead of returning false. A numeric string also
                // parses, so it is treated by its enum value.
                if(Enum.TryParse(wire.ProfisafeConstraint, false, out ProfisafeConstraint parsedProfisafeConstraint) && parsedProfisafeConstraint == ProfisafeConstraint.ReplicatedOnCpu)
                {
                    // A wire replicated on the CPU is allowed unless the cover runs in ZMode.
                    profisafeConstraint = !(GetCoverCriteria(wire).PsMode == ProfisafeMode.ZMode);
                }
                else
                {
                    throw new InvalidOperationException("The profisafe constraint " + wire.ProfisafeConstraint + " is invalid.");
                }
            }

            if(wire.SSVIsGreaterThanOrEquals != null)
            {
                // The bound must be an enum member name such as 2_1, because no dot replacement is
                // done here. The comparison uses the underlying enum values, so it relies on the
                // enum being declared in ascending version order.
                minSSV = m_SafetySystemVersion >= (SafetySystemVersion)Enum.Parse(typeof(SafetySystemVersion), wire.SSVIsGreaterThanOrEquals);
            }

            if(wire.SSVIsLowerThanOrEquals != null)
            {
                // This is the inclusive upper bound. A version equal to the bound passes.
                maxSSV = m_SafetySystemVersion <= (SafetySystemVersion)Enum.Parse(typeof(SafetySystemVersion), wire.SSVIsLowerThanOrEquals);
            }

            // The wire is accepted only if every constraint that is present holds.
            return profisafeConstraint
                && rioConstraint
                && minSSV
                && maxSSV;

        }

        /// <summary>
        /// Returns the index of the qualifier byte from the qualifier array in the driver block  
        /// that will transfer the signals from or to the process image.
        /// </summary>
        /// <param name="dataByte">The qualifier byte from which the index should be returned.</param>
        /// <param name="inMember">
        /// The member on which the decision according to which index should be returned is based.
        /// Either the qualifier byte itself or the value byte associated with the 
        /// qualifier byte (passed as <paramref name="dataByte"/>)
        /// is permitted to be uses as inMember.
        /// </param>
        /// <returns>The qualified and valid index of the qualifier byte that will be wired.</returns>
        /// <exception cref="ArgumentNullException">Both parameters need to be non-null references.</exception>
        public ICompileInterfaceMember GetQAnalogDataByteMember(ICompileInterfaceMember dataByte, ICompileInterfaceMember inMember)
        {
            // The data byte's block must be a safety block. A failed cast leaves null, and the
            // property access then throws.
            var safetyBlockExtension =
                (dataByte.Block as IFBlock)
                .FBlockExtension;

            // determine proper qualifier array index
            IDriverInstance driverBlock = safetyBlockExtension as IDriverInstance;
            ICoverCriteria coverCriteria;
            uint index;
            var profisafeDataStructure = new ProfisafeDataStructure();
            if (driverBlock != null)
            {
                // in this case we're dealing with an instance of the driver block.
                coverCriteria = driverBlock
                    .GetDriverConceptInstance<IDriverCoverInstance>()
                    .Module.UserRelevantCriteria;

                // On an instance, the base position comes from the first analog input or in/out
                // channel of the shadow criteria. The user-relevant criteria are passed alongside
                // it.
                var coverChannelCriteria = GetFirstAIChannel(driverBlock.GetDriverConceptInstance<IDriverCoverInstance>().Module.ShadowCriteria);
                   
                index = profisafeDataStructure.QualifierByteIndexOf(coverChannelCriteria, coverCriteria);
                // Instance blocks end in "_<n>", and n is added to the base index. For example,
                // base 4 on "..._2" gives child 6.
                index += ExtractInstanceIndexFromBlockName(inMember.Parent.Name);
            }
            else
            {
                // in this case we're dealing with the driver block template which is going to be instanced.
                coverCriteria = ((IDriverSchema)safetyBlockExtension).GetDriverConceptSchema<IDriverCoverSchema>().CoverCriteria;
                // On a template there is no instance criteria, so the call's instance name
                // supplies the offset instead.
                index = GetQAnalogBlockIndex(profisafeDataStructure, coverCriteria);
            }

            // ElementAt throws ArgumentOutOfRangeException when the computed index is past the
            // last child.
            return dataByte.Children.ElementAt((int)index);
        }

        /// <summary>
        /// Returns the ICoverChannel to which the associated member belongs. 
        /// </summary>
        /// <param name="member">The member which is used to search for the cover channel.</param>
        /// <param name="callable">The callable which is used to search for the cover channel</param>
        /// <returns>The ICoverChannel which was found to which the given member belongs.</returns>
        /// <exception cref="ArgumentException">The CoverChannel could not be determined.</exception>
        /// <exception cref="ArgumentNullException">Both parameters need to be non-null references.</exception>
        public ICoverChannel GetCoverChannel(ICompileInterfaceMember member, ICallable callable)
        {
            if(!member.IsMemberOfMultiInstanceDeep)
            {
                throw new FailsafeException("The process image can not be wired to a member of a multiinstance.");
            }
            // The callable must expose an instance data block. The cover model cache is keyed by
            // that block.
            var instanceDataBlock = ((callable as IBlockEvtalinbleWithIdb).DataBlock);
            var coverModel = m_CodedTree.CoverCache.GetCoverModelNavigationCache(instanceDataBlock);
            return coverModel.GetCoverChannelFor(member.MultiInstanceParent, instanceDataBlock);
        }

        /// <summary>
        /// Determines the index of the qualifier byte on the qualifier array which will be wired.
        /// For this, the position of the cover channel criteria, which is associated with the qualifier byte
        /// on the qualifier array, is used.
        /// </summary>
        /// <param name="member">The member which was cheked for wiring constraints.</param>
        /// <returns>The qualified and valid index of the qualifier byte that will be wired.</returns>
        /// <exception cref="ArgumentNullException">
        /// The qualified channel criteria were null, causing the qualifiers on the QAnalog driver not to be determined.
        /// </exception>
        public uint GetIndexOfChannelOnQAnalog(ICompileInterfaceMember member)
        {
            var qualifiedCriteria = GetCoverChannelCriteria(member);
            var convertInstance = GetQualifierConvertInstanceFor(qualifiedCriteria, member);
            uint i = 0;
            // The returned index is the position of the first equal entry in the order of
            // Channels. Later duplicates are never reached.
            foreach (var criteria in convertInstance.Channels)
            {
                if (criteria.Equals(qualifiedCriteria))
                {
                    return i;
                }

                i++;
            }

            // If no channel matches, this throws rather than returning a default index.
            throw new FailsafeException("CoverChannel not found on QAnalogInstance.");
        }

        /// <summary>
        /// Returns the value byte to which the specified <see cref="ICoverChannelCriteria"/> belongs.
        /// </summary>
        /// <param name="wire">The wire for which the value channel member will be returned</param>
        /// <param name="inMember">The member which used to determine the cover channel (e.g. InActivate or BedrohungNA).</param>
        /// <returns>The value byte (<see cref="ICompileInterfaceMember"/> which belongs to the the specified <see cref="ICoverChannelCriteria"/>.</returns>
        /// <exception cref="ArgumentNullException">Both parameters need to be non-null references.</exception>
        public ICompileInterfaceMember GetValueChannelMember(Wire wire, ICompileInterfaceMember inMember)
        {
            // Value bytes use the plain channel index, with no direction-dependent qualifier
            // layout.
            return GetArrayMember(wire, GetArrayIndex(GetCoverChannelCriteria(inMember)));
        }

        /// <summary>
        /// Returns the qualifier byte to which the specified <see cref="ICoverChannelCriteria"/> belongs.
        /// </summary>
        /// <param name="wire">The wire for which the array member will be returned.</param>
        /// <param name="inMember">The member which used to determine the cover channel (e.g. InActivate or BedrohungNA).</param>
        /// <returns>The qualifier byte (<see cref="ICompileInterfaceMember"/> which belongs to the the specified <see cref="ICoverChannelCriteria"/>.</returns>
        /// <exception cref="ArgumentNullException">Both parameters need to be non-null references.</exception>
        public ICompileInterfaceMember GetQualifierChannelMember(Wire wire, ICompileInterfaceMember inMember)
        {
            // Qualifier bytes need the block's cover criteria as well, because the in/out downward
            // case is indexed against them.
            return GetArrayMember(wire, GetArrayIndex(GetCoverCriterias(inMember), GetCoverChannelCriteria(inMember)));
        }
        private uint GetQAnalogBlockIndex(ProfisafeDataStructure profisafeDataStructure, ICoverCriteria inputCriteria)
        {
            // The template index is anchored on the first analog channel, the same way as on the
            // instance path.
            var firstAIChannel = GetFirstAIChannel(inputCriteria);
            uint index = profisafeDataStructure.QualifierByteIndexOf(firstAIChannel);
            index += ExtractInstanceIndexFromBlockName(m_WiringState.CallInfo.InstanceName);
            return index;
        }

        private uint ExtractInstanceIndexFromBlockName(string name)
        {
            // If the last "_" segment is not an unsigned number, the offset is 0. For example,
            // "Drv_3" gives 3, while "Drv" or "Drv_" gives 0. A failed parse is never an error.
            uint.TryParse(name.Split('_').Last(), out uint instanceIndex);
            return instanceIndex;
        }

        private ICoverCriteria GetCoverCriteria(BaseWire wire)
        {
            var callable = m_WiringState.CallInfo;

            // With a data block, the criteria come from the instance's schema. Without one, they
            // are resolved through the wire's input member.
            if(callable.HasDataBlock)
            {
                return callable.DataBlock.GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Schema.CoverCriteria;
            }
            else
            {
                var inBlockCompileInterfaceMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);

                return GetCoverChannelCriteria(inBlockCompileInterfaceMember).CoverCriteria;
            }
        }

        private static ICoverCriteria GetCoverCriterias(ICompileInterfaceMember member)
        {
            if (!member.IsMemberOfMultiInstanceDeep)
            {
                throw new FailsafeException("Can not wire to a member of a multiinstance.");
            }

            var safetyBlockExtension = (member.Block as IFBlock).FBlockExtension;
            var driverBlock = safetyBlockExtension as IDriverInstance;
            if (driverBlock != null)
            {
                // Only the first cover criteria of the module is used. First throws
                // InvalidOperationException if the module has none.
                return driverBlock.GetDriverConceptInstance<IDriverCoverInstance>().Module.CoverCriterias.First();
            }
            else
            {
                return ((IDriverSchema)safetyBlockExtension).GetDriverConceptSchema<IDriverCoverSchema>().CoverCriteria;

            }
        }

        private static ICoverChannelCriteria GetCoverChannelCriteria(ICompileInterfaceMember member)
        {
            if (!member.IsMemberOfMultiInstanceDeep)
            {
                throw new FailsafeException("Can not wire to a member of a multiinstance.");
            }

            var safetyBlockExtension = (member.Block as IFBlock).FBlockExtension;
            var driverBlock = safetyBlockExtension as IDriverInstance;
            // The channel criteria are looked up by the enclosing multi-instance member, not by
            // the member itself.
            var associatedMultiInstanceMember = member.MultiInstanceParent;
            if (driverBlock != null)
            {
                return driverBlock
                    .GetDriverConceptInstance<IDriverCoverInstance>()
                    .Schema.GetCoverChannelCriteriaFor(associatedMultiInstanceMember);
            }

            return ((IDriverSchema)safetyBlockExtension)
                .GetDriverConceptSchema<IDriverCoverSchema>()
                .GetCoverChannelCriteriaFor(associatedMultiInstanceMember);
        }

        private static ICoverChannelCriteria GetFirstAIChannel(ICoverCriteria coverCriteria)
        {
            return coverCriteria
                .GetAllCoverChannelCriterias()
                .First(t => t.DataType == ProfisafeDataType.ANALOG_INPUT || t.DataType == ProfisafeDataType.ANALOG_INOUT);
        }

        private static IQualifierConvertInstance GetQualifierConvertInstanceFor(ICoverChannelCriteria coverChannelCriteria, ICompileInterfaceMember member)
        {
            // The block extension must be a driver schema, because this works only on templates.
            // On an instance the cast yields null.
            return ((member.Block as IFBlock).FBlockExtension as IDriverSchema).GetDriverConceptSchema<IDriverCoverSchema>().GetQAnalogConvertInstanceFor(coverChannelCriteria);
        }

        /// <summary>
        /// Returns an array member on the operand with the specified index. This is used to determine Qualifier- 
        /// as well as Valuebytes on a generic qualifier or channel array.
        /// </summary>
        /// <param name="wire">The wire which contains the operands which will be wired.</param>
        /// <param name="arrayIndex">The index of the array.</param>
        /// <returns>The value byte</returns>
        /// <exception cref="ArgumentNullException">Both parameters need to be non-null references.</exception>
        private ICompileInterfaceMember GetArrayMember(Wire wire, uint arrayIndex)
        {
            string[] inParameterParts = wire.InParameter.Split('_');
            // in case of a codegetsetcommon being used, an index must be added to the arrayindex
            // because the last substring (which is not an empty string) is a number. In case of 
            // a blocha input the string might be  just "_<rioChannel>" (e.g. "_18"), therefore we need to check
            // the second last substring, because the arrayIndex is part of the 2nd last substring then.
            // e.g. Abo_Taster_SP_0 or Abo_Taster_SP_8
            var localArrayIndex = arrayIndex;
            // For a coded wire the number is the second-last "_" segment, so the name needs at
            // least two segments. Otherwise the last segment is used. If the chosen segment is not
            // a number, the offset is 0 and only arrayIndex is used. For example,
            // "Abo_Taster_SP_8" that is not coded adds 8 to the index.
            if (int.TryParse( 
                wire.IsCoded ? inParameterParts[inParameterParts.Length - 2] : inParameterParts[inParameterParts.Length - 1], out int inParameterArrayIndex))
            {
                // A negative segment such as "-1" parses, but Convert.ToUInt32 then throws
                // OverflowException.
                localArrayIndex += Convert.ToUInt32(inParameterArrayIndex);
            }

            // The index selects a child of the output operand. If it lies past the last child,
            // ElementAt throws.
            return GetCompileInterfaceMember(wire.OutBlock, wire.OutParameter).Children.ElementAt(Convert.ToInt32(localArrayIndex));
        }

        private static uint GetArrayIndex(ICoverCriteria coverCriterias, ICoverChannelCriteria coverChannelCriteria)
        {
            var profisafeDataStructure = new ProfisafeDataStructure();
            // Only in/out criteria in the Down direction are indexed against the block's overall
            // criteria. All other cases use the channel's own position.
            if (coverChannelCriteria.CoverCriteria.IsInOut && coverChannelCriteria.CoverCriteria.Direction == Direction.Down)
            {
                return profisafeDataStructure.QualifierByteIndexOf(coverChannelCriteria, coverCriterias);
            }
            else
            {
                return profisafeDataStructure.QualifierByteIndexOf(coverChannelCriteria);
            }
        }

        private static uint GetArrayIndex(ICoverChannelCriteria coverChannelCriteria)
        {
            var profisafeDataStructure = new ProfisafeDataStructure();
            return profisafeDataStructure.IndexOf(coverChannelCriteria);
        }

        private ICompileInterfaceMember GetCompileInterfaceMember(Block block, string parameter)
        {
            // Members are always resolved at offset 0 within the current wiring state.
            return m_InterfaceMapper.GetCompileInterfaceMember(block, parameter, m_WiringState, 0u);
        }
    }
}
