/*
 * Serves as the base for protection elements tied to one data member. GetValue turns a stored
 * value into its coded form by dispatching on the value type to one of three virtual hooks. Every
 * hook throws by default, so a derived element supports exactly the value types whose hooks it
 * overrides. SetValueActive is always true, and IsAssociatedWith reports whether a given member
 * equals the bound one.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ProtectionElements;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
	internal abstract class DataMemberInitProtectionElementBase : ProtectionElementBase, IDataMemberInitProtectionElement
	{
		/// <summary>
		/// Set once in the constructor and never null.
		/// </summary>
		public ICompileInterfaceMember DataMember { get; }
		protected ICodedTreeBSignatureResolver CodedTreeBSignatureResolver { get; }

		protected DataMemberInitProtectionElementBase(ICodedTreeBSignatureResolver codedTreeBSignatureResolver,
			ICompileInterfaceMember dataMember)
		{
			if (codedTreeBSignatureResolver == null)
			{
				throw new ArgumentNullException("codedTreeBSignatureResolver");
			}

			if (dataMember == null)
			{
				throw new ArgumentNullException("dataMember");
			}

			DataMember = dataMember;
			CodedTreeBSignatureResolver = codedTreeBSignatureResolver;
		}

		public bool SetValueActive
		{
			// Constant true for every element of this base; derived classes cannot change it
			// because it is not virtual.
			get { return true; }
		}

		public long GetValue(IBlockEvtalinble evtalinble, ValueDatabaseType type, long value)
		{
			// The null check on evtalinble runs for every type, though only the Targetsystemcode
			// hook receives it.
			if (evtalinble == null)
			{
				throw new ArgumentNullException("evtalinble");
			}

			if (type == ValueDatabaseType.Targetsystemcode)
			{
				return GetCodedForPreCodedValue(evtalinble, value);
			}

			if (type == ValueDatabaseType.Codedlibconstant)
			{
				return GetCodedForCodedLibConstant(value);
			}

			if (type == ValueDatabaseType.Plain)
			{
				return GetCodedForPlainValue(value);
			}

			// Any other type, for example Coded, ends here with InvalidOperationException.
			throw new InvalidOperationException(String.Format("Type {0} not supported.", type));
		}

		protected virtual long GetCodedForCodedLibConstant(long value)
		{
			// An element that holds no value of this kind refuses it like GetValue refuses an unknown type.
			throw new InvalidOperationException(String.Format("Type {0} not supported.", ValueDatabaseType.Codedlibconstant));
		}

		protected virtual long GetCodedForPreCodedValue(IBlockEvtalinble evtalinble, long value)
		{
			// An element that holds no value of this kind refuses it like GetValue refuses an unknown type.
			throw new InvalidOperationException(String.Format("Type {0} not supported.", ValueDatabaseType.Targetsystemcode));
		}

		protected virtual long GetCodedForPlainValue(long value)
		{
			// An element that holds no value of this kind refuses it like GetValue refuses an unknown type.
			throw new InvalidOperationException(String.Format("Type {0} not supported.", ValueDatabaseType.Plain));
		}

		public bool IsAssociatedWith(ICompileInterfaceMember dataMember)
		{
			if (dataMember == null)
			{
				throw new ArgumentNullException("dataMember");
			}

			// Uses the bound member's Equals, so the result depends on how that member type
			// defines equality.
			return DataMember.Equals(dataMember);
		}
	}
}
