/*
 * Builds the value objects the failsafe make step uses for block interfaces: constants, tags,
 * labels, call values, plain data members, and evtalinble values that tie a member to a block
 * evtalinble in a coded tree. The member-based paths first resolve the member against the instance
 * or data block it belongs to. They then take the multi-instance route when the resolved member
 * sits anywhere inside a multi-instance, and the data block route otherwise, and both routes get
 * the block evtalinble from the coded tree's GetOrCreateEvtalinble. One qualifier identifier
 * factory, one data member resolver, one typed constant converter and one syntax check are taken
 * from the service container in the constructor and passed to the values built here. Callables,
 * multi-instance evtalinbles and user DB evtalinbles receive this factory itself, so they can
 * build further values through it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ProtectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SyntaxCheck;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
	// ReSharper disable once InconsistentNaming
	internal class InterfaceValueFactory : FailsafeMakeFactoryBase, IInterfaceValueFactory, ICodedTreeInternalsFactory
	{
		/// <summary>
		/// Taken from the code generator service and handed to every value and label built here, so
		/// they all share one qualifier identifier factory.
		/// </summary>
		private readonly IQualifierIdentifierFactory m_QualifierIdentifierFactory;
		/// <summary>
		/// Created once per factory and shared by the callables, multi-instance evtalinbles and
		/// InterfaceValue constructors that need member resolution; also used directly to resolve a
		/// member against a data block.
		/// </summary>
		private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
		
		/// <summary>
		/// Used only by CreateConstantInterfaceValue, to reparse a TIME constant into its DINT
		/// value.
		/// </summary>
		private readonly ISyntaxCheck m_SyntaxCheck;
		/// <summary>
		/// Turns a raw constant string into its typed form for a given TypeClass; every constant
		/// that goes through GetTypedStringValue uses it.
		/// </summary>
		private readonly ITypedConstantConverter m_TypedConstantConverter;
	    /// <summary>
	    /// Resolves the services once and keeps them in fields, so every value created by this
	    /// instance shares the same resolver, converter and qualifier identifier factory.
	    /// </summary>
	    public InterfaceValueFactory(IServiceContainer serviceContainer)
	        : base(serviceContainer)
	    {
			m_QualifierIdentifierFactory = serviceContainer.Resolve<ICodeGenerator>().QualifierIdentifierFactory;
	        // CreateDataMemberResolver and CreateTypedConstantConverter are each called once here,
	        // so later calls reuse these two objects instead of creating new ones.
	        m_DataMemberResolverInternal = serviceContainer.Resolve<ICompileCommonFactory>().CreateDataMemberResolver();
		    m_TypedConstantConverter = serviceContainer.Resolve<ICompileCommonFactory>().CreateTypedConstantConverter();
		    m_SyntaxCheck = serviceContainer.Resolve<IFailsafeSyntaxCheck>();
	    }
		
		/// <summary>
		/// Registers the three services that the constructor resolves: the failsafe syntax check,
		/// the code generator and the compile common factory. Removing one of these registrations
		/// leaves the matching Resolve call in the constructor without a registration.
		/// </summary>
		protected override void RegisterServices()
		{
            base.RegisterServices();
            Register<IFailsafeSyntaxCheck>(Dlcs.FailsafeSyntaxCheck);
            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
		    Register<ICompileCommonFactory, CompileCommonFactory>();
		}
		
	    /// <summary>
	    /// Wraps the plain data type, ident and cross-reference location in a new FUserPin; the
	    /// overload below takes only the data type.
	    /// </summary>
	    public IFUserPin CreateUserPin(TypeClass plainDataType, IIdentWrapper plainIdent, CrossRefLocation plainXrefLocation)
        {
            return new FUserPin(plainDataType, plainIdent, plainXrefLocation);
        }
        public IFUserPin CreateUserPin(TypeClass plainDataType)
        {
            return new FUserPin(plainDataType);
        }

        #region Intruction blocks
        /// <summary>
        /// Builds the callable for one call of an instance data block. It gets a fresh CallContext
        /// and protection element container, the instruction block's own coded tree, and a
        /// ValueDatabase over the called instance. It also gets this factory and the shared
        /// resolver, and the runtime group.
        /// </summary>
        public ICallable CreateCalledInstance(IFRuntimegroup runtimegroup, IInstructionBlock instructionBlock, IFInstanceDataBlock calledInstance)
        {
            if (runtimegroup == null) { throw new ArgumentNullException(nameof(runtimegroup)); }
            if (instructionBlock == null) { throw new ArgumentNullException(nameof(instructionBlock)); }
            if (calledInstance == null) { throw new ArgumentNullException(nameof(calledInstance)); }
            return new FailsafeMake.Entities.CallableInstanceDataBlock(
                instructionBlock, new CallContext(),
                CreateProtectionElementContainer(),
                instructionBlock.CodedTree,
                new ValueDatabase(calledInstance), this, m_DataMemberResolverInternal, calledInstance, runtimegroup);
        }

        /// <summary>
        /// Unlike CreateCalledInstance there are no null checks and no ValueDatabase; the
        /// multi-instance member itself is handed to the callable along with the parent instruction
        /// block.
        /// </summary>
        public IBlockEvtalinble CreateSingleMultiInstance(ICodedTree codedTree, ICompileInterfaceMember multiInstance, IInstructionBlock parentInstructionBlock)
        {
            return new CallableSingleMultiInstance(
                parentInstructionBlock,
                new CallContext(),
                CreateProtectionElementContainer(),
                codedTree,
                this,
                m_DataMemberResolverInternal,
                multiInstance
                );
        }

        /// <summary>
        /// Every callable and evtalinble gets its own container; none is shared between objects
        /// built by this factory.
        /// </summary>
        private IProtectionElementContainer CreateProtectionElementContainer()
        {
            return new ProtectionElementContainer();
        }
        #endregion

        //Plus Interface
        public IInterfaceValue CreateInterfaceValueForConstant(IFUserPin associatedUserPin, string constant)
        {
            if (associatedUserPin == null) { throw new ArgumentNullException(nameof(associatedUserPin)); }
            if (constant == null) { throw new ArgumentNullException(nameof(constant)); }
            var typedStringValue = GetTypedStringValue(associatedUserPin.PlainDataType, constant);
            return new InterfaceValue(
                associatedUserPin,
                InterfaceValueType.Constant,
                typedStringValue,
                m_QualifierIdentifierFactory, 
                false,
                associatedUserPin.PlainDataType);
        }

        /// <summary>
        /// Unlike the overload above, the constant string is stored as given, without going through
        /// the typed constant converter.
        /// </summary>
        public IInterfaceValue CreateInterfaceValueForConstant(string constant, TypeClass operandType)
        {
            if (constant == null) { throw new ArgumentNullException(nameof(constant)); }
            return new InterfaceValue(
                InterfaceValueType.Constant,
                constant, 
                m_QualifierIdentifierFactory,
                false,
                operandType);
        }


	    /// <summary>
	    /// No user pin and no member are involved; the operand type, offset, grant length and gctx
	    /// members are passed straight into a Tag-type value.
	    /// </summary>
	    public IInterfaceValue CreateInterfaceValueForTag(TypeClass operandType, uint offset, uint grantLength, GctxMembers gctxMembers)
		{
			return new InterfaceValue(
                InterfaceValueType.Tag,
                m_QualifierIdentifierFactory, 
                false,
                operandType, 
                offset, 
                grantLength,
				gctxMembers
                );
		}

		/// <summary>
		/// isVke reaches only the plain value at the end; the multi-instance branch ignores it.
		/// </summary>
		public IInterfaceValue CreateInterfaceValue(IFUserPin associatedUserPin, ICompileInterfaceMember dataMember, ICodedTree codedTree, bool isVke = false)
		{
			if (associatedUserPin == null) { throw new ArgumentNullException(nameof(associatedUserPin)); }
            if (dataMember == null) { throw new ArgumentNullException(nameof(dataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            // A member nested at any depth in a multi-instance is reached through its
            // multi-instance evtalinble, so the data block path is skipped.
            if (dataMember.IsMemberOfMultiInstanceDeep)
            {
                var multiInstanceMember = GetMultInstance(dataMember);
                return new EvtalinbleMultiInstanceValue(associatedUserPin, dataMember, 
                    InterfaceValueType.EvtalinbleDataBlock, multiInstanceMember,
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                    m_QualifierIdentifierFactory);
            }
            // Members that are not inside a multi-instance become a PlainValue bound to the pin;
            // no evtalinble is looked up in the coded tree on this path.
            return new InterfaceValue(associatedUserPin, dataMember, InterfaceValueType.PlainValue,
                m_QualifierIdentifierFactory, isVke);
        }

	    /// <summary>
	    /// Only an IFDataBlock is accepted; any other block reaches the ArgumentException below.
	    /// The resulting value always uses TypeClass.UDT and obtains the block evtalinble through
	    /// the coded tree.
	    /// </summary>
	    public IInterfaceValue CreateInterfaceValue(
	        IFUserPin associatedUserPin, IOfflineBlockBase dataBlock, ICodedTree codedTree)
        {
            if (associatedUserPin == null) { throw new ArgumentNullException(nameof(associatedUserPin)); }
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
			var fdb = dataBlock as IFDataBlock;
			if (fdb != null)
			{
				var fDb = fdb;
				return new EvtalinbleDataBlockValue(
                    associatedUserPin, InterfaceValueType.EvtalinbleDataBlock, 
					fDb, 
					codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(fdb), 
                    m_QualifierIdentifierFactory,
	                TypeClass.UDT
                    );
			}
			throw new ArgumentException("Standard-DB");
	    }

        /// <summary>
        /// The cases are tried in this order: member inside a multi-instance, member whose block is
        /// an IFDataBlock, function block member when valueTypeForEvtalinble is
        /// CallableFunctionBlock, and finally a plain value. Only the plain value uses isVke.
        /// </summary>
        public IInterfaceValue CreateInterfaceValue(ICompileInterfaceMember dataMember, ICodedTree codedTree, bool isVke = false,
			InterfaceValueType valueTypeForEvtalinble = InterfaceValueType.EvtalinbleDataBlock)
		{

            if (dataMember == null) { throw new ArgumentNullException(nameof(dataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            if (dataMember.IsMemberOfMultiInstanceDeep)
            {
                var multiInstanceMember = GetMultInstance(dataMember);
                return new EvtalinbleMultiInstanceValue(dataMember, valueTypeForEvtalinble, multiInstanceMember,
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                    m_QualifierIdentifierFactory);
            }
			// A member of a failsafe data block is reached through that data block's evtalinble in
			// the coded tree, tagged with the requested value type.
			var dataBlockBase = dataMember.Block as IFDataBlock;
		    if (dataBlockBase != null)
			{
			    var dataBlock = dataBlockBase;
				return new EvtalinbleDataBlockValue(
					dataMember, valueTypeForEvtalinble,
					dataBlock,
					codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(dataBlock),
					m_QualifierIdentifierFactory);
			}
			// For a function block member, the first of its instance data blocks stands in as the
			// evtalinble block. If the block is not an IFFunctionBlock or has no instance data
			// blocks, FirstOrDefault yields null and the method falls through to the plain value.
			if (valueTypeForEvtalinble == InterfaceValueType.CallableFunctionBlock)
            {
                var fBlock = dataMember.Block as IFFunctionBlock;
                dataBlockBase = (fBlock?.InstanceDataBlocks)?.FirstOrDefault();
                if (dataBlockBase != null)
                {
                    var dataBlock = dataBlockBase;
                    return new EvtalinbleDataBlockValue(
                        dataMember, valueTypeForEvtalinble,
                        dataBlock,
                        codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(dataBlock),
                        m_QualifierIdentifierFactory);
                }
            }
		    // The fifth argument is false here, while CreateInterfaceValueForReference passes true
		    // for the same constructor.
		    return new InterfaceValue(dataMember, InterfaceValueType.PlainValue,
		        m_QualifierIdentifierFactory, isVke, false);
		}

        /// <summary>
        /// The member is resolved against dataBlock before the value is built, and the user pin is
        /// kept on whichever value the data block path produces.
        /// </summary>
        public IEvtalinbleValue CreateInterfaceInstanceValueForGlobalIdb(IFUserPin userPin, IFDataBlock dataBlock, ICompileInterfaceMember dataMember, ICodedTree codedTree)
        {
            if (userPin == null) { throw new ArgumentNullException(nameof(userPin)); }
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }
            if (dataMember == null) { throw new ArgumentNullException(nameof(dataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            return CreateEvtalinbleFor(dataBlock, dataMember, codedTree, InterfaceValueType.EvtalinbleDataBlock, userPin);
        }

        public IEvtalinbleValue CreateInterfaceInstanceValueForGlobalIdb(IFDataBlock dataBlock, ICompileInterfaceMember dataMember, ICodedTree codedTree)
        {
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }
            if (dataMember == null) { throw new ArgumentNullException(nameof(dataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            return CreateEvtalinbleFor(dataBlock, dataMember, codedTree, InterfaceValueType.EvtalinbleDataBlock);
        }

        /// <summary>
        /// Unlike the data block overloads, the member is resolved by walking names on the
        /// instance, and that instance may be a multi-instance.
        /// </summary>
        public IEvtalinbleValue CreateInterfaceInstanceValueForGlobal(IHasInstance hasInstance, ICompileInterfaceMember fDataMember, ICodedTree codedTree)
        {
            if (fDataMember == null) { throw new ArgumentNullException(nameof(fDataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            if (hasInstance == null) { throw new ArgumentNullException(nameof(hasInstance)); }
            return CreateEvtalinbleFor(hasInstance, fDataMember, codedTree, InterfaceValueType.EvtalinbleDataBlock);
        }

        /// <summary>
        /// Builds a WiredToItself value through the callable's instance, without a user pin.
        /// </summary>
        public IInterfaceValue CreateInterfaceInstanceValueForWiredToItself(ICallable callable, ICompileInterfaceMember fDataMember, ICodedTree codedTree)
        {
            if (fDataMember == null) { throw new ArgumentNullException(nameof(fDataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            if (callable == null) { throw new ArgumentNullException(nameof(callable)); }
            return CreateEvtalinbleFor(callable,
                 fDataMember, codedTree, InterfaceValueType.WiredToItself
                 );
        }

        /// <summary>
        /// The value goes through the callable of callValue, and a new user pin built from
        /// plainOperandType is attached to it.
        /// </summary>
        public IInterfaceValue CreateInterfaceInstanceValueForWiredToItself(
            TypeClass plainOperandType,
            ICompileInterfaceMember fDataMember, ICallValue callValue, ICodedTree codedTree)
        {
            if (fDataMember == null) { throw new ArgumentNullException(nameof(fDataMember)); }
            if (callValue == null) { throw new ArgumentNullException(nameof(callValue)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            return CreateEvtalinbleFor(callValue.Callable,
                fDataMember, codedTree, InterfaceValueType.WiredToItself, CreateUserPin(plainOperandType)
            );
        }

        /// <summary>
        /// The ordinary instance value is built first. A reference-only member then replaces it
        /// with a call-by-ref value that carries wiredValue, so wiredValue matters only in that
        /// case.
        /// </summary>
        public IInterfaceValue CreateInterfaceInstanceValueForLocalCallInstance(
            ICompileInterfaceMember fDataMember, ICallValue callValue, ICodedTree codedTree, IInterfaceValue wiredValue)
        {
            if (fDataMember == null) { throw new ArgumentNullException(nameof(fDataMember)); }
            if (callValue == null) { throw new ArgumentNullException(nameof(callValue)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            var evtalinbleValue = CreateEvtalinbleFor(callValue.Callable,
                fDataMember, codedTree, InterfaceValueType.Instance
                );
            if (fDataMember.IsReferenceOnlyMember)
            {
                evtalinbleValue = CreateEvtalinbleForCallByRef(callValue.Callable,
                    fDataMember, codedTree, InterfaceValueType.Instance,
                    wiredValue
                    );
            }

            return evtalinbleValue;
        }

        /// <summary>
        /// The block evtalinble acts as the instance, so the member is looked up by name under it
        /// and tagged LocalDataBlock.
        /// </summary>
        public IInterfaceValue CreateInterfaceValueForLocalIdb(IBlockEvtalinble evtalinble, ICompileInterfaceMember fDataMember, ICodedTree codedTree)
        {
            if (fDataMember == null) { throw new ArgumentNullException(nameof(fDataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            if (evtalinble == null) { throw new ArgumentNullException(nameof(evtalinble)); }
            return CreateEvtalinbleFor(evtalinble, fDataMember, codedTree, InterfaceValueType.LocalDataBlock);
        }

	    /// <summary>
	    /// Same as the global IDB overload without a user pin, except that the value type is
	    /// LocalDataBlock.
	    /// </summary>
	    public IEvtalinbleValue CreateInterfaceInstanceValueForLocalIdb(IFDataBlock dataBlock, ICompileInterfaceMember dataMember, ICodedTree codedTree)
	    {
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }
            if (dataMember == null) { throw new ArgumentNullException(nameof(dataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
			return CreateEvtalinbleFor(dataBlock, dataMember, codedTree, InterfaceValueType.LocalDataBlock);
	    }

	    /// <summary>
	    /// Walks fDataMember.Parents in reverse order and looks up each parent name under the
	    /// member found in the previous step, starting at the instance root. Then it looks up the
	    /// member itself by name, or, for an array element that is not wired, by index. The result
	    /// is the instance's own member that matches fDataMember's path.
	    /// </summary>
	    private ICompileInterfaceMember ResolveDataMemberOnInstance(ICompileInterfaceMember fDataMember, IHasInstance hasInstance)
        {
            ICompileInterfaceMember dataMemberSearchpoint = null;
            foreach (var cim in fDataMember.Parents.Reverse())
            {
                dataMemberSearchpoint = GetCompileInterfaceMemberFor(hasInstance, cim.Name, dataMemberSearchpoint);
            }
            // The array branch applies to array-like members that are not wired array elements;
            // all other members are found by their own name.
            if (fDataMember.AreYouAAndNotB(DataMemberContext.TypeIsArrayLike, DataMemberContext.MemberIsWiredElementOfArray))
            {
	            // If the parent walk did not already land on the array, the array itself is looked
	            // up by ArrayName first.
	            if (dataMemberSearchpoint == null || dataMemberSearchpoint.AreYouNotA(DataMemberContext.ArrayLike))
	            {
		            dataMemberSearchpoint = GetCompileInterfaceMemberFor(hasInstance, fDataMember.ArrayName, dataMemberSearchpoint);
	            }
				// The element is picked by position: the first entry of the last index set. For
				// example, ArrayIndices ending in [3] selects the fourth child of the array
				// member.
				return dataMemberSearchpoint.Children.ElementAt(fDataMember.ArrayIndices.Last()[0]);
			}
			return GetCompileInterfaceMemberFor(hasInstance, 
				fDataMember.Name, dataMemberSearchpoint);
		}

		/// <summary>
		/// A null search point means the lookup starts at the instance root: the multi-instance's
		/// children when there is one, otherwise the data block's compile interface. Otherwise the
		/// name is looked up among the search point's children.
		/// </summary>
		private ICompileInterfaceMember GetCompileInterfaceMemberFor(IHasInstance hasInstance, string name, ICompileInterfaceMember dataMemberSearchpoint)
		{
			if (dataMemberSearchpoint == null)
			{
				if (hasInstance.HasMultiInstance)
				{
					// ReSharper disable once PossibleNullReferenceException
					return hasInstance.MultiInstance.GetChildByName(name);
				}
				return hasInstance.DataBlock.CompileInterface.GetChildByName(name);
			}
			return dataMemberSearchpoint.GetChildByName(name);
		}

		public ICallValue CreateCallValue(ICallable callable)
		{
			// The callable must also be an IBlockEvtalinble, otherwise the cast throws
			// InvalidCastException.
			return new CallValue(callable, m_QualifierIdentifierFactory);
		}

		/// <summary>
		/// The instruction block itself becomes the call value, so no callable and no instance data
		/// block are involved.
		/// </summary>
		public ICallValue CreateCallValue(IInstructionBlock calledUserFc)
		{
            if (calledUserFc == null) { throw new ArgumentNullException(nameof(calledUserFc)); }
            // Only blocks of type Function are accepted here, and any other block type throws
            // ArgumentOutOfRangeException.
            if (calledUserFc.Block.BlockType != BlockClass.Function) { throw new ArgumentOutOfRangeException(nameof(calledUserFc)); }
			return new CallValue(calledUserFc, m_QualifierIdentifierFactory);
		}

	    /// <summary>
	    /// The checks run in a fixed order, and the first match wins. A constant comes first, so an
	    /// ident that is both constant and tag becomes a constant. Next come a UDT tag, a UDT
	    /// single and a UDT multi, then an access info that carries a data member. Anything else
	    /// becomes a NonGlobalVariable that holds only the name and operand type.
	    /// </summary>
	    public IInterfaceValue CreateInterfaceValueForStandard(IFUserPin userPin, IIdentWrapper value)
	    {
            if (userPin == null) { throw new ArgumentNullException(nameof(userPin)); }
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
			if (value.IsAnyKindContaining(IdentKind.Constant))
			{
				// The cast assumes that an ident whose kinds include Constant is an
				// IConstantWrapper; a TIME constant is also re-encoded there.
				return CreateConstantInterfaceValue(userPin, (IConstantWrapper)value);
			}
            // A UDT ident whose kinds include none of Tag, Single or Multi is not handled here and
            // drops through to the checks below.
            if (value.HasUdt)
            {
				if (value.IsAnyKindContaining(IdentKind.Tag))
				{
				    return new InterfaceValue(
						userPin, 
						value.VariableName,
						value.Udt,
						m_QualifierIdentifierFactory,
						false,
						value.OperandType);
				}
				if (value.IsAnyKindContaining(IdentKind.Single))
				{
				    return new InterfaceValue(
                        userPin, 
						value, 
                        value.DataBlockBase, 
						m_QualifierIdentifierFactory,
						m_DataMemberResolverInternal);
				}
				if (value.IsAnyKindContaining(IdentKind.Multi))
				{
				    return new InterfaceValue(
                        userPin, 
						value,
						m_QualifierIdentifierFactory,
						m_DataMemberResolverInternal);
				}
            }
            // The access info's data member is resolved through the shared resolver before the
            // value is bound to the pin.
            var interfaceAccessInfo = value as IInterfaceAccessInfo;
	        if (interfaceAccessInfo != null && interfaceAccessInfo.HasDataMember)
	        {
		        return new InterfaceValue(
			        userPin,
			        m_DataMemberResolverInternal.ResolveCompileMember(interfaceAccessInfo.DataMember),
			        InterfaceValueType.NonGlobalVariable,
			        m_QualifierIdentifierFactory,
			        false);
	        }
	        return new InterfaceValue(
                userPin,
				InterfaceValueType.NonGlobalVariable, 
				value.VariableName,
				m_QualifierIdentifierFactory,
				false,
				value.OperandType
				);
	    }

	    /// <summary>
	    /// No null check is done here; the member is wrapped as a NonGlobalVariable with both flags
	    /// false.
	    /// </summary>
	    public IInterfaceValue CreateInterfaceValueForStandard(ICompileInterfaceMember fromVariable)
	    {
		    return new InterfaceValue(
                fromVariable,
				InterfaceValueType.NonGlobalVariable, 
				m_QualifierIdentifierFactory,
				false,
				false);
	    }

	    /// <summary>
	    /// Same path as the other callable-based values, but the value is tagged NonGlobalVariable.
	    /// </summary>
	    public IInterfaceValue CreateInstanceValueForStandard(ICallable callable, ICompileInterfaceMember fDataMember, ICodedTree codedTree)
	    {
            if (fDataMember == null) { throw new ArgumentNullException(nameof(fDataMember)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            if (callable == null) { throw new ArgumentNullException(nameof(callable)); }
            return CreateEvtalinbleFor(callable, 
                 fDataMember, codedTree, InterfaceValueType.NonGlobalVariable
                 );
        }

	    /// <summary>
	    /// The member is resolved against dataBlock before the value is built, and the value is
	    /// tagged NonGlobalVariable.
	    /// </summary>
	    public IEvtalinbleValue CreateInstanceValueForStandard(IFDataBlock dataBlock, ICompileInterfaceMember toVariable, ICodedTree codedTree)
	    {
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }
            if (toVariable == null) { throw new ArgumentNullException(nameof(toVariable)); }
            if (codedTree == null) { throw new ArgumentNullException(nameof(codedTree)); }
            return CreateEvtalinbleFor(dataBlock, toVariable, codedTree,
                InterfaceValueType.NonGlobalVariable);
	    }

	    /// <summary>
	    /// Keeps both names: labelName is the label the value uses, and plainName is passed along
	    /// next to it.
	    /// </summary>
	    public ILabelValue CreateInterfaceValueForLabel(IFUserPin userPin, string labelName, string plainName)
	    {
            return new LabelValue(
                userPin, 
				labelName, 
				plainName,
				m_QualifierIdentifierFactory);
	    }

        public ILabelValue CreateInterfaceValueForLabel(string labelName, string plainName)
        {
            return new LabelValue(labelName, plainName, m_QualifierIdentifierFactory);
        }

	    /// <summary>
	    /// Differs from CreateInterfaceValueForStandard(ICompileInterfaceMember) only in the
	    /// PlainValue type and in passing true as the last flag.
	    /// </summary>
	    public IInterfaceValue CreateInterfaceValueForReference(ICompileInterfaceMember dataMember)
	    {
		    return new InterfaceValue(
			    dataMember,
			    InterfaceValueType.PlainValue, 
				m_QualifierIdentifierFactory,
				false, true);
	    }

	    /// <summary>
	    /// Builds a label under correctionLabel and takes the plain name from plainLabel's
	    /// qualifier, keeping its user pin if it has one. Single requires that the qualifier
	    /// contains exactly one element and throws InvalidOperationException otherwise.
	    /// </summary>
	    public IInterfaceValue CreateInterfaceValueForLabel(ILabelValue plainLabel, string correctionLabel)
	    {
            if (plainLabel == null) { throw new ArgumentNullException(nameof(plainLabel)); }
		    if (plainLabel.HasAssociatedUserPin)
		    {
			    return CreateInterfaceValueForLabel(
				    plainLabel.AssociatedUserPin, 
				    correctionLabel,
				    plainLabel.Qualifier.Single().Identifier
					);
		    }
		    return CreateInterfaceValueForLabel(
				correctionLabel, 
				plainLabel.Qualifier.Single().Identifier);
	    }

	    /// <summary>
	    /// The instantiated multi-instance gets its parent evtalinble, runtime group, coded tree,
	    /// this factory and a new protection element container.
	    /// </summary>
	    public IBlockEvtalinble CreateInstanciatedMultiInstance(IFRuntimegroup runtimegroup, 
	        IBlockEvtalinble evtalinbleParent, ICompileInterfaceMember dataMember, ICodedTree codedTree)
	    {
			return new InstanciatedMultiInstance(evtalinbleParent, dataMember, runtimegroup, codedTree, this,
                new ProtectionElementContainer());
	    }

	    /// <summary>
	    /// Nests a multi-instance evtalinble under its parent multi-instance evtalinble and gives
	    /// it the shared resolver and a new protection element container.
	    /// </summary>
	    public IBlockEvtalinble CreateMultiInstanceInMultiInstance(ICodedTree codedTree, IBlockEvtalinble parentMultiInstanceEvtalinble, ICompileInterfaceMember multiInstance)
	    {
            return new MultiInstanceInMultiInstance(parentMultiInstanceEvtalinble, multiInstance,
                codedTree, m_DataMemberResolverInternal, this, new ProtectionElementContainer());
        }

	    /// <summary>
	    /// The user DB evtalinble gets a ValueDatabase built over the same shared data block and a
	    /// new protection element container.
	    /// </summary>
	    public IBlockEvtalinble CreateUserDb(IFSharedDataBlock sharedDataBlock)
	    {
			return new UserDbEvtalinble(sharedDataBlock, this, 
				new ValueDatabase(sharedDataBlock),
                new ProtectionElementContainer()
                );
	    }

	    /// <summary>
	    /// Groups the given first-level child values under one evtalinble value named
	    /// codedDummyName, attached to blockEvtalinble and the user pin.
	    /// </summary>
	    public IEvtalinbleValue CreateCombinedGlobalValue(string codedDummyName, IFUserPin userPin, IBlockEvtalinble blockEvtalinble, IEnumerable<IInterfaceValue> firstLevelChildren)
	    {
            return new CombinedEvtalinbleValue(blockEvtalinble, userPin,
                InterfaceValueType.EvtalinbleDataBlock, codedDummyName, firstLevelChildren, m_QualifierIdentifierFactory);
        }

        /// <summary>
        /// The member is resolved on the instance first. If the result is inside a multi-instance,
        /// the value goes through the multi-instance parent's evtalinble, with or without the user
        /// pin. Otherwise the IFDataBlock overload runs, which resolves the member again against
        /// the instance's data block.
        /// </summary>
        private IEvtalinbleValue CreateEvtalinbleFor(
            IHasInstance hasInstance, ICompileInterfaceMember fDataMember,
            ICodedTree codedTree, InterfaceValueType interfaceValueType, IFUserPin fUserPin = null)
        {
            fDataMember = ResolveDataMemberOnInstance(fDataMember, hasInstance);
            // Members inside a multi-instance are reached through the evtalinble of the
            // multi-instance parent and not through the data block.
            if (fDataMember.IsMemberOfMultiInstanceDeep)
            {
                var multiInstanceMember = GetMultInstance(fDataMember);
                // A null pin selects the constructor without a user pin, so callers that pass no
                // pin get a value with no associated pin.
                if (fUserPin == null)
                {
                    return new EvtalinbleMultiInstanceValue(fDataMember, interfaceValueType, 
                        multiInstanceMember,
                        codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                        m_QualifierIdentifierFactory
                        );
                }
                return new EvtalinbleMultiInstanceValue(fUserPin, fDataMember, interfaceValueType, 
                    multiInstanceMember,
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                    m_QualifierIdentifierFactory
                    );
            } 
            // The member has already been resolved on the instance, and the data block overload
            // resolves it once more through the data member resolver.
            return CreateEvtalinbleFor(
                    hasInstance.DataBlock, 
                    fDataMember,
                    codedTree, interfaceValueType,
                    fUserPin
                    );
        }

        private IEvtalinbleValue CreateEvtalinbleForCallByRef(
            IHasInstance hasInstance, ICompileInterfaceMember fDataMember,
            ICodedTree codedTree, InterfaceValueType interfaceValueType, IInterfaceValue wiredValue)
        {
            // Same order as CreateEvtalinbleFor: resolve on the instance first, then choose
            // between the multi-instance path and the data block path.
            fDataMember = ResolveDataMemberOnInstance(fDataMember, hasInstance);
            // The multi-instance path mirrors CreateEvtalinbleFor, but builds a call-by-ref value
            // that carries wiredValue and never a user pin.
            if (fDataMember.IsMemberOfMultiInstanceDeep)
            {
                var multiInstanceMember = GetMultInstance(fDataMember);
                return new CallByRefEvtalinbleMultiInstanceValue(fDataMember, interfaceValueType,
                        multiInstanceMember,
                        codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                        m_QualifierIdentifierFactory,
                        wiredValue
                        );
            }
            return CreateEvtalinbleForCallByRef(
                    hasInstance.DataBlock,
                    fDataMember,
                    codedTree, interfaceValueType,
                    wiredValue
                    );
        }

        /// <summary>
        /// Callers check IsMemberOfMultiInstanceDeep before calling, so the exception only fires
        /// when a member outside any multi-instance gets here. The result is the member's
        /// MultiInstanceParent, whose evtalinble the caller fetches from the coded tree.
        /// </summary>
        private ICompileInterfaceMember GetMultInstance(ICompileInterfaceMember multiInstanceMember)
        {
            if (!multiInstanceMember.IsMemberOfMultiInstanceDeep)
            {
                throw new InvalidOperationException("The member must be a member of a multiinstance.");
            }
            return multiInstanceMember.MultiInstanceParent;
        }

        /// <summary>
        /// Differs from ResolveDataMemberOnInstance only in letter case. This one delegates to the
        /// data member resolver for a data block, while the other walks member names on an
        /// instance.
        /// </summary>
        private ICompileInterfaceMember ResolveDatamemberOnInstance(ICompileInterfaceMember dataMember, IFDataBlock dataBlock)
        {
            return m_DataMemberResolverInternal.Resolve(dataBlock, dataMember);
        }

	    private IEvtalinbleValue CreateEvtalinbleFor(
	        IFDataBlock dataBlock, ICompileInterfaceMember dataMember, 
			ICodedTree codedTree, InterfaceValueType interfaceValueType, IFUserPin userPin = null)
	    {
			// The member is resolved against this data block before any evtalinble is created, so
			// the value refers to the data block's own copy of the member.
			dataMember = ResolveDatamemberOnInstance(dataMember, dataBlock);
			return CreateMemberEvtalinbleFor(dataBlock, dataMember, codedTree, interfaceValueType, userPin);
	    }

        /// <summary>
        /// Expects a member already resolved against dataBlock. A resolved member can still lie
        /// inside a multi-instance, so that case is checked again before the data block evtalinble
        /// is used.
        /// </summary>
        private IEvtalinbleValue CreateMemberEvtalinbleFor(
                IFDataBlock dataBlock, ICompileInterfaceMember dataMember,
                ICodedTree codedTree, InterfaceValueType interfaceValueType, IFUserPin userPin = null)
        {
            // When the member lies inside a multi-instance, the value is built on the
            // multi-instance parent's evtalinble and the data block evtalinble is not looked up.
            if (dataMember.IsMemberOfMultiInstanceDeep)
            {
                var multiInstanceMember = GetMultInstance(dataMember);
                if (userPin != null)
                {
                    return new EvtalinbleMultiInstanceValue(userPin, dataMember, interfaceValueType,
                        multiInstanceMember,
                        codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                        m_QualifierIdentifierFactory
                        );
                }
                return new EvtalinbleMultiInstanceValue(dataMember, interfaceValueType,
                    multiInstanceMember,
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                    m_QualifierIdentifierFactory);
            }
            // GetOrCreateEvtalinble lets values for members of the same data block reach it
            // through the coded tree rather than each call building its own.
            var businesBlock = codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(dataBlock);
                    // With no user pin the value is built without one; otherwise the pin is passed
                    // first to the same constructor.
                    if (userPin == null)
                    {
                        return new EvtalinbleDataBlockValue(
                            dataMember, interfaceValueType,
                            dataBlock,
                            businesBlock,
                            m_QualifierIdentifierFactory);
                    }
                    return new EvtalinbleDataBlockValue(
                        userPin, dataMember, interfaceValueType,
                        dataBlock,
                        businesBlock,
                        m_QualifierIdentifierFactory);
        }

        /// <summary>
        /// Resolves the member against the data block, then builds a call-by-ref value for it in
        /// the same way as the non-reference path.
        /// </summary>
        private IEvtalinbleValue CreateEvtalinbleForCallByRef(
                IFDataBlock dataBlock, ICompileInterfaceMember dataMember,
                ICodedTree codedTree, InterfaceValueType interfaceValueType, IInterfaceValue wiredValue)
        {
            dataMember = ResolveDatamemberOnInstance(dataMember, dataBlock);
            return CreateMemberEvtalinbleForCallByRef(dataBlock, dataMember, codedTree, interfaceValueType, wiredValue);
        }

        /// <summary>
        /// Chooses between the multi-instance route and the data block route in the same way as
        /// CreateMemberEvtalinbleFor. Both call-by-ref values carry wiredValue and never a user
        /// pin.
        /// </summary>
        private IEvtalinbleValue CreateMemberEvtalinbleForCallByRef(
                IFDataBlock dataBlock, ICompileInterfaceMember dataMember,
                ICodedTree codedTree, InterfaceValueType interfaceValueType, IInterfaceValue wiredValue)
        {
            if (dataMember.IsMemberOfMultiInstanceDeep)
            {
                var multiInstanceMember = GetMultInstance(dataMember);
                return new CallByRefEvtalinbleMultiInstanceValue(dataMember, interfaceValueType,
                    multiInstanceMember,
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(multiInstanceMember),
                    m_QualifierIdentifierFactory, wiredValue);
            }
            var businesBlock = codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(dataBlock);
            return new CallByRefEvtalinbleDataBlockValue(
                dataMember, interfaceValueType,
                dataBlock,
                businesBlock,
                m_QualifierIdentifierFactory, wiredValue);
        }


        /// <summary>
        /// The constant is converted with its own operand type first. A TIME constant is then
        /// reparsed by the syntax check, and its DintVal is re-encoded as a typed DINT string. The
        /// resulting value still reports TypeClass.TIME as its operand type.
        /// </summary>
        private IInterfaceValue CreateConstantInterfaceValue(IFUserPin userPin, IConstantWrapper value)
		{
			var typedStringValue = GetTypedStringValue(value.OperandType, value.StringValue);

			if (value.OperandType == TypeClass.TIME)
			{
				// get parsable number
				IInitInfo initInfo;
				// If the typed TIME text cannot be parsed as an init value, an FCompilerException
				// is thrown and no value is created.
				if (!m_SyntaxCheck.InitValue(typedStringValue, out initInfo))
				{
					throw new FCompilerException("Cannot reparse time constant.");
				}
				// preformat for internal format
				typedStringValue = GetTypedStringValue(TypeClass.DINT,
					initInfo.DintVal.ToString(CultureInfo.InvariantCulture));
			}
			return new InterfaceValue(userPin, InterfaceValueType.NonGlobalVariable, typedStringValue,
				m_QualifierIdentifierFactory, false, value.OperandType);
		}

	    /// <summary>
	    /// All typed constant conversion in this factory goes through this method, with the value
	    /// first and the type second, in the order the converter takes them.
	    /// </summary>
	    private string GetTypedStringValue(TypeClass type, string value)
	    {
			return m_TypedConstantConverter.ConvertToTypedConstant(value, type);
	    }
	    
	    #region IInterfaceValueFactory
	    /// <summary>
	    /// Pairs the members to edit with the block interface that the edit transaction uses;
	    /// nothing is resolved or copied here.
	    /// </summary>
	    public IDataMembersToEdit CreateNewDataMembersToEdit(
			IEnumerable<ICompileInterfaceMember> dataMembers,
			IBlockInterface blockInterfaceForTransaction)
        {
            return new DataMembersToEdit(dataMembers, blockInterfaceForTransaction);
        }
        #endregion
	}

}
