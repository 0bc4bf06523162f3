/*
 * Computes, on demand, the coded values that describe one array reference inside a called
 * F-program block: the array's B signature, an index correction, coded and plain inverse lengths,
 * and per-element signatures. Each value is built once through the context factory and cached in
 * its field, so later reads return the same object. Signatures come from identifier mappings
 * created for the array, the index and each array child member. The called block's calculation
 * context supplies the block value used in the index correction. Storage offsets are read from the
 * records of the shared context group.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class ArrayReferenceGlobalFProgramContext : IArrayReferenceGlobalFProgramContext
	{
		private readonly IGlobalFProgramCallContext m_CalledBlockContext;

		private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

		private readonly IGlobalFProgramContextFactory m_GlobalFProgramContextFactory;

		/// <summary>
		/// Lazily filled on first read of its property and never reset; the other cache fields
		/// below follow the same pattern.
		/// </summary>
		private ICalculationContext m_ArrayBSignature;

		/// <summary>
		/// Filled on the first read of ArrayIndexCorr and never rebuilt, so Index must be set
		/// before that read; a later change to Index does not alter the stored value.
		/// </summary>
		private ICalculationContext m_ArrayIndexCorr;

		private ICalculationContext m_ArrayLengthCoded;

		private ICalculationContext m_ArrayLengthPlain;

		private IEnumerable<ICalculationContext> m_BSignaturesOfArrayElements;

		public IEvtalinbleValue Array { get; }

		public IEvtalinbleValue Index { get; set; }

		public IArrayReferenceContextGroup ArrayReferenceContextGroup { get; }

		/// <summary>
		/// Appends each qualifier identifier followed by an underscore, then adds "B": qualifiers
		/// Db and Arr give "Db_Arr_B", and an empty qualifier list gives just "B".
		/// </summary>
		public string ArrayIdentificator => Array.Qualifier.Aggregate(string.Empty, (string s, IQualifierIdentifier i) => s + i.Identifier + "_") + "B";

		/// <summary>
		/// Each index below is the offset of its record in the shared context group, computed with
		/// an argument of 0.
		/// </summary>
		public uint ArrayBSignatureIndex => ArrayReferenceContextGroup.ArrayBSignatureRecord.CalculateFbOffset(0);

		public uint ArrayIndexCorrIndex => ArrayReferenceContextGroup.ArrayIndexCorrRecord.CalculateFbOffset(0);

		public uint ArrayLengthCodedIndex => ArrayReferenceContextGroup.ArrayLengthCodedRecord.CalculateFbOffset(0);

		public uint ArrayLengthPlainIndex => ArrayReferenceContextGroup.ArrayLengthPlainRecord.CalculateFbOffset(0);

		public uint DbNumberOfBSignatureArrayIndex => ArrayReferenceContextGroup.DbNumberOfBSignatureArrayRecord.CalculateFbOffset(0);

		public uint DbOffSetOfBSignatureArrayIndex => ArrayReferenceContextGroup.DbOffSetOfBSignatureArrayRecord.CalculateFbOffset(0);

		/// <summary>
		/// Uses the same helper length as the coded and plain length values, cast from long to
		/// uint.
		/// </summary>
		public uint ArrayElementCount => (uint)GetArrayLength();

		/// <summary>
		/// The array is referenced in the called block's context: the call, its evaluable and the array's
		/// context are that one.
		/// </summary>
		public IGlobalFProgramCallContext CalledCallContext => m_CalledBlockContext;

		public IGlobalFProgramCallContext ArrayContext => m_CalledBlockContext;

		public IBlockEvtalinble CallEvtalinble => m_CalledBlockContext.CallEvtalinble;

		public ICalculationContext ArrayBSignature
		{
			get
			{
				if (m_ArrayBSignature == null)
				{
					IBSignature arrayBSignature = GetArrayBSignature();
					// The direction argument is the enum's default value, as for every value this
					// class builds.
					m_ArrayBSignature = m_GlobalFProgramContextFactory.CreateCalculationContext(arrayBSignature.BSignatureValue, arrayBSignature.SignatureName, default(GlobalContextDirectionType));
				}
				return m_ArrayBSignature;
			}
		}

		public ICalculationContext ArrayIndexCorr
		{
			get
			{
				if (m_ArrayIndexCorr == null)
				{
					// Index correction = array signature − index signature + 2 × block value; e.g.
					// array 500, index 120 and block value 10 give 500 − 120 + 20 = 400. Both
					// lookups go through GetOrCreate, so a missing signature is created here.
					long value = -GetIndexBSignature().BSignatureValue + GetArrayBSignature().BSignatureValue + 2 * GetBi();
					m_ArrayIndexCorr = m_GlobalFProgramContextFactory.CreateCalculationContext(value, "Array index correction value", default(GlobalContextDirectionType));
				}
				return m_ArrayIndexCorr;
			}
		}

		/// <summary>
		/// Uses the called block's own calculation context Value, not the Sum of its parent chain.
		/// </summary>
		private long GetBi()
		{
			return m_CalledBlockContext.CalculationContext.Value;
		}

		private IBSignature GetIndexBSignature()
		{
			// The direct cast throws InvalidCastException when the index member is not an
			// IInterfaceMember; the same holds for the array and its children below.
			return m_IdentifierMappingFactory.CreateBSignatureMapping((IInterfaceMember)Index.CompileIntefaceMember).GetOrCreateBSignature();
		}

		public ICalculationContext ArrayLengthCoded
		{
			get
			{
				if (m_ArrayLengthCoded == null)
				{
					// Coded inverse length = −31541 × length + array signature; e.g. length 4 and
					// signature 500 give −126164 + 500 = −125664.
					long value = -31541 * GetArrayLength() + GetArrayBSignature().BSignatureValue;
					m_ArrayLengthCoded = m_GlobalFProgramContextFactory.CreateCalculationContext(value, "Inverse array length coded", default(GlobalContextDirectionType));
				}
				return m_ArrayLengthCoded;
			}
		}

		public ICalculationContext ArrayLengthPlain
		{
			get
			{
				if (m_ArrayLengthPlain == null)
				{
					// The plain inverse length is the negated element count, so length 4 gives −4.
					long value = -1L * GetArrayLength();
					m_ArrayLengthPlain = m_GlobalFProgramContextFactory.CreateCalculationContext(value, "Inverse array length plain", default(GlobalContextDirectionType));
				}
				return m_ArrayLengthPlain;
			}
		}

		public IEnumerable<ICalculationContext> BSignaturesOfArrayElements
		{
			get
			{
				if (m_BSignaturesOfArrayElements == null)
				{
					IList<ICalculationContext> elementSignatures = new List<ICalculationContext>();
					int position = 0;
					// Children are visited in enumeration order, and each signature is lowered by
					// its zero-based position: signatures 100, 200, 300 become 100, 199, 298. The
					// list is built once, so every read returns the same elements.
					foreach (ICompileInterfaceMember child in Array.CompileIntefaceMember.Children)
					{
						IBSignature orCreateBSignature = m_IdentifierMappingFactory.CreateBSignatureMapping((IInterfaceMember)child).GetOrCreateBSignature();
						elementSignatures.Add(m_GlobalFProgramContextFactory.CreateCalculationContext(orCreateBSignature.BSignatureValue - position, orCreateBSignature.SignatureName, default(GlobalContextDirectionType)));
						position++;
					}
					m_BSignaturesOfArrayElements = elementSignatures;
				}
				return m_BSignaturesOfArrayElements;
			}
		}

		/// <summary>
		/// Only stores its collaborators; no signature or length is computed until a property asks
		/// for it.
		/// </summary>
		public ArrayReferenceGlobalFProgramContext(IGlobalFProgramCallContext calledBlockContext, IEvtalinbleValue array, IEvtalinbleValue index, IArrayReferenceContextGroup arrayReferenceContextGroup, IIdentifierMappingFactory mIdentifierMappingFactory, IGlobalFProgramContextFactory mGlobalFProgramContextFactory)
		{
			m_CalledBlockContext = calledBlockContext;
			m_IdentifierMappingFactory = mIdentifierMappingFactory;
			m_GlobalFProgramContextFactory = mGlobalFProgramContextFactory;
			Array = array;
			Index = index;
			ArrayReferenceContextGroup = arrayReferenceContextGroup;
		}

		private long GetArrayLength()
		{
			// This length backs ArrayElementCount, ArrayLengthCoded and ArrayLengthPlain.
			return InterfaceMemberHelper.GetArrayLength((IInterfaceMember)Array.CompileIntefaceMember);
		}

		private IBSignature GetArrayBSignature()
		{
			// Looked up anew on each call; the ArrayBSignature, ArrayIndexCorr and
			// ArrayLengthCoded getters each call it when they fill their caches.
			return m_IdentifierMappingFactory.CreateBSignatureMapping((IInterfaceMember)Array.CompileIntefaceMember).GetOrCreateBSignature();
		}
	}
}
