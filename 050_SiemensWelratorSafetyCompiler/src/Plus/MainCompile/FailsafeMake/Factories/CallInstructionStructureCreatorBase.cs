/*
 * Builds a CallInstructionStructure that maps generated virtual parameter names to block interface
 * members for one call. Create starts a fresh handled-member list and can reserve an enable input.
 * It then lets the derived class add its parameters through AddToCall, and finally adds any
 * remaining static and output members when library member information exists. Each parameter goes
 * through CreateVirtualParameter, which checks the section, draws a running index per section and
 * coded flag, builds the name and records the member as handled so it is never added twice.
 * Library member information is fetched once per instance, and it also attaches section data and
 * wiring restrictions to the named parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    /// <summary>
    /// Build a safe memory layout to organize coded safety programs block with a given plain block.
    /// </summary>
    internal abstract class CallInstructionStructureCreatorBase
    {
        /// <summary>
        /// Matches each run of characters outside upper-case letters, digits and underscore; the
        /// name is upper-cased before matching, so lower-case letters never reach it.
        /// </summary>
        private static readonly Regex s_InvalidNameCharRegex = new Regex("[^A-Z0-9_]+");

        /// <summary>
        /// Next free index per interface section, split into a coded (true) and a plain (false)
        /// counter; entries are created lazily starting at 1 and are kept for the lifetime of the
        /// instance.
        /// </summary>
        private readonly Dictionary<InterfaceSection, Dictionary<bool, int>> m_InterfaceSectionCount = new Dictionary<InterfaceSection, Dictionary<bool, int>>();

        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        /// <summary>
        /// Cached result of the library lookup for Block, filled on first use by TryGetMemberInfos.
        /// </summary>
        private IMemberInfos m_MemberInfos;

        protected CallInstructionStructureCreatorBase(IInstructionBlock instructionBlock, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            Block = instructionBlock.Block;
            InstructionBlock = instructionBlock;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;

            HandleDataMembers = new List<ICompileInterfaceMember>();
        }

        protected IOfflineBlockBase Block
        {
            get;
        }

        private IInstructionBlock InstructionBlock
        {
            get;
        }

        /// <summary>
        /// Members already turned into virtual parameters; CreateVirtualParameter and the section
        /// walks skip anything listed here.
        /// </summary>
        protected List<ICompileInterfaceMember> HandleDataMembers
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the pair structure for the call pair
        /// </summary>
        /// <param name="hasEnableInput">a value indicating whether or not the block has an enable input</param>
        /// <returns>The call instruction structure of the two given call instructions.</returns>
        public CallInstructionStructure Create(bool hasEnableInput)
        {
            // A fresh list keeps a second Create call from skipping members handled in the first,
            // while the section counters in m_InterfaceSectionCount are left as they are.
            this.HandleDataMembers = new List<Interface.CompileInterface.ICompileInterfaceMember>();
            CallInstructionStructure callInstructionStructure = DtoBase<CallInstructionStructure>.CreateNew();

            if (hasEnableInput)
            {
                // Welrator needs at least one in parameter to at least start the call!
                callInstructionStructure.ParameterMap.Add("nEN_IN1_C", DataMemberTuple.CreateDefaultTuple());
                // Index 1 of both InVar counters goes to the fixed enable input, so the first real
                // InVar parameter gets index 2 in either counter.
                this.ProduceNextSectionCount(InterfaceSection.InVar, true);
                this.ProduceNextSectionCount(InterfaceSection.InVar, false);
            }

            // Derived classes add their section parameters first, and CreateMemberInfos then only
            // picks up members still missing from HandleDataMembers, so this order decides which
            // path names a member.
            this.AddToCall(callInstructionStructure);
            this.CreateMemberInfos(callInstructionStructure);

            return callInstructionStructure;
        }

        protected abstract void AddToCall(CallInstructionStructure callInstructionStructure);

        protected void CreateVirtualParameter(CallInstructionStructure callInstructionStructure, InterfaceSection? expectedSectionType, ICompileInterfaceMember additionalPlainDataMember, ICompileInterfaceMember mainDataMember)
        {
            Dictionary<string, DataMemberTuple> parameterMap = callInstructionStructure.ParameterMap;
            // A member is named at most once; it is recorded as handled by CreateCodedDataMember
            // when its parameter is added.
            if (HandleDataMembers.Contains(mainDataMember))
            {
                return;
            }

            string virtualInputName;

            var sectionType = InstructionBlock.InterfaceGuideline.GetOriginalInterfaceSectionOf(mainDataMember);

            // The check is skipped when no section is expected, and a Param (return value) member
            // is accepted where OutVar is expected, since return values are placed among the
            // outputs; any other mismatch throws.
            if (expectedSectionType.HasValue &&
                sectionType != expectedSectionType.Value &&
                (expectedSectionType.Value != InterfaceSection.OutVar ||
                 sectionType != InterfaceSection.Param))
            {
                throw new InvalidOperationException($"Actual section type {sectionType} and expected section type {expectedSectionType.Value} mismatch.");
            }

            // The counter is drawn before any branch and is keyed by the member's original section
            // and by whether its name ends in _C, so coded and plain members are numbered
            // independently.
            var count = this.ProduceNextSectionCount(sectionType, mainDataMember.Name.EndsWith("_C"));

            // Members that library information marks as Enum keep their full name with no _C
            // handling and are also stored in UncodedStoredParameters.
            if (TryGetMemberInfo(mainDataMember, out var memberInformation) && memberInformation.MemberType == Interface.MemberTypeEnum.Enum)
            {
                virtualInputName = this.GetVirtualInputName(count, mainDataMember, sectionType, string.Empty, callInstructionStructure);
                callInstructionStructure.UncodedStoredParameters.Add(virtualInputName, mainDataMember);
                parameterMap.Add(virtualInputName, CreateCodedDataMember(mainDataMember, additionalPlainDataMember));
                return;
            }

            // For coded members the _C suffix is cut from the name body and appended again after
            // the section and index.
            if (mainDataMember.Name.EndsWith("_C"))
            {
                virtualInputName = this.GetVirtualInputName(count, mainDataMember, sectionType, "_C", callInstructionStructure);
                parameterMap.Add(virtualInputName, CreateCodedDataMember(mainDataMember, additionalPlainDataMember));
            }
            else
            {
                // Plain members keep their full name, since the ending is empty.
                virtualInputName = this.GetVirtualInputName(count, mainDataMember, sectionType, string.Empty, callInstructionStructure);
                parameterMap.Add(virtualInputName, CreateCodedDataMember(mainDataMember, additionalPlainDataMember));
            }
        }

        /// <summary>
        /// Get the section index for the next parameter in a specific section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="coded">Indicator whether the section is coded or not.</param>
        /// <returns></returns>
        protected int ProduceNextSectionCount(InterfaceSection section, bool coded)
        {
            Dictionary<bool, int> counters;
            if (!m_InterfaceSectionCount.TryGetValue(section, out counters))
            {
                // Both counters start at 1; for example, three coded InVar calls return 1, 2 and 3
                // while the plain InVar counter still returns 1.
                counters = new Dictionary<bool, int> { { false, 1 }, { true, 1 } };
                m_InterfaceSectionCount[section] = counters;
            }

            int count = counters[coded];
            counters[coded] = count + 1;
            return count;
        }

        private DataMemberTuple CreateCodedDataMember(ICompileInterfaceMember mainDataMember, ICompileInterfaceMember additionalPlainDataMember = null)
        {
            // Recording the member here is what makes the duplicate check in
            // CreateVirtualParameter and the section filters work, because every parameter added
            // by CreateVirtualParameter passes through this method.
            this.HandleDataMembers.Add(mainDataMember);
            // The second tuple element carries the plain partner when one is given and is null
            // otherwise.
            if (additionalPlainDataMember != null)
            {
                return new DataMemberTuple(mainDataMember, additionalPlainDataMember);
            }

            return new DataMemberTuple(mainDataMember, null);
        }

        private bool TryGetMemberInfo(ICompileInterfaceMember mainDataMember, out IMemberInfo memberInfo)
        {
            memberInfo = null;
            // Returns false when the block has no library member information at all, or none for
            // this member's name.
            if (!this.TryGetMemberInfos(out var memberInfos))
            {
                return false;
            }

            if (!memberInfos.HasMemberInfo(mainDataMember.Name))
            {
                return false;
            }

            memberInfo = memberInfos.GetMemberInfo(mainDataMember.Name);
            return true;
        }

        /// <summary>
        /// This method generates a virtual variable name from the given data member.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="fDataMember">The f data member.</param>
        /// <param name="ending">The ending of the created name. Values can be '_P' for plain, '_C' for coded, or ""</param>
        /// <param name="callInstructionStructure">The call instruction structure.</param>
        /// <param name="interfaceSection"/>
        /// <param name="overwrittenDataType">optional. if != null: the normal datatype-mapping will be ignored and the string in the parameter will be used instead</param>
        /// <returns></returns>
        private string GetVirtualInputName(int count, ICompileInterfaceMember fDataMember, InterfaceSection interfaceSection, string ending, CallInstructionStructure callInstructionStructure, string overwrittenDataType = null)
        {
            if (overwrittenDataType == null)
            {
                overwrittenDataType = this.MapDatatypeToString(fDataMember);
            }

            // The name is the type prefix, then the upper-cased member name without the ending,
            // then '_', the section string, the index (left out for Param) and the ending. For
            // example, coded member 'speed_C' in InVar with index 2 gives the prefix, 'SPEED_',
            // the InVar section string, '2' and '_C'. Only the length of the ending is cut off, so
            // the name must actually end with it.
            var generatedName = overwrittenDataType +
                                this.MakeLibrarySafeName(fDataMember.Name.Substring(0, fDataMember.Name.Length - ending.Length)) +
                                "_" +
                                ParameternameConventions.MapSectionToSectionString(interfaceSection) +
                                (interfaceSection != InterfaceSection.Param ? count.ToString(CultureInfo.InvariantCulture) : string.Empty) +
                                ending;

            // Every generated name that has library information also gets its original section
            // data and wiring restrictions attached to the structure.
            if (this.TryGetMemberInfos(out var memberInfos) && memberInfos.HasMemberInfo(fDataMember.Name))
            {
                var memberInfo = memberInfos.GetMemberInfo(fDataMember.Name);
                this.AddAdditionalParameterInfos(callInstructionStructure, generatedName, memberInfo);
                this.AddWiringRestrictions(callInstructionStructure, generatedName, memberInfo);
            }

            return generatedName;
        }

        private string MakeLibrarySafeName(string text)
        {
            // Each run of invalid characters becomes a single 'S', so 'a-b c' becomes 'ASBSC' and
            // 'x..y' becomes 'XSY'.
            return s_InvalidNameCharRegex.Replace(text.ToUpper(CultureInfo.InvariantCulture), "S");
        }

        private string MapDatatypeToString(ICompileInterfaceMember fDataMember)
        {
            ITypeData typeData = fDataMember.TypeData;
            if (typeData.IsArray)
            {
                // Arrays are named after their element type, taken from the first child with
                // default bounds; this needs at least one child, because First throws otherwise.
                return ParameternameConventions.MapDatatypeToString(new DataType(fDataMember.Children.First().TypeData.OperandType, DataType.DefaultArrayBounds));
            }

            if (typeData.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.COUNTER)
            {
                // Counter members are named as Word.
                return ParameternameConventions.MapDatatypeToString(DataType.Word);
            }

            return ParameternameConventions.MapDatatypeToString(new DataType(typeData.OperandType));
        }

        private void CreateMemberInfos(CallInstructionStructure callInstructionStructure)
        {
            // Only blocks with library member information get this extra pass.
            if (this.TryGetMemberInfos(out var memberInfos))
            {
                // Static members are sorted by the original section the interface guideline
                // reports, so a static member can become an InVar, InOut or OutVar parameter.
                var constantSection = this.Block.CompileInterface.GetSection(Section.Static);
                this.CreateSection(constantSection, callInstructionStructure, InterfaceSection.InVar);
                this.CreateSection(constantSection, callInstructionStructure, InterfaceSection.InOut);
                this.CreateSection(constantSection, callInstructionStructure, InterfaceSection.OutVar);

                var retVal = this.Block.CompileInterface.GetSection(Section.Output);
                // Output members whose original section is Param are added as Param parameters,
                // and their names carry no index.
                this.CreateSection(retVal, callInstructionStructure, InterfaceSection.Param);
            }
        }

        /// <summary>
        /// Adds the memberInfo to all tuples for the specific datamember indicated by the virtualParameterName.
        /// </summary>
        /// <param name="callInstructionStructure">Instance of CallInstructionStructure</param>
        /// <param name="virtualParameterName">The virtual parameter name.</param>
        /// <param name="memberInfo">The member info.</param>
        private void AddAdditionalParameterInfos(CallInstructionStructure callInstructionStructure, string virtualParameterName, IMemberInfo memberInfo)
        {
            callInstructionStructure.AddAdditionalParameterInfo(virtualParameterName, AdditionalParameterInfo.CreateNew(memberInfo.OriginalSection, memberInfo.OriginalSectionIndex));
        }

        /// <summary>
        /// Adds the wiring restrictions.
        /// </summary>
        /// <param name="callInstructionStructure">The call instruction structure.</param>
        /// <param name="virtualInputName">Name of the virtual input.</param>
        /// <param name="memberInfo">The member information.</param>
        private void AddWiringRestrictions(CallInstructionStructure callInstructionStructure, string virtualInputName, IMemberInfo memberInfo)
        {
            callInstructionStructure.AddWiringRestrictions(virtualInputName, memberInfo.WiringRestrictions);
        }

        private void CreateSection(IContainedMembersBase<ICompileInterfaceMember> sourceSection, CallInstructionStructure callInstructionStructure, InterfaceSection sectionType)
        {
            var interfaceGuideline = this.InstructionBlock.InterfaceGuideline;

            // Members from another original section are filtered out here, so the section check in
            // CreateVirtualParameter cannot throw for them; already handled members are skipped as
            // well.
            foreach (var dataMember in sourceSection.Children.Where(x => (interfaceGuideline.GetOriginalInterfaceSectionOf(x) == sectionType) && !this.HandleDataMembers.Contains(x)))
            {
                this.CreateVirtualParameter(callInstructionStructure, sectionType, null, dataMember);
            }
        }

        private bool TryGetMemberInfos(out IMemberInfos memberInfos)
        {
            // The lookup runs only while the cache is null, and an empty result is cached too, so
            // every later call then returns false.
            if (this.m_MemberInfos == null)
            {
                this.m_MemberInfos = this.m_LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(this.Block);
            }

            memberInfos = this.m_MemberInfos;
            return memberInfos.Any();
        }
    }
}
