/*
 * Exposes the cycle time and phase shift of a cyclic-interrupt OB under the Openness attribute
 * names "CyclicTimeOpns" and "PhaseShiftOpns". Values are read from the one cyclic-interrupt event
 * attached to the core object and returned as int in m_TimeUnit. Writes and validation work on the
 * attribute names without the suffix, "CyclicTime" and "PhaseShift". The adapter also decides
 * read-only state in Openness mode, whether a value equals its default, the display name, the
 * publication provider and when the prefixed names count as dynamic attributes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Extension.Common;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class PropertyAdapterCyclicInterruptOpns : PropertyAdapterCyclicInterrupt, IPropertyDefaultValue
	{
		public PropertyAdapterCyclicInterruptOpns(ICoreObject coreObject, string attributeName, TimeUnit timeUnitUi, bool readOnly, IIecplFacade iecplFacade, ICoreExtensionFacade coreExtensionFacade) : base(coreObject, attributeName, timeUnitUi, readOnly, iecplFacade, coreExtensionFacade)
		{
		}

		/// <summary>
		/// A disabled adapter is always read-only. In Openness mode it is read-only only when the
		/// prefixed name is an OB-specific attribute and an export or import is running. Outside
		/// Openness mode the base rule applies.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				if (!Enable)
				{
					return true;
				}
				return OpnsStaticHelper.IsOpennessModeActive(WorkingContext) ? OpnsStaticHelper.OBSpecAttributes(DynamicAttributeNameWithPrefix) && OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext) : base.ReadOnly;
			}
		}

		public override object PropertyValue
		{
			get
			{
				// A missing event manager gives null events. So do zero or several events: a value
				// is produced only when exactly one cyclic-interrupt event exists.
				ICoreObject[] events = InternalUtilities.GetLanguageService<IOBEventManager>(this.IECPLObject)?.GetEvents(base.CoreObject, CyclicInterruptEventData.FullName);
				if (events == null || events.Length != 1)
				{
					return null;
				}
				if (base.AttributeName == "CyclicTimeOpns")
				{
					return (int)OBEventUtilities.GetCyclicTime(events[0], m_TimeUnit);
				}
				if (base.AttributeName == "PhaseShiftOpns")
				{
					return (int)OBEventUtilities.GetPhaseShift(events[0], m_TimeUnit);
				}
				// Any attribute name other than the two Openness names reads as null.
				return null;
			}
			set
			{
				// Writes are not handled here and go unchanged to the base adapter.
				base.PropertyValue = value;
			}
		}

		public override void SetValueWithoutCommand(object value)
		{
			// This is a hard cast, so an object without IPropertyDirectAccess throws
			// InvalidCastException. The mapping uses PropertyName, and any other name leaves
			// attributeName null when it is passed on.
			IPropertyDirectAccess propertyDirectAccess = (IPropertyDirectAccess)this.IECPLObject;
			string attributeName = null;
			if (PropertyName == "CyclicTimeOpns")
			{
				attributeName = "CyclicTime";
			}
			else if (PropertyName == "PhaseShiftOpns")
			{
				attributeName = "PhaseShift";
			}
			propertyDirectAccess.SetValueWithoutCommand(attributeName, value);
		}

		/// <summary>
		/// Only the adapter, validation and default-value services are offered, all by this
		/// instance. Every other service type yields null.
		/// </summary>
		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue) || serviceType == typeof(IPropertyDefaultValue))
			{
				return this;
			}
			return null;
		}

		protected override bool DemarkUIOpns(object inputValue, ICoreObject coreObject, string attributeName, IErrorInfo errorInfo, ref OBAttribute obAttribute)
		{
			// The Openness name is mapped to the OB attribute that carries the limits. Any other
			// name throws BlockLogicException.
			string mappedAttributeName = null;
			if (base.AttributeName == "CyclicTimeOpns")
			{
				mappedAttributeName = "CyclicTime";
			}
			else if (base.AttributeName == "PhaseShiftOpns")
			{
				mappedAttributeName = "PhaseShift";
			}
			if (string.IsNullOrEmpty(mappedAttributeName))
			{
				throw new BlockLogicException("Must exist CyclicTime or PhaseShift");
			}
			// If the OB attribute cannot be found, the input is accepted without range checking.
			// Otherwise the result is whatever ValidateAttribute returns.
			return !GetOBAttribute(this.IECPLObject, mappedAttributeName, out obAttribute) || ValidateAttribute(obAttribute, inputValue, errorInfo);
		}

		protected override bool SetErrorMessage(IErrorInfo errorInfo, decimal decMinimum, decimal decMaximum)
		{
			// Always returns false, so a range error always fails validation.
			SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", decMinimum, decMaximum);
			return false;
		}

		protected override decimal calculateMinimum(OBAttribute obAttribute, IPropertyContainer pc, decimal decMinimum)
		{
			// The lower bound of the cycle time is raised to the current phase shift. For example,
			// a minimum of 1 with a phase shift of 5 gives 5, and a phase shift of 0 keeps 1.
			// Convert.ToDecimal turns a null value into 0.
			if (obAttribute.name == "CyclicTime")
			{
				decimal num = Convert.ToDecimal(pc["PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShift"].PropertyValue);
				if (num > decMinimum)
				{
					decMinimum = num;
				}
			}
			return decMinimum;
		}

		public bool IsDefaultValue
		{
			get
			{
				bool result = false;
				// Only the cycle time on OP and IXRORIO7 targets and the phase shift have a known
				// default; every other case reports false.
				switch (PropertyName)
				{
				case "CyclicTimeOpns":
				{
					PlcScope plcScope = this.IECPLObject.PLC.PlcScope;
					switch (plcScope)
					{
					case PlcScope.OP:
						result = PropertyValue is int && (int)PropertyValue == 100;
						break;
					case PlcScope.IXRORIO7:
						result = PropertyValue is int && (int)PropertyValue == 100000;
						break;
					}
					break;
				}
				case "PhaseShiftOpns":
					// A zero phase shift counts as default whether it is stored as int or as
					// decimal.
					result = (PropertyValue is int) ? (int)PropertyValue == 0 : (PropertyValue is decimal && (decimal)PropertyValue == 0m);
					break;
				}
				return result;
			}
		}

		public override string DynamicAttributeNameWithPrefix => $"{m_AccessPrefix}.{base.AttributeName}";

		public override string GetName()
		{
			// Short and fully prefixed names map to the same display names, and the phase shift is
			// shown as "PhaseOffset".
			switch (base.AttributeName)
			{
			case "CyclicTimeOpns":
			case "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns":
				return "CyclicTime";
			case "PhaseShiftOpns":
			case "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns":
				return "PhaseOffset";
			default:
				return base.GetName();
			}
		}

		public override Siemens.Automation.Openness.ObjectModel.IPublicationProvider WritePublicationProvider()
		{
			if (base.AttributeName == "CyclicTimeOpns" || base.AttributeName == "PhaseShiftOpns")
			{
				// Only a current version strictly newer than V15_00 publishes these attributes as
				// published data exchange. Equal or older versions use system data exchange.
				if (Siemens.Automation.Openness.ObjectModel.EngineeringVersion.GetCurrentVersion().CompareTo(Siemens.Welrator.PlcLanguages.BlockLogic.ProjectVersionConstants.V15_00) > 0)
				{
					return Siemens.Automation.Openness.ObjectModel.PublicationProvider.PublishedDataExchange;
				}
				return Siemens.Automation.Openness.ObjectModel.PublicationProvider.SystemDataExchange;
			}
			return base.WritePublicationProvider();
		}

		public override bool IsDynamicAttribute(string attributeName)
		{
			if (attributeName == "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns" || attributeName == "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns")
			{
				// This check uses at least V15_00, while WritePublicationProvider needs newer than
				// V15_00. It also requires a plus PLC and the "OB.CyclicInterrupt" subtype;
				// otherwise the prefixed names are not dynamic.
				if (Siemens.Automation.Openness.ObjectModel.EngineeringVersion.GetCurrentVersion().CompareTo(Siemens.Welrator.PlcLanguages.BlockLogic.ProjectVersionConstants.V15_00) >= 0 && this.IECPLObject.PLC.IsPlusPLC && IECPLObject.Subtype == "OB.CyclicInterrupt")
				{
					return true;
				}
			}
			else
			{
				return base.IsDynamicAttribute(attributeName);
			}
			return false;
		}
	}
}
