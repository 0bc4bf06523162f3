using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.VatService.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.VatService.ApplicationServices;
using Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.VariableAddress;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.GenericTypeConverter;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
   using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.BaseTypeImpl;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	/// <summary>
	/// Implementation of a PropertyAdapter that accesses the TagName
	/// attribute of a line within a VAT.
	/// </summary>
	internal sealed class TagNamePropertyAdapter : VarLinePropertyAdapterBase
	{
		#region Member variables

		private const string ResourceAssembly = "Siemens.Simatic.Lang.VATViewer.dll";
		private const string ResourceType = "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView";

		private IIntellisenseSupport m_IntellisenseSupport;

		#endregion
		#region Constructors

		/// <summary>
		/// the list of supported operand types
		/// </summary>
		private static readonly List<TypeClass> SupportedOperandTypes = new List<TypeClass>
		{
			TypeClass.Bit,
			TypeClass.Byte,
			TypeClass.SByte,
			TypeClass.Word,
			TypeClass.ExtU,
			TypeClass.ExtS,
			TypeClass.Int,
			TypeClass.DInt,
			TypeClass.UInt,
			TypeClass.UDInt,
			TypeClass.LInt,
			TypeClass.ExtLU,
			TypeClass.ExtLS,
			TypeClass.ULInt,
			TypeClass.LWord,
			TypeClass.Real,
			TypeClass.LReal,
			TypeClass.Char,
			TypeClass.WChar,
			TypeClass.Time,
			TypeClass.Date,
			TypeClass.TOD,
			TypeClass.LTOD,
			TypeClass.DT,
			TypeClass.LDT,
			TypeClass.Timer,
			TypeClass.Counter,
			TypeClass.Block,
			TypeClass.Void,
			TypeClass.ExtNull,
			TypeClass.ExtANY,
			TypeClass.Label,
			TypeClass.SType,
			TypeClass.Pointer,
			TypeClass.BlockFB,
			TypeClass.BlockFC,
			TypeClass.BlockDB,
			TypeClass.CtrlTd,
			TypeClass.AnyBool,
			TypeClass.AssignableAnyNum,
			TypeClass.Any,
			TypeClass.AnyPointer,
			TypeClass.AnyVariant,
			TypeClass.Remark,
			TypeClass.Title,
			TypeClass.Struct,
			TypeClass.Array,
			TypeClass.FBBlock,
			TypeClass.FCBlock,
			TypeClass.STRING,
			TypeClass.WString,
			TypeClass.DblByte,
			TypeClass.DblChar,
			TypeClass.DblWChar,
			TypeClass.UOrd,
			TypeClass.Num,
			TypeClass.B32,
			TypeClass.B16,
			TypeClass.B8,
			TypeClass.V64,
			TypeClass.V32,
			TypeClass.V16,
			TypeClass.V8,
			TypeClass.U48,
			TypeClass.S48,
			TypeClass.Px,
			TypeClass.Variant,
			TypeClass.Unicode,
			TypeClass.ExtI,
			TypeClass.V128,
			TypeClass.B64,
			TypeClass.U8,
			TypeClass.U16,
			TypeClass.U32,
			TypeClass.U64,
			TypeClass.S8,
			TypeClass.S16,
			TypeClass.S32,
			TypeClass.S64,
			TypeClass.F32,
			TypeClass.F64,
			TypeClass.F16,
			TypeClass.Bcd8,
			TypeClass.Bcd16,
			TypeClass.Bcd32,
			TypeClass.Bcd64,
			TypeClass.Bcd128,
			TypeClass.DtlType,
			TypeClass.LTime,
			TypeClass.UTime,
			TypeClass.ULTime,
			TypeClass.SDate,
			TypeClass.LDate,
			TypeClass.TimerS5,
			TypeClass.CounterS5,
			TypeClass.IecTimer,
			TypeClass.IecCounter,
			TypeClass.IecLTimer,
			TypeClass.IecUCounter,
			TypeClass.HwAny,
			TypeClass.HwIo,
			TypeClass.HwDevice,
			TypeClass.Conn,
			TypeClass.ConnAny,
			TypeClass.DbAny,
			TypeClass.DbWww,
			TypeClass.DbDyn,
			TypeClass.Event,
			TypeClass.EventAttach,
			TypeClass.EventHwInt,
			TypeClass.EventAny
		};
		#endregion

		/// <summary>
		/// Gets the ID of the attribute of the <see cref="VarLinePropertyAdapterBase.Line"/>
		/// that will be accessed by this PropertyAdapter.
		/// </summary>
		public override string AttributeId => "TagName";

		/// <summary>
		/// Initializes a new instance of the <see cref="TagNamePropertyAdapter"/> class.
		/// </summary>
		/// <param name="varLine">The <see cref="IVarLine"/> whose attribute
		/// shall be accessed via this PropertyAdapter.</param>
		public TagNamePropertyAdapter(IVarLineInternal varLine)
			: base(varLine)
		{
		}

		/// <summary>
		/// Figures out the possible error description.
		/// </summary>
		/// <param name="strVal">value which is to be validated</param>
		/// <param name="ident">Dol ident object</param>
		/// <returns>the IVatErrorInfo that describes the error.</returns>
		public override IVatErrorInfo DetermineErrorDescription(string strVal, IIdent ident)
		{
			// Despite its name this holds the error state; the help text or message goes into
			// errorText.
			var helpKeyword = ErrorState.Default;
			MultiLanguageString errorText = string.Empty;
			long errorId = VatAttributeStates.TagName.Default;

			// An empty or null entry is no error; the line is simply still blank.
			if (string.IsNullOrEmpty(strVal))
			{
				helpKeyword = ErrorState.Default;
				errorText = string.Empty;
			}
			else if (VatValidator.IsSyntaxErrorOperand(strVal, ident))
			{
				helpKeyword = ErrorState.Error;
				// An out-of-range address is a kind of syntax error but gets its own message and
				// ID instead of the generic syntax help.
				if (VatValidator.AddressIsOutOfRange(ident))
				{
					errorText = VatService.GetMultiLanguageString("Tooltip.AddressIsOutOfRange", ResourceAssembly, ResourceType);
					errorId = VatAttributeStates.TagName.AddressIsOutOfRange;
					helpKeyword = ErrorState.Error;
				}
				else
				{
					// Modify tables and force tables point to different help topics for the same
					// syntax error.
					if (Line.Table is VarTableModifyExtension)
					{
						errorText = "oh-hlp:CTVAT/27";
					}
					else
					{
						errorText = "oh-hlp:CTForce/234";
					}
					errorId = VatAttributeStates.TagName.SyntaxError;
				}
			}
			else if (VatValidator.IsDataTypeErrorOperand(ident))
			{
				helpKeyword = ErrorState.Error;
				// Members without memory in a DB are a data type error with their own message, as
				// they can neither be monitored nor modified.
				if (VatUtilities.IsMemberWithoutMemoryInDB(ident))
				{
					errorText = VatService.GetMultiLanguageString("Tooltip.UnsupportedIDBOperandCannotBeMonitoredOrModified", ResourceAssembly, ResourceType);
					errorId = VatAttributeStates.TagName.StructOperandOfIDBInOutSectionCannotBeMonitoredOrModified;
				}
				else
				{
					// As for syntax errors, the help topic depends on whether this is a modify
					// table or a force table.
					if (Line.Table is VarTableModifyExtension)
					{
						errorText = "oh-hlp:CTVAT/30";
					}
					else
					{
						errorText = "oh-hlp:CTForce/237";
					}
					errorId = VatAttributeStates.TagName.DataTypeMismatch;
				}
			}

			return new VatErrorInfo(helpKeyword, errorText, errorId);
		}

		/// <summary>
		/// Gets a value indicating whether the attribute can only be read.
		/// </summary>
		/// <value>
		/// The read only state.
		/// </value>
		public override bool ReadOnly
		{
			get
			{
				return this.Line.IsReadOnlyAddress;
			}
		}

		/// <summary>
		/// Gets the intellisense <see cref="TypeConverter"/> of this property adapter.
		/// The property adapter can be used by smart views to
		/// provide advanced type conversion support for a PropertyAdapter.
		/// </summary>
		/// <value>
		/// The <see cref="TypeConverter" />.
		/// </value>
		public override TypeConverter TypeConverter
		{
			get
			{
				// Without intellisense support, for example when the table has no target, the
				// plain converter of the base class is used.
				if (this.IntellisenseSupport != null)
				{
					return this.IntellisenseSupport.TypeConverter;
				}
				return base.TypeConverter;
			}
		}

		/// <summary>
		/// Gets the service <see cref="object"></see> of the specified type.
		/// </summary>
		/// <param name="serviceType">Service object serviceType is requested.</param>
		/// <returns>
		/// The service object; otherwise, null.
		/// </returns>
		public override object GetService(Type serviceType)
		{
			// Auto-completion services are only offered while intellisense support is present; all
			// other requests go to the base class.
			if (serviceType == typeof(IAutoCompletionSolutionProvider)
				&& this.IntellisenseSupport != null)
			{
				return this.IntellisenseSupport.SolutionProvider;
			}

			if (serviceType == typeof(ISelectedSolutionListener)
				&& this.IntellisenseSupport != null)
			{
				// A new listener is created for each request rather than cached.
				return this.IntellisenseSupport.CreateSelectedSolutionListener();
			}
			return base.GetService(serviceType);
		}

		/// <summary>
		/// Gets the intellisense support from the servicecontainer.
		/// </summary>
		/// <value>
		/// The intellisense support.
		/// </value>
		private IIntellisenseSupport IntellisenseSupport
		{
			get
			{
				// The DLC is loaded once and then reused; the AttributeId check is always true in
				// this class.
				if (AttributeId == "TagName" && m_IntellisenseSupport == null)
				{
					m_IntellisenseSupport = LoadDlc(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.Frame.IntellisenseSupport);
				}

				// Pin types, search kind and target are set again on each access so the support
				// follows the table's current target.
				if (m_IntellisenseSupport != null && this.Line.Table != null)
				{
					ICoreObject target = ((IVarTableInternal)this.Line.Table).GetTarget();
					// With no target, null is returned while the loaded support stays cached for a
					// later call.
					if (target == null)
					{
						return null;
					}

					m_IntellisenseSupport.PinTypes = this.GetSupportedOperandSoftwareTypes(SupportedOperandTypes);
					m_IntellisenseSupport.KindOfSearch = SearchKind.All;
					m_IntellisenseSupport.ControllerTarget = target;
				}
				return m_IntellisenseSupport;
			}
		}

		/// <summary>
		/// Gets the supported operand software types.
		/// </summary>
		/// <param name="supportedOperandTypes">The supported operand types.</param>
		private List<ISplSwType> GetSupportedOperandSoftwareTypes(IEnumerable<TypeClass> supportedOperandTypes)
		{
			var swTypes = supportedOperandTypes.Select(ot => ot.ToOperandSoftwareType(false)).ToList();
			return swTypes;
		}

		/// <summary>
		/// Loads the DLC with the specified DLC-ID.
		/// </summary>
		/// <typeparam name="TDlc">Type of the DLC to be returned.</typeparam>
		/// <param name="dlcId">The DLC-ID.</param>
		/// <returns>The DLC with the specified DLC-ID.</returns>
		private TDlc LoadDlc<TDlc>(DlcId<TDlc> dlcId)
		{
			// Expects the table's service to be an IDlc; any other service ends in a
			// NullReferenceException.
			return (this.Line.Table.Service as IDlc).WorkingContext.DlcManager.LoadByDlcId<TDlc>(dlcId);
		}

   /// <summary>
   /// Validates the conversion of an input value to the type of the corresponding attribute of the Line object.
   /// The conversion is prohibited by design in some cases, e.g. see TagNamePropertyAdapter
   /// </summary>
   /// <param name="inputValue">The value that needs to be validated.</param>
   /// <param name="typeContext">The Type context to make use of.</param>
   /// <param name="cultureInfo">Culture information to make use of.</param>
   /// <returns>Error info structure. Null in case of no error.</returns>
   protected override IVatErrorInfo ValidateValueBeforeAssignment(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo)
   {
    // Any entry is accepted here; checks run afterwards through DetermineErrorDescription.
    return null;
   }

		/// <summary>
		/// Re-validate the currently bound value/type.
		/// This validation does not consider any property which is passed by the TypeConverter.
		/// </summary>
		/// <returns>The Error info.</returns>
		protected override IVatErrorInfo ReValidateCurrentValue()
		{
		 var address = Line.Address;
		 if (address == null)
		 {
			// A line without an address is reported as neutral, just like an empty entry.
			return new VatErrorInfo(ErrorState.Default, string.Empty, VatAttributeStates.TagName.Default);
		 }

			// Previous debug data wins over the current address, so the check uses the operand the
			// running job was built from.
			if (this.Line.OldData != null)
			{
				// Expects the old data to carry an address with an operand; a missing one throws
				// here.
				return DetermineErrorDescription(this.Line.OldData.DebugDataAddress.Operand.Display(), this.Line.OldData.DebugDataAddress.Operand);
			}
			return DetermineErrorDescription(address.Symbol, address.Operand);
		}
	}
}
