/*
 * Holds the settings of one value axis (visibility of scale, label, gridline and help line, color,
 * start, end, tick interval, side and sort index) as an HMI object. The Properties getter and
 * setter move these fields to and from a persist object, and the setter supplies defaults for
 * missing keys. Every public setter skips an equal value, calls PrepareModification before the
 * write and OnObjectChanged after it with the old value. Validation gives numeric input ranges,
 * from the device proxy when there is one, and checks start, end and tick interval against each
 * other. Delete refuses to remove the last Left or Right axis under a parent unless that parent is
 * itself being deleted.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
	/// <summary>
	/// The class implements IHmiLimitsDecimalService itself and GetService hands out this same
	/// instance for that service type.
	/// </summary>
	[UtahSerializable]
	[NoReplace]
	public class HmiYValueAxis : HmiObject, IHmiYValueAxis, IServiceProvider, ISupportUndo, IHmiLimitsDecimalService
	{
		#region Private members

		/// <summary>
		/// Internal undo state operation.
		/// </summary>
		[UtahIgnore]
		[NoCompare]
		private UndoOperation undoState;

		/// <summary>
		/// Backing fields, each written and read in Properties under the key matching its public
		/// property name.
		/// </summary>
		private bool showAxisScale;
		private bool showAxisLabel;
		private bool showAxisGridline;
		/// <summary>
		/// Stays null until Properties is set or the setter runs; the setter ignores null, so once
		/// a color is set it cannot be cleared through it.
		/// </summary>
		private ComplexColor axisScaleColor;
		private double axisStart;
		private double axisEnd;
		private bool showAxisHlpLine;
		private double axisHlpLine;
		private double axisTickInterval;		
		private ValueAxisSide axisSide;

		

		
		/// <summary>
		/// Excluded from comparison but still persisted under "SortIndex"; DoIsValid accepts values
		/// from -1 upward.
		/// </summary>
		[NoCompare]
		private int sortIndex;

		#endregion
		#region constructors

		
		/// <summary>
		/// Initializes a new instance of the <see cref="HmiYValueAxis"/> class.
		/// </summary>
		public HmiYValueAxis()
		{
			
		}
		
		#endregion

		#region IHmiObject Members

		#region Properties

		/// <summary>
		/// Gets or sets the properties.
		/// </summary>
		/// <value>The properties.</value>
		[NotScan]
		[Browsable(false)]
		public override IHmiPersistObject Properties
		{
			get
			{
				// The base entries come first so the returned object carries both the base and the
				// axis values.
				var pObject = base.Properties;
				pObject["ShowAxisScale"] = this.showAxisScale;
				pObject["ShowAxisLabel"] = this.showAxisLabel;
				pObject["ShowAxisGridline"] = this.showAxisGridline;
				pObject["AxisScaleColor"] = this.axisScaleColor;
				pObject["AxisStart"] = this.axisStart;
				pObject["AxisEnd"] = this.axisEnd;
				pObject["ShowAxisHlpLine"] = this.showAxisHlpLine;
				pObject["AxisHlpLine"] = this.axisHlpLine;
				pObject["AxisTickInterval"] = this.axisTickInterval;
				pObject["AxisSide"] = this.axisSide;
				pObject["SortIndex"] = this.sortIndex;

				return pObject;
			}
			set
			{
				// The base state is applied before the axis keys are read from the same object.
				base.Properties = value;
				// A missing boolean key loads as false, not as the DefaultValue shown in the
				// property grid.
				this.showAxisScale = value.Contains("ShowAxisScale") && (bool)value["ShowAxisScale"];
				this.showAxisLabel = value.Contains("ShowAxisLabel") && (bool)value["ShowAxisLabel"];
				this.showAxisGridline = value.Contains("ShowAxisGridline") && (bool)value["ShowAxisGridline"];
				// Read without a Contains check; anything other than a ComplexColor, null
				// included, is replaced by a "Smart-soft-text" theme color.
				var scaleColorObject = value["AxisScaleColor"];
				this.axisScaleColor = scaleColorObject as ComplexColor ?? new ComplexColor(new SimpleColor("Smart-soft-text"));
				// Theme resolution runs here on load, as it does in the AxisScaleColor setter and
				// in ObjectCreated.
				SetThemeColorValue(this.axisScaleColor);

				this.axisStart = value.Contains("AxisStart") ? Convert.ToDouble(value["AxisStart"]) : 0.0;
				this.axisEnd = value.Contains("AxisEnd") ? Convert.ToDouble(value["AxisEnd"]) : 100.0;
				this.showAxisHlpLine = value.Contains("ShowAxisHlpLine") && (bool)value["ShowAxisHlpLine"];
				this.axisHlpLine = value.Contains("AxisHlpLine") ? Convert.ToDouble(value["AxisHlpLine"]) : 0.0;
				this.axisTickInterval = value.Contains("AxisTickInterval") ? Convert.ToDouble(value["AxisTickInterval"]) : 25.0;
				this.axisSide = value.Contains("AxisSide") ? (ValueAxisSide)value["AxisSide"] : 0;
				this.sortIndex = value.Contains("SortIndex") ? (int)value["SortIndex"] : 0;

				// Called only after every axis key has been read from the object.
				value.FreeAdditionalProperties();
			}
		}

		#endregion

		#endregion

		#region Attributes for switches on display

		[Category("General")]
		[Description("The start scale value of the axis.")]
		[TypeConverter(typeof(DoubleTypeConverter))]
		[DefaultValue(typeof(double), "0.0")]
		public double AxisStart
		{
			get
			{
				return this.axisStart;
			}
			set
			{
				// double.Equals treats NaN as equal to NaN, so assigning NaN twice raises a single
				// change, whereas != would raise one each time.
				if (!this.axisStart.Equals(value))
				{
					// PrepareModification must come before the write and the notification after
					// it, carrying the old value; the other setters follow the same order.
					PrepareModification();

					var old = this.axisStart;
					this.axisStart = value;

					OnObjectChanged("AxisStart", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("The end scale value of the y-axis.")]
		[TypeConverter(typeof(DoubleTypeConverter))]
		[DefaultValue(typeof(double), "100.0")]
		public double AxisEnd
		{
			get
			{
				return this.axisEnd;
			}
			set
			{
				if (!this.axisEnd.Equals(value))
				{
					PrepareModification();

					var old = this.axisEnd;
					this.axisEnd = value;

					OnObjectChanged("AxisEnd", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("Value for axis help line.")]
		[TypeConverter(typeof(DoubleTypeConverter))]
		[DefaultValue(typeof(double), "0")]
		public double AxisHlpLine
		{
			get
			{
				return this.axisHlpLine;
			}
			set
			{
				if (!this.axisHlpLine.Equals(value))
				{
					PrepareModification();

					var old = this.axisHlpLine;
					this.axisHlpLine = value;

					OnObjectChanged("AxisHlpLine", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("The tick interval of the y-axis.")]
		[TypeConverter(typeof(DoubleTypeConverter))]
		[DefaultValue(typeof(double), "25")]
		public double AxisTickInterval
		{
			get
			{
				return this.axisTickInterval;
			}
			set
			{
				if (!this.axisTickInterval.Equals(value))
				{
					PrepareModification();

					var old = this.axisTickInterval;
					this.axisTickInterval = value;

					OnObjectChanged("AxisTickInterval", old);
				} // end if
			}
		}

		[Category("General")]
		[Editor(typeof(UIComplexColorEditor), typeof(UITypeEditor))]
		[ComplexColorType(ComplexColorType.ThemeColor)]
		[DefaultValue(typeof(ComplexColor), "{\"SimpleColor\":{\"ThemeColor\":\"Smart-chart-1\"}}")]
		[TypeConverter(typeof(ComplexColorToStringConverter))]
		public ComplexColor AxisScaleColor
		{
			get
			{
				return this.axisScaleColor;
			}
			set
			{
				// A null color is ignored without any notification.
				if (value == null)
				{
					// do nothing
					return;
				}

				// A null current color always counts as a change; otherwise the colors are
				// compared through IsTwoComplexColorsEqual rather than by reference.
				if ((this.axisScaleColor == null) || !ComplexColor.IsTwoComplexColorsEqual(this.axisScaleColor, value))
				{
					PrepareModification();

					var old = this.axisScaleColor;
					this.axisScaleColor = value;
					// The theme value is resolved before the change notification is raised.
					SetThemeColorValue(this.axisScaleColor);

					OnObjectChanged("AxisScaleColor", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("Display axis help line.")]
		[Editor(typeof(UIBooleanCheckBoxEditor), typeof(UITypeEditor))]
		[DefaultValue(typeof(bool), "false")]
		public bool ShowAxisHlpLine
		{
			get
			{
				return this.showAxisHlpLine;
			}
			set
			{
				if (this.showAxisHlpLine != value)
				{
					PrepareModification();

					var old = this.showAxisHlpLine;
					this.showAxisHlpLine = value;

					OnObjectChanged("ShowAxisHlpLine", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("Display axis scale.")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[Editor(typeof(UIBooleanCheckBoxEditor), typeof(UITypeEditor))]
		[DefaultValue(typeof(bool), "true")]
		public bool ShowAxisScale
		{
			get
			{
				return this.showAxisScale;
			}
			set
			{
				if (this.showAxisScale != value)
				{
					PrepareModification();

					var old = this.showAxisScale;
					this.showAxisScale = value;

					OnObjectChanged("ShowAxisScale", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("Display axis label.")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[Editor(typeof(UIBooleanCheckBoxEditor), typeof(UITypeEditor))]
		[DefaultValue(typeof(bool), "true")]
		public bool ShowAxisLabel
		{
			get
			{
				return this.showAxisLabel;
			}
			set
			{
				if (this.showAxisLabel != value)
				{
					PrepareModification();

					var old = this.showAxisLabel;
					this.showAxisLabel = value;

					OnObjectChanged("ShowAxisLabel", old);
				} // end if
			}
		}

		[Category("General")]
		[Description("The side of the axis.")]
		[Editor(typeof(UIEnumComboEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(UIEnumTypeConverter))]
		[DefaultValue(typeof(ValueAxisSide), "Left")]
		public ValueAxisSide AxisSide
		{
			get
			{
				return axisSide;
			}
			set
			{
				if (axisSide != value)
				{
					PrepareModification();

					var oldSide = axisSide;
					axisSide = value;

					OnObjectChanged("AxisSide", oldSide);
				} // end if
			}
		}

		[Category("General")]
		[Description("Display y-axis grid line.")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[Editor(typeof(UIBooleanCheckBoxEditor), typeof(UITypeEditor))]
		[DefaultValue(typeof(bool), "true")]
		public bool ShowAxisGridline
		{
			get
			{
				return this.showAxisGridline;
			}
			set
			{
				if (this.showAxisGridline != value)
				{
					PrepareModification();

					var old = this.showAxisGridline;
					this.showAxisGridline = value;

					OnObjectChanged("ShowAxisGridline", old);
				} // end if
			}
		}

		public static int MaxNrOfInstances => 128;

		public static int MaxNrOfYAxes => 6;

		[DefaultValue(32)]
		public static int MaxLenOfDisplayName
		{
			get { return 32; }
		}

		[NotScan]
		[Browsable(false)]
		public int MaxNumOfYAxes
		{
			get
			{
				// The proxy's value wins when it answers; otherwise the object's own property
				// accessor is asked, and a null result falls back to the static limit of 6, so a
				// proxy value of "4" yields 4.
				var value = this.GetProxyProperty("MaxNrOfYAxes");
				return value == null ? MaxNrOfYAxes : Convert.ToInt32(value);					
			}
		}

		#endregion

		#region internal properties

		[Browsable(false)]
		public int SortIndex
		{
			get
			{
				return sortIndex;
			}
			set
			{
				// No range check here; the lower bound of -1 is enforced only by DoIsValid.
				if (!sortIndex.Equals(value))
				{
					PrepareModification();

					var old = sortIndex;
					sortIndex = value;

					OnObjectChanged("SortIndex", old);
				} // end if
			}
		}

		#endregion

		#region IServiceProvider members

		/// <summary>
		/// Gets the service.
		/// </summary>
		/// <param name="serviceType">Type of the service.</param>
		/// <returns></returns>
		public object GetService(Type serviceType)
		{
			// Every other service type yields null.
			if (serviceType == typeof(IHmiLimitsDecimalService))
			{
				return this;
			}

			return null;
		}

		#endregion

		#region ISupportUndo Members
		/// <summary>
		/// Gets or sets the state of the undo.
		/// </summary>
		/// <value>The state of the undo.</value>
		[NotScan]
		[NoCompare]
		[Browsable(false)]
		public UndoOperation UndoState
		{
			get
			{
				return this.undoState;
			}
			set
			{
				this.undoState = value;
			}
		}
		#endregion

		#region Methods on object level

		protected override void OnObjectChanged(string propertyName, object oldValue)
		{
			// Hiding the scale also turns the gridline off; that assignment runs the gridline
			// setter with its own preparation and notification, so the gridline change is reported
			// before the scale change reaches the base. While events are suspended no coupling
			// happens.
			if ((!EventsSuspended) && (propertyName == "ShowAxisScale") && (!ShowAxisScale))
			{
				ShowAxisGridline = false;

			} // end if

			base.OnObjectChanged(propertyName, oldValue);
		}

		/// <summary>
		/// Localizes the given property text.
		/// </summary>
		/// <param name="name">The property text to be localized.</param>
		/// <returns></returns>
		public string GetLocalizedPropertyName(string name)
		{
			var res = (string)null;
			// The resource key is the property name plus "_Name", for example "AxisEnd_Name".
			var pName = name + "_Name";
			var attReaderObject = new ResourceManager(this.HmiType);
			// find a name in the HMI manager resources first
			if (ResourceManager != null)
			{
				try
				{
					res = ResourceManager.GetString(pName);
					// The object's own type resources are tried when the manager resources return
					// null; if that throws, the block below tries them again.
					res = res ?? attReaderObject.GetString(pName);
				}
				catch (OutOfMemoryException)
				{
					// Only out-of-memory and stack-overflow errors propagate; every other lookup
					// failure is swallowed.
					throw;
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (Exception)
				{ // nothing to do here, we might not find the name in the manger
				}
			} // end if

			// fall back to the resources of the object's own type
			if (res == null)
			{
				try
				{
					res = attReaderObject.GetString(pName);
				}
				catch (OutOfMemoryException)
				{
					throw;
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (Exception)
				{ // nothing to do here, we might not find the name in the own type resources
				}
			} // end if

			// An unknown name yields an empty string, never null.
			return res ?? string.Empty;
		}

		/// <summary>
		/// Invokes delete of the item, if the item is root ,not every child should raise this
		/// method. If item is deleted the Deleted must be set on true!
		/// </summary>
		/// <param name="root">same value as current item Root? ( Root? = (coller == null) )</param>
		public override void Delete(bool root)
		{
			// do not allow deleting the last Y axis
			if (!Deleted && !IsDeletingWithParent() && IsVerticalAxis() && GetVerticalAxisCount() <= 1)
			{
				// Returns without setting Deleted when this is the only Left or Right axis; with
				// two left axes the count is 2 and deletion proceeds.
				return;
			}

			base.Delete(root);
		}

		/// <summary>
		/// Called after the runtime object has been created.
		/// </summary>
		public override void ObjectCreated()
		{
			base.ObjectCreated();
			// Reapplies the theme color once the runtime object exists.
			if (AxisScaleColor != null)
			{
				SetThemeColorValue(AxisScaleColor);
			}
		}

		#endregion

		#region Validation and constraints provider

		protected override IUserInputConstraints DoGetUserInputConstraints(string propertyName)
		{
			var constraints = base.DoGetUserInputConstraints(propertyName);
			if (constraints == null)
			{
				// A range is built for the four numeric properties only when the base supplied no
				// constraints.
				if (propertyName == "AxisStart" || propertyName == "AxisEnd" || propertyName == "AxisHlpLine" || propertyName == "AxisTickInterval")
				{
					// Tick interval may not go below 0, the others below -99999999999; the upper
					// bound is 999999999999, and a device proxy can override both.
					var minValue = propertyName == "AxisTickInterval" ? decimal.Zero : decimal.Negate(99999999999);
					var (minimum, maximum) = GetRangeValues(propertyName, minValue, defaultMax: 999999999999);

					constraints = new DoubleUserInputConstraints(typeof(double), minimum, maximum, 10, 12);
				}
			}

			return constraints;
		}

		protected override bool DoIsValid(string propertyName, bool raw, bool bReasonRequested, out MultiLanguageStringData invalidReason)
		{
			var valid = base.DoIsValid(propertyName, raw, bReasonRequested, out invalidReason);
			if (!valid || string.IsNullOrWhiteSpace(propertyName))
			{        // incorrect name, abort the validation
				return valid;
			}

			// Validate the property
			var valueToValidate = (this as IPropertyAccess)[propertyName];
			var scenario = raw ? ValidationScenario.Raw : ValidationScenario.Default;
			if (bReasonRequested)
			{
				scenario |= ValidationScenario.ReasonRequested;
			}

			return DoIsValid(propertyName, valueToValidate, out invalidReason, scenario);
		}

		protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
		{
			var valid = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);
			if (!valid || string.IsNullOrWhiteSpace(propertyName))
			{        // incorrect name, abort the validation
				return valid;
			}

			switch (propertyName)
			{
				case "AxisTickInterval":
					// A value that cannot be converted to double keeps the base result.
					if (TryGetDouble(valueToValidate, out var axisTickIntervalValidate))
					{
						// look if value is in accepted range
						valid = ValueAxisValidationHelper.IsValidTickInterval(axisTickIntervalValidate, this.AxisStart, this.AxisEnd, out invalidReason, reason);
					}
					break;

				case "AxisStart":

					// Start and end are each checked together with the other's current stored
					// value, and tick interval against both.
					if (TryGetDouble(valueToValidate, out var axisStartValidate))
					{
						// look if value is in accepted range
						valid = ValueAxisValidationHelper.IsValidTickRange(axisStartValidate, this.AxisEnd, out invalidReason, reason);
					}
					break;

				case "AxisEnd":
					if (TryGetDouble(valueToValidate, out var axisEndValidate))
					{
						// look if value is in accepted range
						valid = ValueAxisValidationHelper.IsValidTickRange(this.AxisStart, axisEndValidate, out invalidReason, reason);
					}
					break;

				case "AxisSide":
					// Requires a boxed ValueAxisSide that is a defined member, so
					// (ValueAxisSide)99 fails.
					valid = valueToValidate is ValueAxisSide axisSide && Enum.IsDefined(typeof(ValueAxisSide), axisSide);
					break;

				case "SortIndex":
					// -1 is accepted; a non-int value fails.
					valid = valueToValidate is int sortIndex && sortIndex >= -1;
					break;
			}

			return valid;
		}

		/// <summary>
		/// Retrieves the range of a property
		/// </summary>
		/// <param name="propertyName">the property that should be validated</param>
		/// <param name="defaultMin">the property's default minimum value</param>
		/// <param name="defaultMax">the property's default maximum value</param>
		/// <returns></returns>
		private (decimal, decimal) GetRangeValues(string propertyName, decimal defaultMin, decimal defaultMax)
		{
			var (minimumValue, maximumValue) = (defaultMin, defaultMax);

			// Without a device proxy the caller's defaults are returned unchanged.
			if (!(Proxy is IHmiDeviceProxy proxy))
			{ // no device proxy available, keep the default range
				return (minimumValue, maximumValue);
			}

			try
			{
				var range = proxy.GetRangeValues(propertyName);
				// If either bound is missing, both defaults are kept.
				if (range == null || range.MinValue == null || range.MaxValue == null)
				{
					return (minimumValue, maximumValue);
				}

				// Each bound is parsed from its string form with the current culture; an
				// unparsable bound keeps its own default while the other can still be replaced.
				if (decimal.TryParse(range.MinValue.ToString(), out var minValue))
				{
					minimumValue = minValue;
				}

				if (decimal.TryParse(range.MaxValue.ToString(), out var maxValue))
				{
					maximumValue = maxValue;
				}

				return (minimumValue, maximumValue);
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Other failures are logged and the defaults returned, so constraint building
				// never throws for them.
				ErrorService.AddMessageToLogFile(this, ex);
				return (minimumValue, maximumValue);
			}
		}

		/// <summary>
		/// gets the value of property from proxy currently if it exists
		/// </summary>
		internal object GetProxyProperty(string propertyName)
		{
			// The value is captured by the pattern but used only when the proxy reports GetOk.
			if (Proxy is IPropertyAccess proxyAccess &&
				proxyAccess.GetProperty(propertyName, out var result) is var value &&
				result == PropertyResults.GetOk)
			{
				return value;
			}

			return (this as IPropertyAccess)[propertyName];
		}

		/// <summary>
		/// Tries the get double from.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="result">The result.</param>
		/// <returns></returns>
		protected static bool TryGetDouble(object value, out double result)
		{
			// Null yields false with a result of 0.
			if (value == null)
			{
				result = 0.0;
				return false;
			}

			try
			{
				// Invariant culture makes the string "1.5" parse the same under any UI culture;
				// any conversion exception yields false with 0.
				result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			catch
			{
				result = 0.0;
				return false;
			}
		}

		/// <summary>
		/// Only Left and Right count as vertical; any other side is never protected from deletion.
		/// </summary>
		private bool IsVerticalAxis() => AxisSide == ValueAxisSide.Left || AxisSide == ValueAxisSide.Right;

		private bool IsDeletingWithParent()
		{
			// An empty parent handle or one that does not resolve to an IHmiObjectState counts as
			// not being deleted.
			if (!Parent.IsEmpty && Parent.GetHmiBaseObject(Context) is IHmiObjectState parent)
				return parent.Deleted;

			return false;
		}

		private int GetVerticalAxisCount()
		{
			// Without data access the count is 0, which is at most 1, so Delete then refuses for a
			// vertical axis.
			if (Manager is not IHmiObjectManagerDataAccess dataAccess)
				return 0;

			// Loads the objects under the same parent ordered by SortIndex.
			var query = ParentSelector.Create(Parent, "SortIndex ASC");
			var axes = DAHelper.LoadObjects(dataAccess, query, true);

			var count = 0;
			foreach (IHmiObject o in axes)
			{
				// Objects that are not value axes, or are null, are skipped.
				if (o?.BaseHmiObject is HmiYValueAxis axis)
				{
					if (axis.AxisSide == ValueAxisSide.Left || axis.AxisSide == ValueAxisSide.Right)
					{
						count++;
					}
				}
			}
			return count;
		}

		#endregion
	}
}
