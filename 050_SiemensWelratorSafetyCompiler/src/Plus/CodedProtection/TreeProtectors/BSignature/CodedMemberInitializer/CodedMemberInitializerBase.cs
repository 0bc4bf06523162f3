/*
 * Serves as the base for the member initializers: each derived class supplies a selector
 * expression that returns itself or null for a member and its init data, and an Initialize that
 * writes the member's value. The shared helpers read a member's stored long value, or a default
 * when none is stored, and run it through the calculator registered for its value type. They write
 * results back tagged Coded after converting them for the member's operand type. The calculator
 * map, factory and resolver are set once in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
	internal abstract class CodedMemberInitializerBase : ICodedMemberInitializer
	{
		/// <summary>
		/// Calculators keyed by the value type each one reports as responsible; the lookup in
		/// GetTypedValue depends on a match.
		/// </summary>
		private readonly IDictionary<ValueDatabaseType, IPlainToCodedValueCalculator> m_ValueGetters;

		protected IFailsafeCodedProtectionFactory FailsafeCodedProtectionFactory { get; }
		protected ICodedTreeBSignatureResolver CodedTreeBSignatureResolver { get; }

		protected CodedMemberInitializerBase(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
			ICodedTreeBSignatureResolver codedTreeBSignatureResolver,
			IEnumerable<IPlainToCodedValueCalculator> plainToCodedValueCalculators)
		{
			if(failsafeCodedProtectionFactory == null)
			{
				throw new ArgumentNullException("failsafeCodedProtectionFactory");
			}

			if(codedTreeBSignatureResolver == null)
			{
				throw new ArgumentNullException("codedTreeBSignatureResolver");
			}

			if(plainToCodedValueCalculators == null)
			{
				throw new ArgumentNullException("plainToCodedValueCalculators");
			}

			FailsafeCodedProtectionFactory = failsafeCodedProtectionFactory;
			CodedTreeBSignatureResolver = codedTreeBSignatureResolver;
			// ToDictionary throws when two calculators report the same ResponsibleType, so
			// duplicates fail construction instead of one replacing the other.
			m_ValueGetters = plainToCodedValueCalculators.ToDictionary(t => t.ResponsibleType, t => t);
		}

		public abstract Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector { get; }
		public abstract void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data);

		protected void SetValue(ICompileInterfaceMember dataMemberToWrite, long value, IEvtalinbleInitData initData)
		{
			ICodedProtectionValueConverter converter =
			  FailsafeCodedProtectionFactory.CreateValueConverter(dataMemberToWrite.TypeData.OperandType);

			// The value always lands tagged Coded, replacing whatever type the member was stored
			// under before.
			initData.ValueDatabase.GetTypeInstance<long>().SetValue(dataMemberToWrite, converter.ConvertValue(value), ValueDatabaseType.Coded);
		}

		protected long GetValue(ICompileInterfaceMember dataMember, IEvtalinbleInitData initData)
		{
			return this.GetTypedValue(dataMember, initData).Item1;
		}

		protected Tuple<long, ValueDatabaseType> GetTypedValue(ICompileInterfaceMember dataMember, IEvtalinbleInitData initData)
		{
			long value;
			ValueDatabaseType type;

			if (!initData.ValueDatabase.GetTypeInstance<long>().TryGetValue(dataMember, out value, out type))
			{
				this.GetDefaultValue(dataMember, initData, out value, out type);
			}

			// The indexer throws KeyNotFoundException when no calculator reports the member's
			// type, whether that type came from the database or from the default.
			value = m_ValueGetters[type].Calculate(dataMember, initData.BlockEvtalinble, value);

			return new Tuple<long, ValueDatabaseType>(value, type);
		}

		private void GetDefaultValue(ICompileInterfaceMember dataMember, IEvtalinbleInitData initData, out long value, out ValueDatabaseType type)
		{
			// Members of library-origin code blocks default to the member value the resolver
			// reads, tagged Targetsystemcode; all others default to 0 tagged Plain.
			if (initData.BlockEvtalinble.HasCodeBlock && initData.BlockEvtalinble.CodeBlock.IsOriginLibrary)
			{
				value = CodedTreeBSignatureResolver.GetMemberValue<long>(dataMember);
				type = ValueDatabaseType.Targetsystemcode;
			}
			else
			{
				value = 0;
				type = ValueDatabaseType.Plain;
			}
		}

		protected bool IsCodedVariable(ICompileInterfaceMember member)
		{
			return EndsWithPossibleArray(member, "_C");
		}

		protected bool EndsWithPossibleArray(ICompileInterfaceMember member, string postfix)
		{
			// Array elements are judged by their array's name, so an element of an array named
			// "Speed_C" counts as coded whatever its own Name is.
			if (member.AreYouA(DataMemberContext.MemberOfArray))
			{
				return member.ArrayName.EndsWith(postfix);
			}
			return member.Name.EndsWith(postfix);
		}
	}
}
