/*
 * Sets up the initial values of a data block's members under coded protection. The constructor
 * folds every initializer's selector expression into one compiled delegate. For each block that
 * needs protection, OnProtect sums the instance B-signatures of its last call chain, opens the
 * members' edit scope and walks the compile interface recursively. Request_T members start a
 * nested walk over their own evtalinble with the multi-instance B added to the sum. Struct_T
 * members walk their children. Every other member goes to the first initializer whose selector
 * returns non-null. Protection-element associations are collected per level, and nested levels
 * inherit them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class DataBlockCodedMemberInitializeProtector : DataBlockInitProtectorBase<IBlockEvtalinble>
	{
		/// <summary>
		/// Rewrites parameter references in an expression tree through a registered map, so that
		/// bodies taken from different lambdas can share one parameter list.
		/// </summary>
		private class ExpressionParameterMapper : ExpressionVisitor
		{
			private readonly Dictionary<ParameterExpression, ParameterExpression> m_ParameterMap = new Dictionary<ParameterExpression, ParameterExpression>();

			public void RegisterMapping(ParameterExpression original, ParameterExpression replacement)
			{
				// Registering the same original again replaces the earlier replacement.
				m_ParameterMap[original] = replacement;
			}

			public Expression RemapParameters(Expression exp)
			{
				return Visit(exp);
			}

			protected override Expression VisitParameter(ParameterExpression p)
			{
				if (m_ParameterMap.TryGetValue(p, out var value))
				{
					p = value;
				}
				// Parameters with no mapping are visited unchanged.
				return base.VisitParameter(p);
			}
		}

		private readonly ICallChains m_CallChains;

		private readonly Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer> m_InitializerSelector;

		public DataBlockCodedMemberInitializeProtector(ICallChains callChains, IEnumerable<ICodedMemberInitializer> codedMemberInitializers)
		{
			m_CallChains = callChains;
			m_InitializerSelector = BuildInitializerSelector(codedMemberInitializers);
		}

		/// <summary>
		/// With initializers [A, B, C], the reversed list is [C, B, A]. The fold starts from C's
		/// body and builds Coalesce(B, C), then Coalesce(A, Coalesce(B, C)). At run time A's
		/// selector is tried first and the first non-null result wins, so the input order is the
		/// priority order. An empty sequence makes First throw InvalidOperationException.
		/// </summary>
		private Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer> BuildInitializerSelector(IEnumerable<ICodedMemberInitializer> codedMemberInitializers)
		{
			// The reversal is needed because each fold step puts the newer selector on the left,
			// which is evaluated first.
			List<ICodedMemberInitializer> list = codedMemberInitializers.Reverse().ToList();
			Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> expression = list.First().InitializerSelector;
			ExpressionParameterMapper expressionParameterMapper = new ExpressionParameterMapper();
			foreach (ICodedMemberInitializer codedMemberInitializer in list.Skip(1))
			{
				Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> expression2 = codedMemberInitializer.InitializerSelector;
				for (int i = 0; i < expression.Parameters.Count; i++)
				{
					// Each body is rebound to the first lambda's parameters; otherwise the
					// combined lambda would refer to parameters it does not declare.
					expressionParameterMapper.RegisterMapping(expression2.Parameters[i], expression.Parameters[i]);
				}
				Expression left = expressionParameterMapper.RemapParameters(expression2.Body);
				expression = Expression.Lambda<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>>(Expression.Coalesce(left, expression.Body), expression.Parameters);
			}
			// Compiled once here, so each member dispatch is a single delegate call.
			return expression.Compile();
		}

		protected override void OnProtect(IBlockEvtalinble dataBlockEvtalinble, ICodedTree codedTree)
		{
			ProtectEvtalinble(dataBlockEvtalinble, codedTree);
		}

		protected override bool NeedsProtection(IBlockEvtalinble dataBlockEvtalinble)
		{
			// Uncoded or multi-instance callables are protected only when their code block uses
			// block group communication; every other evtalinble is always protected.
			if (dataBlockEvtalinble is ICallable callable && (!callable.IsCoded || callable.HasMultiInstance))
			{
				return callable.CodeBlock.IsBlockGroupCommunication;
			}
			return true;
		}

		private void ProtectEvtalinble(IBlockEvtalinble evtalinble, ICodedTree codedTree)
		{
			// Enumerable.Sum over ints is checked and throws OverflowException on overflow. When
			// the block is not called, the sequence is empty and the sum is 0.
			int instanceBSum = GetInstanceBFor(evtalinble).Sum((IBSignature x) => x.BSignatureValue);
			ICompileInterface compileInterface = evtalinble.DataBlock.CompileInterface;
			// The edit scope stays open for the whole recursive walk, including nested Request_T
			// members, and is disposed only after it.
			using (evtalinble.DataMembersEdit)
			{
				var isNotCalledOrSharedDb = IsNotCalledOrSharedDb(evtalinble);
				// The top level starts with an empty inherited association dictionary.
				ProtectChildren(compileInterface, CreateEvtalinbleInitData(evtalinble, instanceBSum, isNotCalledOrSharedDb, codedTree, evtalinble.ValueDatabase, new Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement>()));
			}
		}

		/// <summary>
		/// Returns false only when the block has a callable, that callable is called and its root
		/// parent callable is called; every other case returns true.
		/// </summary>
		private static bool IsNotCalledOrSharedDb(IBlockEvtalinble evtalinble)
		{
			if (evtalinble.HasCallable && evtalinble.Callable.IsCalled && evtalinble.RootParentCallable.IsCalled)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ProtectMember is passed into the init data as the member-protection callback.
		/// </summary>
		private IEvtalinbleInitData CreateEvtalinbleInitData(IBlockEvtalinble evtalinble, int instanceBSum, bool isNotCalledOrSharedDb, ICodedTree codedTree, IValueDatabase valueDatabase, Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> inheritedAssociatedProtectionElements)
		{
			return new EvtalinbleInitData(evtalinble, instanceBSum, isNotCalledOrSharedDb, CreateProtectionElementAssociationDictionary(inheritedAssociatedProtectionElements, ((IProtectionElement)evtalinble.ProtectionElementContainer).GetProtectionElementsOfType<IDataMemberInitProtectionElement>()), codedTree, valueDatabase, ProtectMember);
		}

		/// <summary>
		/// Copies the inherited map, so the caller's dictionary is never changed. The block's own
		/// elements then override inherited entries that have the same DataMember, and among its
		/// own elements the last one wins.
		/// </summary>
		private Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> CreateProtectionElementAssociationDictionary(Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> inheritedAssociatedProtectionElements, IEnumerable<IDataMemberInitProtectionElement> protectionElements)
		{
			Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> dictionary = new Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement>(inheritedAssociatedProtectionElements);
			foreach (IDataMemberInitProtectionElement protectionElement in protectionElements)
			{
				dictionary[protectionElement.DataMember] = protectionElement;
			}
			return dictionary;
		}

		/// <summary>
		/// A called callable must have an instance data block; otherwise an
		/// InvalidOperationException stops protection.
		/// </summary>
		private IEnumerable<IBSignature> GetInstanceBFor(IBlockEvtalinble evtalinble)
		{
			if (evtalinble.HasCallable && evtalinble.Callable.IsCalled)
			{
				IFInstanceDataBlock iFInstanceDataBlock = evtalinble.DataBlock as IFInstanceDataBlock;
				if (iFInstanceDataBlock == null)
				{
					throw new InvalidOperationException("We want to set instance b for a call which has no idb!");
				}
				return m_CallChains.GetLastCallChainBSigsFor(iFInstanceDataBlock);
			}
			return Enumerable.Empty<IBSignature>();
		}

		private void ProtectMember(ICompileInterfaceMember member, IEvtalinbleInitData initData)
		{
			// Reference-only members get no initialization and no recursion.
			if (member.IsReferenceOnlyMember)
			{
				return;
			}
			if (member.TypeData.OperandType == TypeClass.Request_T)
			{
				// With an instance sum of 10 and a multi-instance B of 3, the nested walk runs
				// with 13.
				int biOfMultiInstance = GetBiOfMultiInstance(member);
				int instanceBSum = initData.InstanceBSum + biOfMultiInstance;
				IBlockEvtalinble evtalinbleFor = initData.CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(member);
				var isNotCalledOrSharedDb = IsNotCalledOrSharedDb(evtalinbleFor);
				// The nested level inherits the parent's associations, which the nested block's
				// own elements may override.
				var newInitData = CreateEvtalinbleInitData(evtalinbleFor, instanceBSum, isNotCalledOrSharedDb, initData.CodedTree, initData.ValueDatabase, initData.AssociatedProtectionElements);
				ProtectChildren(evtalinbleFor.CompileInterfaceMembers, newInitData);
			}
			else if (member.TypeData.OperandType == TypeClass.Struct_T)
			{
				ProtectChildren(member, initData);
			}
			else
			{
				// A null result from every selector leaves the member uninitialized.
				m_InitializerSelector(member, initData)?.Initialize(member, initData);
			}
		}

		private void ProtectChildren(IContainedMembersBase<ICompileInterfaceMember> parent, IEvtalinbleInitData newInitData)
		{
			foreach (ICompileInterfaceMember child in parent.Children)
			{
				ProtectMember(child, newInitData);
			}
		}

		/// <summary>
		/// An FCompilerException from the call-chain lookup is treated as 0, so the member adds
		/// nothing to the instance sum.
		/// </summary>
		private int GetBiOfMultiInstance(ICompileInterfaceMember member)
		{
			try
			{
				return m_CallChains.GetBSigForChainedMultiInstanceMemberFB(member).BSignatureValue;
			}
			catch (FCompilerException)
			{
				return 0;
			}
		}
	}
}
