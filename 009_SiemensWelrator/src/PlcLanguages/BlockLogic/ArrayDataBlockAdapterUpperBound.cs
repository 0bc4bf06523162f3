/*
 * Reads and edits the upper bound of an array data block. Reading prefers the resolved TypeData
 * and falls back to matching the base regex against the type name. Writing rebuilds the whole
 * declaration "Array [0 .. value] of type" and assigns it to THIS's TypeName, which the base
 * relays as a Type change. Through GetService the adapter also serves as its own
 * IPropertyValidateValue, which accepts only non-negative integers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class ArrayDataBlockAdapterUpperBound :
		ArrayDataBlockAdapterBase
		, IPropertyValidateValue
	{
		/// <summary>
		/// The lowest allowed bound, passed as the range minimum in the error message;
		/// Int32.MaxValue is passed as the maximum.
		/// </summary>
		private const int s_ErrorUpperBound = 0;

		public ArrayDataBlockAdapterUpperBound(ICoreObject propertyOwner)
			: base(propertyOwner, "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound", typeof(int), "Heading_ArrayDB_UpperBound")
		{
		}

		#region implementation of abstract base class 'PropertyAdapterBase'

		public override object PropertyValue
		{
			get
			{
				return GetUpperBound();
			}
			set
			{
				SetPropertyValue(value);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", 
			MessageId = "0",
			Justification = "Workaround, until AWC page is filled with initialized objects from core version 2100 onwards.")]
		public override bool ReadOnly
		{
			get
			{
				// The checks run in order and the first match makes the property read-only.
				ICoreObject coreObject = MemberView.Block;

				// Online objects are never editable.
				if (coreObject.IsTypeOf(OnlineObjectData.FullName))
				{
					return true;
				}
				if (coreObject.Context.IsReadOnly)
				{
					return true;
				}
				// Blocks inside a library environment are locked only while Openness mode is
				// inactive.
				if (false == OpnsStaticHelper.IsOpennessModeActive(WorkingContext) && 
					IecplUtilities.IsInsideLibaryEnvironment(coreObject))
				{
					return true;
				}

				return false;
			}
		}

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "Checked and exception is thrown."),
		SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Checked and exception is thrown.")]
		public override void SetValueWithoutCommand(object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			// Builds a new data view of the block instead of using MemberView and writes the new
			// declaration to that view's "THIS" member.
			IMemberDataView view = MemberViewUtils.CreateMemberDataView(IECPLObject.CoreObject, ViewElements.CompleteWithTempVar);
			IMember member = view.Children["THIS"];
			string type = member.TypeName;
			IIECPLObject blockOfUDT = member.TypeData.GetExternalBlockLogic();
			// If the element type belongs to a block, its name is quoted: a block named Foo gives
			// "\"Foo\"". Otherwise the current type name is reduced by ParseArray.
			if (blockOfUDT != null)
			{
				type = "\"" + blockOfUDT.Name + "\"";
			}
			else
			{
				string cardinality;
				TypeParser.ParseArray(ref type, out cardinality);
			}
			// The value is concatenated without a range check, which is left to ValidateValue. For
			// example, value 9 with type Int gives "Array [0 .. 9] of Int".
			string newType = "Array [0 .. " + value + "] of " + type;

			member.TypeName = newType;
		}

		#endregion

		#region private helper methods

		private int GetUpperBound()
		{
			// Stays 0 when neither path yields a bound.
			int upperBound = 0;

			if (ThisMember.TypeData.IsValid)
			{
				// Only the first dimension is read.
				upperBound = ThisMember.TypeData.ArrayDimensions[0].UpperBound;
			}
			else
			{
				Match match = s_RegexArrayDBType.Match(ThisMember.TypeName);
				if (match.Success)
				{
					// If TryParse fails, upperBound is set to 0. For example, digits too large for
					// an int, such as "99999999999", give 0.
					Int32.TryParse(match.Groups[s_GroupUpperBound].Value, out upperBound);
				}
			}
			return upperBound;
		}

		#endregion

		#region abstract base class 'PropertyAdapterBase'

		public override object GetService(Type serviceType)
		{
			if (null == serviceType)
			{
				throw new ArgumentNullException("serviceType", "The parameter 'serviceType' can not be null!");
			}

			object serviceProvider = base.GetService(serviceType);
			// Services from the base take precedence. This adapter returns itself only for
			// validation, and only when the base has no provider.
			if (serviceProvider == null && serviceType == typeof(IPropertyValidateValue))
			{
				return this;
			}
			return serviceProvider;
		}

		#endregion

		#region implementation of 'IPropertyValidateValue'

		bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			if (inputValue == null)
			{
				throw new ArgumentNullException("inputValue");
			}

			if (errorInfo == null)
			{
				throw new ArgumentNullException("errorInfo");
			}

			// Assume that the inputValue is an integer and greater than or equal zero.
			// Any other case must be rejected.
			int theValue;
			// The input goes through Convert.ToString first, so both the int 12 and the string
			// "12" pass. "-1", "abc" and "1.5" are rejected.
			bool isNonNegativeInteger =
				int.TryParse(Convert.ToString(inputValue), out theValue) &&
				0 <= theValue;

			if (isNonNegativeInteger)
			{
				// The description is cleared on success so that an earlier error text is not kept.
				errorInfo.ErrorDescription = null;
				errorInfo.ErrorState = ErrorState.ConversionOk;
				return true;
			}

			errorInfo.ErrorState = ErrorState.InvalidFormat;
			// The message is built from a resource key, with 0 and Int32.MaxValue as the allowed
			// range.
			errorInfo.ErrorDescription = new MultiLanguageString(
				"BL_INVALID_UPPER_BOUND",
				"Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic",
				s_ErrorUpperBound,
				Int32.MaxValue
				).ToString();

			return false;
		}

		#endregion
	}
}
