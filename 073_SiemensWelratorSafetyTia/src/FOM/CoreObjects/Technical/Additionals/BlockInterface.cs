/*
 * Wraps an offline block and reaches its interface data through member views that the factory
 * builds on the encapsulated block's core object. ByteLength reads the block memory layout and, if
 * none exists yet, runs TryCalculateOffsets once before reading it again. TryCalculateOffsets
 * joins the first compile message with the type errors of every member, each followed by its
 * multi-instance name chain. Signature reads a checksum from the block's expando attribute set and
 * writes it through a property adapter. Other members set user attributes on named variables, list
 * multi-instances among the statics and update the interface dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal sealed class BlockInterface : InterfaceBase, IBlockInterface
    {
        private bool m_Disposed;

        public BlockInterface(IOfflineBlockBase block, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory): base(fomTechnicalCoreObjectsBlFactory)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            Block = block;
            // m_Sections is built once, here in the constructor, after Block has been assigned.
            m_Sections = CreateAllSections();
        }

        protected override IMemberDataView GetMemberDataView()
        {
            // Every caller gets its data view from the factory afresh, including
            // ResetAllValuesToDefault, TryCalculateOffsets and GetSpecificErrorMessage.
            return m_FomTechnicalCoreObjectsBlFactory.CreateMemberDataView(IecplBlock.CoreObject, ViewElements.InstETCombined);
        }

        /// <summary>
        /// Memory size in bytes
        /// </summary>
        public override int ByteLength
        {
            get
            {
                // This structural view is used only to reach the block memory layout.
                IMemberStructuralView blockRootView = m_FomTechnicalCoreObjectsBlFactory.CreateStructuralView(IecplBlock.CoreObject, ViewElements.None);
                IBlockLayout memoryLayout = blockRootView.BlockMemoryLayout.Block;
                // A null layout means offsets have not been calculated yet, so a calculation is
                // started and the layout is read again from the same view.
                if (memoryLayout == null)
                {
                    MultiLanguageString errorMessage;
                    if (!TryCalculateOffsets(out errorMessage))
                    {
                        string blockName = Block.Name;
                        // For an F-coded block that has a plain block, the error names the plain
                        // block instead of the wrapper block.
                        if (Block.HasBlockExtension && Block.BlockExtension is IFCodedBlock codedBlock && codedBlock.HasPlainBlock)
                        {
                            blockName = codedBlock.PlainBlock.Name;
                        }
                        throw new FailsafeUserException("Compiler", FeedbackMessage.FEEDBACK_MSG_OVERHEAD_TOO_BIG, (MultilingualText)blockName, (MultilingualText)errorMessage.ToString());
                    }
                    memoryLayout = blockRootView.BlockMemoryLayout.Block;
                    if (memoryLayout == null)
                    {
                        // Reached only when the offset calculation reported no errors but the view
                        // still has no layout.
                        throw new InvalidOperationException("Layout could not be determined. Offsets not calculated?");
                    }
                }
                // The volatile area size is counted in bits and the integer division truncates, so
                // 100 bits gives 12 bytes.
                return memoryLayout.VolatileAreaSize / 8;
            }
        }

        public IOfflineBlockBase Block { get; }

        public uint Signature
        {
            get
            {
                // Returns 0 when the core object has no expando attribute set, and also when the
                // checksum attribute is absent (the ?? supplies 0u). The unboxing cast requires
                // the stored value to be a boxed uint.
                if (!(Block.ExtractEncapsulatedCoreObject().GetAttributeSet(typeof(IExpandoInformationData), true) is IGenericAttributeSet expanoInfo))
                {
                    return 0;
                }
                return (uint)(expanoInfo.GetAttribute("InterfaceChecksum") ?? 0u);
            }
            set
            {
                // The getter reads from Block's core object but the setter writes to the
                // encapsulated block's core object. If no property adapter is found, the ?. makes
                // the write do nothing.
                var property = IecplBlock.CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.InterfaceChecksum");
                property?.SetValueWithoutCommand(value);
            }
        }

        public bool ProvidesSignature
        {
            get
            {
                if (!(Block is IFBlock fBlock))
                {
                    return false;
                }
                // A non-F block never provides a signature. An F-block provides one unless it is
                // instance-defined, not owned and in the coded role all at once.
                return (fBlock.BlockType != BlockClass.InstanceDefined || fBlock.FBlockExtension.Origin == BlockOrigin.Owned || fBlock.FBlockExtension.Role != BlockMainRole.Coded);
            }
        }

        public bool ResetAllValuesToDefault()
        {
            return GetMemberDataView().ResetAllValuesToDefault();
        }

        public bool TryCalculateOffsets(out MultiLanguageString errorMessage)
        {
            // Success means the collection is empty. The message is still built either way and can
            // be non-empty from member type errors alone.
            ICompileMessageCollection compileMessageCollection = GetMemberDataView().CalculateOffsets();

            errorMessage = GetGeneralCompileMessage(compileMessageCollection).Append(GetSpecificErrorMessage());

            return !compileMessageCollection.Any();
        }

        /// <summary>
        /// Sets the 'S7_HiddenAssignment' user attribute.
        /// </summary>
        public void SetHideShowParameterProperty(string variableName, string assignment)
        {
            // The variable is looked up by name through the base class, and the attribute value
            // replaces whatever assignment text was set before.
            var variable = GetVariableByNameReturnMemberType(variableName);
            variable.GetService<IUserAttributeService>().SetAttributeValue("S7_HiddenAssignment", assignment);
        }

        public IEnumerable<IFPlainBlock> GetMultiInstances()
        {
            if (HasStatics)
            {
                // The query is deferred, so the cast to IFBlock runs only during enumeration and
                // throws InvalidCastException for a multi-instance block of another type.
                return Statics.Children.Where(t => t.IsMultiInstance)
                         .Select(t => ((IFBlock)t.MultiInstanceBlock).GetFBlockExtension<IFPlainBlock>());
            }

            return Enumerable.Empty<IFPlainBlock>();
        }

        public void SetPredefineAssignmentParameterProperty(string variableName, string assignment)
        {
            var variable = GetVariableByNameReturnMemberType(variableName);
            variable.GetService<IUserAttributeService>().SetAttributeValue("S7_PredefinedAssignment", assignment);
        }

        private MultiLanguageString GetGeneralCompileMessage(ICompileMessageCollection compileMessageCollection)
        {
            // Only the first compile message is used, followed by a newline.
            var errorMessage = compileMessageCollection.FirstOrDefault();

            if (errorMessage is null)
            {
                return new MultiLanguageString(string.Empty);
            }

            return errorMessage.Description.Append("\n");
        }

        /// <summary>
        /// Gets the error Message for my multi instances
        /// </summary>
        private MultiLanguageString GetSpecificErrorMessage()
        {
            MultiLanguageString returnMessage = new MultiLanguageString(string.Empty);
            // Walks every member recursively. For each member with type errors, all descriptions
            // are appended with no separator, then a newline, the name chain and another newline.
            // Errors "A" and "B" give "AB\n<chain>\n".
            foreach (IMember memberBase in MemberUtilities.RecursiveAll<IMember>(GetMemberDataView()))
            {
                ICompileMessageCollection errorCollection = memberBase.GetErrors(MemberProperty.Type, false);
                if (errorCollection == null)
                {
                    continue;
                }
                MemberUtilities.ForEach(errorCollection, (error) =>
                {
                    returnMessage.Append(error.Description);
                });
                returnMessage.Append("\n");
                returnMessage.Append(GetMultiInstanceNameChain(memberBase));
                returnMessage.Append("\n");
            }
            return returnMessage;
        }

        /// <summary>
        /// Gets the name chain to a multiinstance as string.
        /// </summary>
        private string GetMultiInstanceNameChain(IMember member)
        {
            StringBuilder nameChain = new StringBuilder();

            // Names are joined with two spaces, leaving a trailing pair. The result is empty when
            // the member is not in a nested multi-instance.
            var memberNesting = GetMultiInstanceNesting(member);
            MemberUtilities.ForEach(memberNesting, (t) =>
                                                   {
                                                       nameChain.Append(t.Name);
                                                       nameChain.Append("  ");
                                                   });

            return nameChain.ToString();
        }

        private IEnumerable<IMemberContainer> GetMultiInstanceNesting(IMember member)
        {
            var callChain = GetCallChain(member);

            var memberNesting = Enumerable.Empty<IMemberContainer>();
            // Only chains whose first three entries, from the root, have the kinds IFUBlockRef,
            // IFUBlock and IFUBlockRef count. Every IFUBlock entry is then dropped, so the kinds
            // [IFUBlockRef, IFUBlock, IFUBlockRef, other] keep the first, third and fourth
            // entries.
            if (IsNestedMultiinstance(callChain))
            {
                // The block container is an unnamed intermediate.
                memberNesting = callChain.Where(x => x.TypeData.Kind != TypeDataKind.IFUBlock);
            }

            return memberNesting;
        }

        private static bool IsNestedMultiinstance(List<IMemberContainer> callChain)
        {
            return callChain.Count >= 3 && callChain[0].TypeData.Kind == TypeDataKind.IFUBlockRef
                                        && callChain[1].TypeData.Kind == TypeDataKind.IFUBlock
                                        && callChain[2].TypeData.Kind == TypeDataKind.IFUBlockRef;
        }

        /// <summary>
        /// Gets the call chain of the member from root to end
        /// </summary>
        private static List<IMemberContainer> GetCallChain(IMember member)
        {
            // The chain starts with the member, adds each parent up to the root and is then
            // reversed, so index 0 is the root and the last item is the member.
            List<IMemberContainer> callChain = new List<IMemberContainer>(){member};

            IMemberContainer tEachMember = member;
            while (tEachMember.Parent != null)
            {
                tEachMember = tEachMember.Parent;
                callChain.Add(tEachMember);
            }
            callChain.Reverse();
            return callChain;
        }

        /// <summary>
        /// Updates the dependencies of the block interface
        /// </summary>
        /// <returns>True if the update was successful, false if not</returns>
        public bool UpdateBlockInterface(bool validateErrors = false)
        {
            // Uses its own structural view with the default creation elements, not the factory
            // views used elsewhere.
            IMemberStructuralView rootView = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberViewUtils.CreateMemberStructuralView(IecplBlock.CoreObject, ViewElements.StructViewCreationDefaultViewElements);
            bool updateResult = rootView.UpdateDependencies();
            if (validateErrors)
            {
                // The returned errors are discarded, and validateErrors does not change the return
                // value.
                rootView.GetErrors(MemberProperty.Type, true);
            }
            return updateResult;
        }

        /// <summary>
        /// Encapsulated block
        /// </summary>
        private IBlock IecplBlock => Block.ExtractEncapsulatedBlock<IBlock>();

        public void Dispose()
        {
            // Only the first call sets the flag; later calls return here.
            if (m_Disposed)
                return; 
            m_Disposed = true;
        }
    }
}
