using System;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Implementation;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
	/// <summary>
	/// class for FBD enBox
	/// </summary>
	/// <seealso cref="Gate"/>
	internal class EnBoxGate : BoxGate, IFLDEnBoxGate
	{
		#region constructor
		/// <summary>
		/// constructor for FBD enBox
		/// </summary>
		/// <param name="family"></param>
		/// <param name="type"></param>
		public EnBoxGate(IFLDFamily family, GateTypeInternal type)
			: base(family, type)
		{
			// Only Unary families get these selectors here; other family types keep the selectors
			// set by the base class.
			if (family.Type == FamilyType.Unary)
			{
				PartSelector = new PartSelectorPartAndNotPart(family.Type);
				WireSelector = new WireSelectorWireAndNotWire(family.Type);
			}
		}

		#endregion //constructor

		#region  IFBDGate Overrides

        /// <summary>
		/// Gets the family pin number.
		/// </summary>
		/// <param name="sonNumber">Number of the son.</param>
		/// <returns>The pin number</returns>
		public override int GetFamilyPinNumber(int sonNumber)
		{
			// Son numbers map one-to-one onto family pin numbers.
			return sonNumber;
		}

		/// <summary>
		/// Returns the number of nodes needed to represent this gate
		/// </summary>
		/// <param name="partAttributes">ignored</param>
		/// <returns>3</returns>
		public override int NoOfNodes(IFLDPartAttributes partAttributes)
		{
			// Fixed at three nodes whatever the part attributes hold.
			return 3;
		}

		/// <summary>
		/// Gets the node errorcode.
		/// </summary>
		/// <returns>error code</returns>
		public override int NodeErrorcode()
		{
			return (int)BlockLogicError.UnknownOperator;
		}

		/// <summary>
		/// checks are added according LanguageLevel and errormessage for FamilyType.ExtensibleInput
		/// </summary>
		/// <param name="current"></param>
		/// <param name="errorMessage">error message</param>
		/// <param name="gt">current type</param>
		/// <returns>
		/// cheked errormessage
		/// </returns>
		protected override ErrorMessage CheckTypes(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt)
		{
			// An ExtensibleInput box whose source type is still Undefined is reported as
			// incompatible, naming the node gate type and the given type. In every other case the
			// incoming error message passes through unchanged.
			if (current.SrcType == TypeClass.Undefined && current.FamilyType == FamilyType.ExtensibleInput)
			{
				return new ErrorMessage(null, (int)BlockLogicError.TypesNotCompatible, new string[2]
				{
					current.GateType.ToString(),
					gt.ToString()
				});
			}
			return errorMessage;
		}

		#endregion  //IFBDGate Overrides

		#region public methods

		/// <summary>
		/// Determines whether [is en connected] [the specified part].
		/// </summary>
		/// <param name="part">The part.</param>
		/// <param name="frag">The fragment.</param>
		/// <returns>
		///   <c>true</c> if [is en connected] [the specified part]; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="ArgumentNullException">Argument "part" is null - part</exception>
		public bool IsEnConnected(IFLDPart part, IFLDPlusFragment frag)
		{
			if (part == null)
			{
				throw new ArgumentNullException("part");
			}
			IFLDWire wire;
			// The TryGetWire result is not checked, so wire can be null here; the power-rail test
			// then decides whether EN counts as connected.
			part.AccessHelper.TryGetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EnMLFB, out wire);
			return !PlusGenerator.PlusGenerator.IsPowerRailWire(wire, frag);
		}

		/// <summary>
		/// Is the ENO connected.
		/// </summary>
		/// <param name="part">The part.</param>
		/// <param name="frag">The fragment.</param>
		/// <returns>
		///   <c>true</c> if it is connected; otherwise, <c>false</c>.
		/// </returns>
		public bool IsEnoConnected(IFLDPart part, IFLDPlusFragment frag)
		{
			IFLDWire wire;
			part.AccessHelper.TryGetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EnoMLFB, out wire);
			// ENO counts as connected only if it is not disabled and its wire joins at least two
			// connections, which means the box plus at least one other end.
			return !part.DisableENO &&
				   wire != null &&
				   wire.AccessHelper.ConnectionCount >= 2;
		}

		/// <summary>
		/// Determines whether [is en connected] [the specified part]. if eno connected
		/// </summary>
		/// <returns>Always false - obsolet</returns>
		/// <remarks>
		/// we need always set results in ENO for C- generation, because we need ENO as input for the next box
		/// </remarks>
		public virtual bool AlwaysSetEno()
		{
			return false;
		}

		/// <summary>
		/// Converts the count
		/// </summary>
		/// <param name="countCon"></param>
		/// <param name="countIn"></param>
		/// <param name="implicitConvertHelper"></param>
		/// <param name="afterConvertCallback"></param>
		/// <param name="countType"></param>
		/// <returns>
		/// The converted count
		/// </returns>
		public IIdent ConvertCount(IFLDPartConnection countCon, IIdent countIn, IImplicitConvertHelper implicitConvertHelper, AfterConvertCallback afterConvertCallback, out TypeClass countType)
		{
			var identInfo = countCon.Net.Dependency.IdentInfo;
			TypeClass from = identInfo.TypeFromIdent(countIn);
			// Starting from the ident's type, the target type is its unsigned counterpart.
			TypeClass signed = identInfo.UnsignedTypeFromType(from);
			// A single-character string constant has no unsigned counterpart, so it is counted as
			// Char instead of staying an error.
			if (TypeClass.ErrorType == signed && implicitConvertHelper.IsStringConstantWithSingleChar(countIn as IOperand))
			{
				signed = TypeClass.Char;
			}

			// Real values cannot be used as a count directly; language levels above 3 convert them
			// to binary counter format, and level 3 or below to BCD.
			if (identInfo.IsAnyReal(from))
			{
				signed = implicitConvertHelper.LanguageLevel > 3
					? TypeClass.CounterBin
					: TypeClass.CounterBcd;
			}

			// Conversion happens only when needed, and a value outside the target range is
			// reported as ValueOutOfBounds.
			implicitConvertHelper.ConvertIfNeeded(countCon, countIn, signed, BlockLogicError.ValueOutOfBounds, out var convertedCountSource, false, afterConvertCallback, true);

			// The out type is the target type chosen above, which may still be ErrorType if no
			// rule matched.
			countType = signed;
			return convertedCountSource;
		}

		#endregion // public methods
	}
}
