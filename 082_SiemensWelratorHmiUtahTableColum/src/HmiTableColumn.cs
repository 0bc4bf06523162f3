/*
 * Models one column of a table display: a text handle for its header, a pixel width, a data source
 * that is either a tag sampled on a pulse or a data log plus one of its entries, upper and lower
 * limit colors kept in both plain and theme-aware form, decimal places and a sort index. The
 * source type and the pulse are not stored on the column; they are read from the parent object's
 * property table. A subscription to the parent's change event clears the handles of the unused
 * mode whenever SourceType changes. Setters share one pattern: compare, PrepareModification,
 * store, then OnObjectChanged with the old value. Validation checks the chosen tag, data log and
 * entry for type, array, multiplexing, structure and data log consistency, and Properties maps
 * every field to and from the persisted form.
 */
#region Using Directives

using System;

#endregion

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Resources;
	using System.Threading;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
	using Siemens.Welrator.Hmi.Utah.GraphX;
	using Siemens.Welrator.Hmi.Utah.Resources.Global;
	using Siemens.Welrator.Hmi.Utah.Device;
	using Siemens.Welrator.Hmi.Utah.Tag;
	using Siemens.Welrator.Hmi.Utah.Text;

	/// <summary>
	/// Table column object.
	/// </summary>
	[UtahSerializable]
	[NoReplace]
	public class HmiTableColumn : HmiObject, IHmiTableColumn
	{
		#region Fields

		/// <summary>
		/// When false, OnObjectChanged suspends events around notifications for Archive,
		/// ArchiveEntry, Tag and Pulse. InitTableColumnSource clears it, and
		/// SetTableColumnSourceProperties sets it back to true in its finally block.
		/// </summary>
		private bool updateObjectChanges;
		/// <summary>
		/// Snapshot of the source handles and pulse. InitTableColumnSource fills it;
		/// SetTableColumnSourceProperties either copies it back or compares against it to announce
		/// changes.
		/// </summary>
		private TableColumnSource columnSource;
		/// <summary>
		/// Handle to the text object shown as the column header. It is changed through
		/// SetReference, not by plain assignment.
		/// </summary>
		private HmiObjectHandle displayName;
		private HmiObjectHandle tag;
		private HmiObjectHandle archive;
		private HmiObjectHandle archiveEntry;
		/// <summary>
		/// Plain color paired with upperLimitColorEx; each setter of the pair rewrites the other,
		/// so both describe the same color.
		/// </summary>
		private Color upperLimitColor;
		private Color lowerLimitColor;
		private ComplexColor upperLimitColorEx;
		private ComplexColor lowerLimitColorEx;
		private DecimailPlaces decimalPlaces;
		/// <summary>
		/// Width in pixels; the default of 90 matches the DefaultValue attribute on ColumnWidth.
		/// </summary>
		private int columnWidth;

		// internal pulse values
		internal static readonly decimal MINPULSEVALUE = new decimal( 1, 0, 0, false, 1 );
		/// <summary>
		/// The decimal constructor takes three 32-bit words, a sign and a scale. MINPULSEVALUE is 1
		/// at scale 1, which is 0.1, and this maximum is 6553 at scale 0. IsPulseValid accepts
		/// pulses from 0.1 to 6553 inclusive.
		/// </summary>
		internal static readonly decimal MAXPULSEVALUE = new decimal( 6553, 0, 0, false, 0 );
		internal const int DECIMALPULSEVALUE = 1;

		// deleted state reference counter
		private int deletedCounter = 0;

		/// <summary>
		/// Reentrancy guard set by ReferredObjectChanged while it handles a change, so that
		/// notifications raised in the meantime are ignored.
		/// </summary>
		private bool inReferredObjectChanged;

		/// <summary>
		/// Position among sibling columns. IsMaxObjects sorts siblings by it in ascending order to
		/// decide whether this column exceeds the column limit.
		/// </summary>
		[NoCompare]
		private int sortIndex;

		/// <summary>
		/// Filled lazily by the TagManager property on first use; a null lookup is retried on the
		/// next access.
		/// </summary>
		[UtahIgnore]
		[NoCompare]
		private Siemens.Welrator.Hmi.Utah.Tag.IHmiTagManager tagManager = null;

		/// <summary>
		/// Filled lazily by the TextManager property once a ManagerHost exists.
		/// </summary>
		[UtahIgnore]
		[NoCompare]
		private Siemens.Welrator.Hmi.Utah.Text.ITextManager textManager = null;

		/// <summary>
		/// Accepted internal data types for Tag and ArchiveEntry: signed and unsigned integers of
		/// four widths, float, double and boolean. DoAdditionalFilterEx uses the set to build the
		/// tag picker filter, and IsValidDataType uses it to validate.
		/// </summary>
		private static readonly HashSet<InternalDataTypes> ValidDataTypes = new HashSet<InternalDataTypes>
		{
			InternalDataTypes.UnsignedByte,
			InternalDataTypes.UnsignedShort,
			InternalDataTypes.UnsignedInt,
			InternalDataTypes.UnsignedLong,
			InternalDataTypes.SignedByte,
			InternalDataTypes.SignedShort,
			InternalDataTypes.SignedInt,
			InternalDataTypes.SignedLong,
			InternalDataTypes.Float,
			InternalDataTypes.Double,

			InternalDataTypes.Boolean,
		};

		/// <summary>
		/// Last result of the cross-column data log check in IsArchiveValueValid. It starts false,
		/// so the first valid result already counts as a change and triggers the re-notification of
		/// all loaded columns.
		/// </summary>
		[NoCompare]
		[UtahIgnore]
		[NotCloned]
		private bool lastValidState;

		/// <summary>
		/// Plain storage behind UndoState; writing it raises no change notification.
		/// </summary>
		[UtahIgnore]
		[NoCompare]
		private UndoOperation undoState;

		#endregion Fields


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the HmiTableColumn type.
		/// </summary>
		public HmiTableColumn()
		{
			// Handles start empty, so IsEmpty checks in GetColumnSourceInfoText, GetHmiTag and
			// validation treat the source as unset.
			this.displayName = HmiObjectHandle.Empty;
			this.tag = HmiObjectHandle.Empty;
			this.archive = HmiObjectHandle.Empty;
			this.archiveEntry = HmiObjectHandle.Empty;
			// The source snapshot is created with a back-reference to this column.
			this.columnSource = new TableColumnSource( this );
			// Starts true, so ordinary setter changes notify without suspending events.
			this.updateObjectChanges = true;
			// Plain defaults Red and Yellow match the DefaultValue attributes. The theme-aware
			// defaults below name theme colors instead, and ObjectCreated reconciles the two forms
			// through SyncLimitationColor.
			this.upperLimitColor = Color.Red;
			this.lowerLimitColor = Color.Yellow;
			this.upperLimitColorEx = new ComplexColor( new SimpleColor( "Smart-error" ) );
			this.lowerLimitColorEx = new ComplexColor( new SimpleColor( "Smart-warning-1" ) );
		

            this.decimalPlaces = DecimailPlaces.Auto;
			this.columnWidth = 90;
			this.deletedCounter = 0;
			// Left null; the TagManager property resolves it on first use.
			this.tagManager = null;
		}

		#endregion Constructors


		#region Properties

		/// <summary>
		/// The display name of the column.
		/// </summary>
		[Category( "General" )]
		[Description( "The display name of the column." )]
		[TypeConverter( typeof( HmiTextTypeConverter ) )]
		[Editor( typeof( Common.UI.UITypeEditorInPlace.UIHmiSingleLineTextEditor ), typeof( UITypeEditor ) )]
		[DefaultValue( typeof( HmiObjectHandle ), "Empty" )]
		[TextObjectProperties( IsMultiline = false, TextTypeId = 2 )]
		[MergableProperty( false )]
		public HmiObjectHandle DisplayName
		{
			get
			{
				return (this.displayName);
			}

			set
			{
				// Only a differing value has an effect. A non-empty handle whose type full name
				// ends in ".HmiText" is stored. An empty value leaves the handle as it is and
				// resets the current text's content to the column Name. Any other value is
				// ignored.
				if (!this.displayName.Equals( value ))
				{
					// A null HmiTypeFullName makes the null-conditional yield null, and "?? false"
					// then turns the test false, so such a handle falls through to the empty
					// check.
					if (!value.IsEmpty && (value.HmiTypeFullName?.EndsWith(".HmiText") ?? false)) 
					{
						// Avoid exceptions of the logic when inserting the same table/display multiple times,
						// as the text objects would not be referenciable (would be lost)
						this.PrepareModification();

						HmiObjectHandle old = this.displayName;

						this.displayName.SetReference( this, value );
						// Listeners receive the previous handle as the old value.
						this.OnObjectChanged( "DisplayName", old );
					}
                    else if (value.IsEmpty)
					{
						
						// Clearing does not drop the reference. The text the handle still points
						// at gets this column's Name as its content, and no change is raised for
						// DisplayName itself.
						IHmiText text = this.DisplayName.GetHmiBaseObject( this.Context ) as IHmiText;

						if (text != null)
						{
							// set default text
							text.Text = this.Name;
						}
					}
				}
			}
		}

		/// <summary>
		/// The width of the table column, in pixels.
		/// </summary>
		[Category( "General" )]
		[Description( "The width of the table column, in pixels." )]
        [DefaultValue( typeof( int ), "90" )]
		[Editor( typeof( UISpinEditorPrxLimits ), typeof( UITypeEditor ) )]
		public int ColumnWidth
		{
			get
			{
				return (this.columnWidth);
			}

			set
			{
				// The setter does no range check on the width; an equal value raises no change.
				if (!this.columnWidth.Equals( value ))
				{
					this.PrepareModification();

					int old = this.columnWidth;

					this.columnWidth = value;
					this.OnObjectChanged( "ColumnWidth", old );
				}
			}
		}

		/// <summary>
		/// Source type
		/// </summary>
		[Category( "General" )]
		[Description( "Source type" )]
		[Editor( typeof( UIEnumComboEditor ), typeof( UITypeEditor ) )]
		[TypeConverter( typeof( UIEnumTypeConverter ) )]
        [DefaultValue(typeof(TableColumnType), "PulseTriggeredRealTime")]
        public TableColumnType SourceType
		{
			get
			{
				// Read from the parent's property table on each access rather than stored here. If
				// the parent is not an IPropertyTable, the null-conditional yields null. In that
				// case, or when the entry is not a TableColumnType, the getter returns
				// PulseTriggeredRealTime.
				object sourceType = (this.Parent.GetHmiBaseObject( this.Context ) as IPropertyTable)?["SourceType"];

				if (sourceType is TableColumnType)
				{
					return (TableColumnType)sourceType;
				}
				else
				{
					// to avoid designer errors because of no setter
					return (TableColumnType.PulseTriggeredRealTime);
				}
			}
		}

		/// <summary>
		/// Tag for a table column
		/// </summary>
		[Category( "General" )]
		[Description( "Tag for a table column" )]
		[TypeConverter( typeof( HmiTagTypeWithUDTConverter ) )]
		[Editor( typeof( UIObjectPickerEditor ), typeof( UITypeEditor ) )]
		[ApplicableTypes( ".Tag.HmiTag", "UIObjectPickerEditor", "", "UseMultiplexing=0", true, true, ValidationStyle.Lazy )]
		public HmiObjectHandle Tag
		{
			get
			{
				return (this.tag);
			}

			set
			{
				// The same compare, prepare, SetReference, notify sequence is used by Archive and
				// ArchiveEntry. Notifications for these names are suspended while
				// updateObjectChanges is false.
				if (!this.tag.Equals( value ))
				{
					this.PrepareModification();

					HmiObjectHandle old = this.tag;

					this.tag.SetReference( this, value );
					this.OnObjectChanged( "Tag", old );
				}
			}
		}

		/// <summary>
		/// Archive
		/// </summary>
		[Category( "General" )]
		[Description( "Archive" )]
		[TypeConverter( typeof( HmiObjectHandleTypeConverter ) )]
		[Editor( typeof( UIObjectPickerEditor ), typeof( UITypeEditor ) )]
		[ApplicableTypes( ".Logging.HmiDataLog" )]
		public HmiObjectHandle Archive
		{
			get
			{
				return (this.archive);
			}

			set
			{
				if (!this.archive.Equals( value ))
				{
					this.PrepareModification();

					HmiObjectHandle old = this.archive;

					this.archive.SetReference( this, value );
					this.OnObjectChanged( "Archive", old );
				}
			}
		}

		/// <summary>
		/// Tag for Archive entry
		/// </summary>
		[Category( "General" )]
		[Description( "Tag for Archive entry" )]
		[TypeConverter( typeof( HmiObjectHandleTypeConverter ) )]
		[Editor( typeof( UIObjectPickerEditor ), typeof( UITypeEditor ) )]
		[ApplicableTypes( ".Tag.HmiTag", "UIObjectPickerEditor", "", "", true, true, ValidationStyle.Lazy )]
		public HmiObjectHandle ArchiveEntry
		{
			get
			{
				return (this.archiveEntry);
			}

			set
			{
				if (!this.archiveEntry.Equals( value ))
				{
					this.PrepareModification();

					HmiObjectHandle old = this.archiveEntry;

					this.archiveEntry.SetReference( this, value );
					this.OnObjectChanged( "ArchiveEntry", old );
				}
			}
		}

		/// <summary>
		/// Pulse
		/// </summary>
		[Category( "General" )]
		[Description( "Pulse" )]
		[DefaultValue( typeof( decimal ), "1" )]
		[TypeConverter( typeof( DecimalTypeConverter ) )]
		[Editor( typeof( UISpinEditor ), typeof( UITypeEditor ) )]
		[Browsable( false )]
		public decimal Pulse
		{
			get
			{
				// Taken from the parent's property table like SourceType. A missing or non-decimal
				// entry gives 1. The column offers no setter, and DoIsReadonly always reports
				// Pulse as read-only.
				object pulse = (this.Parent.GetHmiBaseObject( this.Context ) as IPropertyTable)?["Pulse"];

				if (pulse is decimal)
				{
					return (decimal)pulse;
				}
				else
				{
					return (Decimal.One);
				}
			}
		}

		/// <summary>
		/// Color to display at runtime for upper limit value
		/// </summary>
		[Category( "General" )]
		[Description( "Color to display at runtime for upper limit value" )]
		[Editor( typeof( UIColorEditor ), typeof( UITypeEditor ) )]
		[DefaultValue( typeof( Color ), "Red" )]
		public Color UpperLimitColor
		{
			get
			{
				return (this.upperLimitColor);
			}

			set
			{
				if (!this.upperLimitColor.Equals( value ))
				{
					this.PrepareModification();

					Color old = this.upperLimitColor;

					this.upperLimitColor = value;
					// Setting the plain color also rebuilds the theme-aware color from it, keeping
					// the pair aligned. Only UpperLimitColor is named in the notification.
					this.upperLimitColorEx = new ComplexColor( new SimpleColor( value ) );
					this.OnObjectChanged( "UpperLimitColor", old );
				}
			}
		}

		/// <summary>
		/// Color to display at runtime for lower limit value
		/// </summary>
		[Category( "General" )]
		[Description( "Color to display at runtime for lower limit value" )]
		[Editor( typeof( UIColorEditor ), typeof( UITypeEditor ) )]
		[DefaultValue( typeof( Color ), "Yellow" )]
		public Color LowerLimitColor
		{
			get
			{
				return (this.lowerLimitColor);
			}

			set
			{
				if (!this.lowerLimitColor.Equals( value ))
				{
					this.PrepareModification();

					Color old = this.lowerLimitColor;

					this.lowerLimitColor = value;
					this.lowerLimitColorEx = new ComplexColor( new SimpleColor( value ) );
					this.OnObjectChanged( "LowerLimitColor", old );
				}
			}
		}

		/// <summary>
		/// Color property for ComplexColor type
		/// </summary>
		[Category( "General" )]
		[Editor( typeof( UIComplexColorEditor ), typeof( UITypeEditor ) )]
		[DefaultValue( typeof( ComplexColor ), "{\"SimpleColor\":{\"ThemeColor\":\"Smart-error\"}}" )]
		[TypeConverter( typeof( ComplexColorToStringConverter ) )]
		[ComplexColorType( ComplexColorType.Both )]
		public ComplexColor UpperLimitColorEx
		{
			get
			{
				// Every read passes the stored object through SetThemeColorValue before returning
				// it, so callers never get the object without that step.
				this.SetThemeColorValue(this.upperLimitColorEx);
				return this.upperLimitColorEx;
			}

			set
			{
				if (!this.upperLimitColorEx.Equals(value))
				{
					this.PrepareModification();

					ComplexColor old = this.upperLimitColorEx;
					this.upperLimitColorEx = value;
					this.SetThemeColorValue(this.upperLimitColorEx);

					// The plain color is derived from the new value through ConvertToColor, so
					// both forms stay aligned. The old ComplexColor is reported.
					this.upperLimitColor = value.ConvertToColor();

					this.OnObjectChanged( "UpperLimitColorEx", old );
				}
			}
		}

		/// <summary>
		/// Lower-limit counterpart of UpperLimitColorEx. Its default theme color name matches the
		/// one set in the constructor, and it follows the same read and write steps.
		/// </summary>
		[Category( "General" )]
		[Editor( typeof( UIComplexColorEditor ), typeof( UITypeEditor ) )]
		[DefaultValue( typeof( ComplexColor ), "{\"SimpleColor\":{\"ThemeColor\":\"Smart-warning-1\"}}" )]
		[TypeConverter( typeof( ComplexColorToStringConverter ) )]
		[ComplexColorType( ComplexColorType.Both )]
		public ComplexColor LowerLimitColorEx
		{
			get
			{
				this.SetThemeColorValue(this.lowerLimitColorEx);
				return this.lowerLimitColorEx;
			}

			set
			{
				if (!this.lowerLimitColorEx.Equals(value))
				{
					this.PrepareModification();

					ComplexColor old = this.lowerLimitColorEx;
					this.lowerLimitColorEx = value;
					this.SetThemeColorValue( this.lowerLimitColorEx );

					this.lowerLimitColor = value.ConvertToColor();

					this.OnObjectChanged( "LowerLimitColorEx", old );
				}
			}
		}

		/// <summary>
		/// The decimal places of the table column.
		/// </summary>
		[Category( "General" )]
		[Description( "The decimal places of the table column." )]
		[Editor( typeof( UIEnumComboEditor ), typeof( UITypeEditor ) )]
		[TypeConverter( typeof( UIEnumTypeConverter ) )]
		[DefaultValue( typeof( Siemens.Welrator.Hmi.Utah.GraphX.DecimailPlaces ), "Auto" )]
		public DecimailPlaces DecimalPlaces
		{	
			get
			{
				return decimalPlaces;
			}

			set
			{
				// DoIsReadonly can also change this value: it resets it to Auto whenever the
				// current tag is not a floating point tag.
				if (!this.decimalPlaces.Equals( value ))
				{
					this.PrepareModification();

					DecimailPlaces old = this.decimalPlaces;

					this.decimalPlaces = value;
					this.OnObjectChanged( "DecimalPlaces", old );
				}
			}
		}

		/// <summary>
		/// Maximal number of columns
		/// </summary>
		[NotScan]
		[Browsable( false )]
		public int MaxNumOfColumns
		{
			get
			{
				// Looked up through GetProxyProperty, which prefers the proxy and falls back to
				// this object's own property access. A null result gives 0, and with 0
				// IsMaxObjects flags every column, because any index is at least 0.
				object oCol = GetProxyProperty( "MaxNrOfColumns" );

				int maxNum = 0;
				if (oCol != null)
				{
					maxNum = Convert.ToInt32( oCol );
				}

				return maxNum;
			}
		}

		/// <summary>
		/// Proxy source type for multiple selection, standalone
		/// </summary>
		[NotScan]
		public TableColumnType ProxySourceType
		{
			get
			{
				// Unlike SourceType, this value comes through the proxy. Null yields
				// PulseTriggeredRealTime, and any other value is unboxed straight to
				// TableColumnType.
				object sourceType = GetProxyProperty( "SourceType" );

				if (sourceType == null)
				{
					return (TableColumnType.PulseTriggeredRealTime);
				}
				else
				{
					return ((TableColumnType)sourceType);
				}
			}
		}

		/// <summary>
		/// View containing the column
		/// </summary>
		[TypeConverter( typeof( HmiObjectHandleTypeConverter ) )]
		public HmiObjectHandle TableView { get; set; }


		/// <summary>
		/// Get print properties
		/// </summary>
		/// <returns>Property string</returns>
		public string GetPrintProperties()
		{
			// Builds text such as "Name (DisplayName=header, ColumnWidth=90, Tag=Speed, Pulse=1.0,
			// UpperLimitColor=Color [Red], LowerLimitColor=Color [Yellow])", with localized labels
			// in place of the property keys.
			string strProp = String.Empty;

			try
			{
				// The cast of the resolved display text throws when the handle does not resolve.
				// The catch below then returns the empty string, because strProp is assigned only
				// after the format succeeds.
				strProp = String.Format( "{0} ({1}={2}, ", Name, GetLocalizedPropertyName( "DisplayName" ), ((IHmiText)DisplayName.GetHmiBaseObject( Context )).Text );
				strProp += String.Format( "{0}={1}, ", GetLocalizedPropertyName( "ColumnWidth" ), ColumnWidth );
				// Source types other than the two handled cases add no source part to the text.
				switch (SourceType)
				{
					case TableColumnType.PulseTriggeredRealTime:
						// The format "0.0" prints the pulse with one decimal digit, for example 1
						// as "1.0" and 2.5 as "2.5".
						strProp += String.Format( "{0}{1}={2:0.0}, ", GetPrintObjectName( "Tag", Tag, ", " ), GetLocalizedPropertyName( "Pulse" ), Pulse );
						break;
					case TableColumnType.Archive:
						strProp += String.Format( "{0}{1}", GetPrintObjectName( "Archive", Archive, ", " ), GetPrintObjectName( "ArchiveEntry", ArchiveEntry, ", " ) );
						break;
				}

				strProp += String.Format( "{0}={1}, {2}={3})", GetLocalizedPropertyName( "UpperLimitColor" ), UpperLimitColor, GetLocalizedPropertyName( "LowerLimitColor" ), LowerLimitColor );
			}
			catch (OutOfMemoryException)
			{
				// Out-of-memory and stack-overflow exceptions are rethrown. Any other exception is
				// swallowed, and whatever text was built up to that point is returned.
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (Exception)
			{
				// no trace only on error continue will be done
			}

			return strProp;
		}

		/// <summary>
		/// UndoState of this HmiObject
		/// </summary>
		[NotScan]
		[NoCompare]
		[Browsable( false )]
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

		#endregion Properties

		#region HmiTableColumn Specifics Properties

		/// <summary>
		/// Source properties for the table column
		/// </summary>
		[Category( "General" )]
		[Description( "Source properties for the table column" )]
		[Editor( typeof( UITableColumnEditor ), typeof( UITypeEditor ) )]
		[TypeConverter( typeof( TableColumnSourceTypeConverter ) )]
		public string SourceProp
		{
			get
			{
				// The getter always returns this placeholder; the setter parses source text typed
				// by the user.
				return "[...]";
			}

			set
			{
				// A null value is ignored; otherwise surrounding whitespace is trimmed before
				// parsing.
				if (value != null)
				{
					value = value.Trim();

					// The parse format depends on SourceType from the parent table. Other source
					// types ignore the value.
					switch (SourceType)
					{
						case TableColumnType.PulseTriggeredRealTime:
						{
							// Pulse mode expects "[name]" with at least one character inside, for
							// example "[Motor.Speed]". Anything shorter than three characters or
							// without brackets is ignored.
							if (value.Length <= 2 ||
								!value.StartsWith( "[" ) ||
								!value.EndsWith( "]" ))
							{
								return;
							}

							// The inner text is trimmed again, so "[ Speed ]" resolves "Speed".
							// Empty dotted segments and leading or trailing dots then reject the
							// value.
							value = value.Substring( 1, value.Length - 2 ).Trim();
							if (value.Contains( ".." ) || value.StartsWith( "." ) || value.EndsWith( "." ))
							{
								// invalid value. "[a..b]", "[a.."], "[..b]", "[.a]" or "[b.]"
								return;
							}

							// Snapshots the current tag and pulse and clears updateObjectChanges,
							// so the Tag assignment below notifies with events suspended.
							// SetTableColumnSourceProperties(true) then announces the difference
							// from the snapshot.
							InitTableColumnSource();
							// The context gives the converter this column as Instance, the Tag
							// property descriptor and this column's IContext.
							TDC myTypeDescriptor = new TDC( this, "Tag" );
							// The name is resolved to a handle in the current UI culture; "as
							// HmiObjectHandle?" gives null for any result that is not a handle.
							HmiObjectHandle? hmiObjectHandle = new HmiObjectHandleTypeConverter( TypeResolver.Tag ).ConvertFrom( myTypeDescriptor, Thread.CurrentThread.CurrentUICulture, value ) as HmiObjectHandle?;

							if (hmiObjectHandle != null)
							{
								this.Tag = hmiObjectHandle.Value;
								SetTableColumnSourceProperties(true);
							}
						}
						break;
						
						case TableColumnType.Archive:
						{
							// Archive mode expects "[log].[entry]", so the value needs at least
							// six characters and the "].[" separator. For example, "[Log1].[Temp]"
							// becomes "Log1].[Temp" after the outer brackets are removed.
							if (value.Length <= 5 ||
								!value.StartsWith( "[" ) ||
								!value.EndsWith( "]" ) ||
								!value.Contains( "].[" ))
							{
								return;
							}

							value = value.Substring( 1, value.Length - 2 );
							// Empty parts are removed before counting. "[].[x]" becomes "].[x",
							// which splits to "" and "x"; after removal only one part is left, so
							// the value is ignored. "[a].[b].[c]" gives three parts and is ignored
							// as well.
							string[] splitArchiveEntry = value.Split( new string[] { "].[" }, StringSplitOptions.RemoveEmptyEntries );

							// exactly one data log part and one archive entry part are expected
							if (splitArchiveEntry.Length != 2)
							{
								return;
							}

							string dataLogString = splitArchiveEntry[0].Trim();
							// A badly dotted part is blanked rather than rejecting the whole
							// value, so the other part can still be applied.
							if (dataLogString.Contains( ".." ) || dataLogString.StartsWith( "." ) || dataLogString.EndsWith( "." ))
							{
								// invalid value
								dataLogString = String.Empty;
							}

							string archiveEntryString = splitArchiveEntry[1].Trim();
							if (archiveEntryString.Contains( ".." ) || archiveEntryString.StartsWith( "." ) || archiveEntryString.EndsWith( "." ))
							{
								// invalid value
								archiveEntryString = String.Empty;
							}

							// Nothing happens when both parts are blank or invalid.
							if ((String.IsNullOrEmpty( dataLogString )) && (String.IsNullOrEmpty( archiveEntryString )))
							{
								return;
							}

							InitTableColumnSource();

							// The change phase runs only if at least one of the two handles
							// resolved and was assigned.
							bool valueChange = false;

							if (!String.IsNullOrEmpty( dataLogString))
							{
								TDC myArchiveTypeDescriptor = new TDC( this, "Archive" );
								HmiObjectHandle? hmiDataLogHandle = new HmiObjectHandleTypeConverter( TypeResolver.DataLog ).ConvertFrom( myArchiveTypeDescriptor, Thread.CurrentThread.CurrentUICulture, dataLogString ) as HmiObjectHandle?;
								if (hmiDataLogHandle != null)
								{
									Archive = hmiDataLogHandle.Value;
									valueChange = true;
								}
							}
		
							if (!String.IsNullOrEmpty( archiveEntryString) )
							{
								TDC myArchiveEntryTypeDescriptor = new TDC( this, "ArchiveEntry" );
								// The archive entry is resolved as a tag, since entries are tags
								// that belong to a data log.
								HmiObjectHandle? hmiArchiveEntryHandle = new HmiObjectHandleTypeConverter( TypeResolver.Tag ).ConvertFrom( myArchiveEntryTypeDescriptor, Thread.CurrentThread.CurrentUICulture, archiveEntryString ) as HmiObjectHandle?;
								if (hmiArchiveEntryHandle != null)
								{
									ArchiveEntry = hmiArchiveEntryHandle.Value;
									valueChange = true;
								}
							}

							if (valueChange)
							{
								SetTableColumnSourceProperties(true);
							}
						}
						break;

						default:
							// do nothing
							break;
					}
				}
			}
		}

		/// <summary>
		/// Column cluster sort index
		/// </summary>
		[Browsable( false )]
		public int SortIndex
		{
			get
			{
				return this.sortIndex;
			}

			set
			{
				// Changes go through the usual prepare and notify pattern; IsMaxObjects relies on
				// this value for ordering.
				if (!this.sortIndex.Equals( value ))
				{
					this.PrepareModification();

					int iOldValue = this.sortIndex;

					this.sortIndex = value;
					this.OnObjectChanged( "SortIndex", iOldValue );
				}
			}
		}

		/// <summary>
		/// Maximal number of instances
		/// </summary>
		[DefaultValue( 50 )]
		public static int MaxNrOfInstances
		{
			get
			{
				return 50;
			}
		}
		
		/// <summary>
		/// Maximal number of columns
		/// </summary>
		[DefaultValue( 8 )]
		public static int MaxNrOfColumns
		{
			get
			{
				// Static limit of 8. It is separate from the instance property MaxNumOfColumns,
				// which reads "MaxNrOfColumns" through the proxy.
				return 8;
			}
		}

		/// <summary>
		/// Maximal length of display name
		/// </summary>
		[DefaultValue( 40 )]
		public static int MaxLenOfDisplayName
		{
			get
			{
				return 40;
			}
		}

		#endregion HmiTableColumn Specifics Properties

		#region Methods

		/// <summary>
		/// Returns the property value
		/// </summary>
		/// <param name="name">Property name</param>
		/// <returns>Property value</returns>
		public string GetLocalizedPropertyName( string name )
		{
			string localizedName = null;

			// The resource key is the property name with "_Name" appended, for example
			// "ColumnWidth_Name".
			string resourceKey = name + "_Name";
			ResourceManager rm = new ResourceManager( typeof( HmiTableColumn ) );
			try
			{
				try
				{
					// The ResourceManager member is asked first, and a
					// MissingManifestResourceException from it is swallowed. The lookup below in
					// this type's own resources then supplies the value that is returned, whatever
					// this first lookup produced.
					localizedName = ResourceManager?.GetString( resourceKey );
				}
				catch (MissingManifestResourceException)
				{
					// the manager has no resources: the own type is asked below
				}
				localizedName = rm.GetString( resourceKey );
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
			{
				// no trace only on error continue will be done
			}

			// A missing key or a swallowed exception gives an empty string, never null, so callers
			// can concatenate the result directly.
			return (localizedName ?? String.Empty);
		}

		/// <summary>
		/// Returns the table column source as string
		/// </summary>
		/// <returns>Source as string</returns>
		public string GetColumnSourceInfoText()
		{
			// Placeholders kept when a handle is empty or does not resolve. For example, an
			// archive without an entry prints "[Log1].[...]".
			string tagString = "...";
			string archiveString = "...";

			// Mode comes from the proxy here, while the SourceProp setter parses according to the
			// parent's SourceType.
			switch (ProxySourceType)
			{
				case TableColumnType.PulseTriggeredRealTime:
				{
					if (!this.Tag.IsEmpty)
					{
						IHmiObject tagObject = this.Tag.GetHmiObject( this.Context );
						IHmiTag tag = tagObject?.BaseHmiObject as IHmiTag;
						// For a structure element at any nesting depth, the technological name
						// without folder replaces the plain object name.
						if (tag != null && tag.IsStructureElementRecursive)
						{
							// For display as a structure element, make sure it contains the full path
							// including the names of the parent structures (no matter whether
							// the containing tag is further nested in folders or not)
							tagString = tag.GetTechnologicalNameWithoutFolder();
						}
						else if (tagObject != null)
						{
							tagString = tagObject.Name;
						}
					}
					return ("[" + tagString + "]");
				}

				case TableColumnType.Archive:
				{
					if (!this.Archive.IsEmpty)
					{
						IHmiObject archiveObject = this.Archive.GetHmiObject( this.Context );
						if (archiveObject != null)
						{
							archiveString = archiveObject.Name;
						}
					}

					if (!this.ArchiveEntry.IsEmpty)
					{
						IHmiObject archiveEntryObject = this.ArchiveEntry.GetHmiObject( this.Context );
						if (archiveEntryObject != null)
						{
							tagString = archiveEntryObject.Name;
						}
					}
					return ("[" + archiveString + "].[" + tagString + "]");
				}
			}

			// Any other source type prints only the placeholder.
			return ("[...]");
		}

		/// <summary>
		/// Init table column source
		/// </summary>
		public void InitTableColumnSource()
		{
			// Stays false until SetTableColumnSourceProperties resets it, so source setters called
			// in between notify with events suspended.
			this.updateObjectChanges = false;

			// Only the pair that belongs to the current mode is snapshotted; the other mode's
			// fields keep older values.
			if (ProxySourceType == TableColumnType.Archive)
			{
				this.columnSource.Archive = this.Archive;
				this.columnSource.ArchiveEntry = this.ArchiveEntry;
			}
			else
			{
				this.columnSource.Tag = Tag;
				this.columnSource.Pulse = Pulse;
			}
		}

		/// <summary>
		/// Update settings for column source
		/// </summary>
		/// <param name="replace">Flag replacement needed</param>
		public void SetTableColumnSourceProperties(bool replace)
		{
			// With replace false, the snapshot is copied back through the setters while
			// notifications are suspended. With replace true, every difference from the snapshot
			// is announced, with the snapshot value as the old value.
			this.updateObjectChanges = replace;

			try
			{
				if (!replace)
				{
					if (ProxySourceType == TableColumnType.Archive)
					{
						this.Archive = this.columnSource.Archive;
						this.ArchiveEntry = this.columnSource.ArchiveEntry;
					}
					else
					{
						this.Tag = this.columnSource.Tag;
					}
				}
				else
				{
					if (ProxySourceType == TableColumnType.Archive)
					{
						if (!this.Archive.Equals( this.columnSource.Archive ))
						{
							// Raised only when the current handle differs from the snapshot taken
							// by InitTableColumnSource.
							this.OnObjectChanged( "Archive", this.columnSource.Archive );
						}

						if (!this.ArchiveEntry.Equals( this.columnSource.ArchiveEntry ))
						{
							this.OnObjectChanged( "ArchiveEntry", this.columnSource.ArchiveEntry );
						}
					}
					else
					{
						if (!this.Tag.Equals( this.columnSource.Tag ))
						{
							this.OnObjectChanged( "Tag", this.columnSource.Tag );
						}

						// Pulse comes from the parent, so it differs from the snapshot only if the
						// parent's value changed in between.
						if (this.Pulse != this.columnSource.Pulse)
						{
							this.OnObjectChanged( "Pulse", this.columnSource.Pulse );
						}
					}
				}
			}
			finally
			{
				// Restored to true in both modes, even when a setter or a notification throws.
				this.updateObjectChanges = true;
			}
		}

		internal object GetProxyProperty( string propertyName )
		{
			// The proxy's value is used only when it reports Querried. Otherwise, or when the
			// proxy lacks IPropertyAccess, the value comes from this object's own indexer.
			PropertyResults pr = PropertyResults.NoSuchProperty;
			IPropertyAccess ipr = Proxy as IPropertyAccess;
			if (ipr != null)
			{
				object val = ipr.GetProperty( propertyName, out pr );
				if (PropertyResults.Querried == pr)
				{
					return (val);
				}
			}

			return (((IPropertyAccess)this)[propertyName]);
		}

		#endregion

		#region Serialization Interface

		/// <summary>
		/// Gets sets the properties of this class.
		/// </summary>
		[NotScan]
		[Browsable( false )]
		public override IHmiPersistObject Properties
		{
			get
			{
				// Starts from the base data and adds each field under its property name; TableView
				// is saved alongside.
				IHmiPersistObject data = base.Properties;

				data["DisplayName"] = this.displayName;
				data["Tag"] = this.tag;
				data["ArchiveEntry"] = this.archiveEntry;
				data["Archive"] = this.archive;
				data["UpperLimitColor"] = this.upperLimitColor;
				data["LowerLimitColor"] = this.lowerLimitColor;
				data["UpperLimitColorEx"] = this.upperLimitColorEx;
				data["LowerLimitColorEx"] = this.lowerLimitColorEx;
				data["DecimalPlaces"] = this.decimalPlaces;
				data["ColumnWidth"] = this.columnWidth;
				data["SortIndex"] = this.sortIndex;
				data["TableView"] = TableView;

				return data;
			}
			set
			{
				base.Properties = value;

				// Restoring writes the fields directly: there is no PrepareModification, no
				// SetReference and no notification. Each key is cast to its field type, so the
				// stored values must have those types.
				this.displayName = (HmiObjectHandle)value["DisplayName"];
				this.tag = (HmiObjectHandle)value["Tag"];
				this.archive = (HmiObjectHandle)value["Archive"];
				this.archiveEntry = (HmiObjectHandle)value["ArchiveEntry"];
				this.upperLimitColor = (Color)value["UpperLimitColor"];
				this.lowerLimitColor = (Color)value["LowerLimitColor"];
				this.upperLimitColorEx = (ComplexColor)value["UpperLimitColorEx"];
				this.lowerLimitColorEx = (ComplexColor)value["LowerLimitColorEx"];
				this.decimalPlaces = (DecimailPlaces)value["DecimalPlaces"];
				this.columnWidth = (int)value["ColumnWidth"];
				this.sortIndex = (int)value["SortIndex"];
				TableView = (HmiObjectHandle)value["TableView"];
				// Called only after every key has been read.
				value.FreeAdditionalProperties();
			}
		}

		#endregion Serialization Interface

		#region Overrides

		/// <summary>
		/// HmiObject was changed
		/// </summary>
		/// <param name="propertyName">Propetry name</param>
		/// <param name="oldValue">Old property value</param>
		protected override void OnObjectChanged( string propertyName, object oldValue )
		{
			// For the four source-related names, events are suspended around the base call, but
			// only when they are not already suspended and updateObjectChanges is false. For
			// example, after InitTableColumnSource, an assignment to Tag reaches the base
			// notification with events suspended.
			bool resume = false;
			try
			{
				// changes in dialog should not updated changes
				if (!EventsSuspended &&
					(propertyName == "Archive" || propertyName == "ArchiveEntry" ||
					 propertyName == "Tag" || propertyName == "Pulse"))
				{
					if (!updateObjectChanges)
					{
						this.SuspendEvents();
						resume = true;
					}
				}

				base.OnObjectChanged( propertyName, oldValue );
			}
			finally
			{
				if (resume)
				{
					// Events are resumed only if this call suspended them, so a suspension made by
					// a caller is left intact.
					ResumeEvents();
				}
			}
		}

		/// <summary>
		/// React if a child object was changed
		/// </summary>
		/// <param name="child">Child object</param>
		/// <param name="args">Argument of child changed</param>
		/// <param name="pendingNotifications">Pending notifications</param>
		protected override void DoOnChildObjectChanged( object child, ObjectChangedEventArgs args, int pendingNotifications )
		{
			IHmiText childText = child as IHmiText;

			// Only changes to the text this column's DisplayName refers to are forwarded, and
			// deletions are excluded. They are re-raised as a DisplayName property change with a
			// null old value.
			if (childText != null &&
				childText.Handle == this.DisplayName &&
				args.PropertyName != "Deleted")
			{
				OnObjectChanged( AffectedCategories.Property, "DisplayName", null );
			}
		}

		/// <summary>
		/// Set Deleted state
		/// </summary>
		/// <param name="set">New state</param>
		protected override void InternalSetDeleted( bool set )
		{
			// update reference counter
			if (!set)
			{
				// Deletes and undeletes are reference counted. Two deletes bring the counter to 2.
				// The first undelete brings it to 1 and the column still reports deleted; the
				// second brings it to 0 and passes the undelete on. An undelete at 0 passes false
				// straight through.
				if (this.deletedCounter > 0)
				{
					// handle not deleted
					this.deletedCounter--;
					set = this.deletedCounter > 0; // pretend to be still deleted till last handle is undeleted
				}
			}
			else
			{
				// handle deleted
				this.deletedCounter++;
			}

			base.InternalSetDeleted( set );
		}

		/// <summary>
		/// Filter to validate column properties
		/// </summary>
		/// <param name="propertyName">Name of the property to validate</param>
		/// <param name="applicableType">ApplicationType refered to by the property</param>
		/// <returns></returns>
		protected override IHmiObjectMemberSelector DoAdditionalFilterEx( string propertyName, Type applicableType )
		{
			// No filter is added for an empty name, for non-tag target types, or when no tag
			// manager can be found.
			if (string.Empty == propertyName ||
				!TypeResolver.IsTag( applicableType ) ||
				TagManager == null)
			{
				return null;
			}

			IHmiObjectMemberSelector tagSelector = null;
			switch (propertyName)
			{
				case "Tag":
					// Offers only tags with an accepted data type. The no-multiplexing filter is
					// added only in pulse mode.
					tagSelector = TagManager.BuildDataTypeSelector( ValidDataTypes );

					// multiplexing is not allowed for the tag of a pulse triggered column
					if (ProxySourceType == TableColumnType.PulseTriggeredRealTime &&
						tagSelector != null)
					{
						tagSelector.AddFilter( TagManager.GetDefaultSelector( DefaultTagSelectors.NoMultiplexing ) );
					}

					break;

				case "ArchiveEntry":
					// Archive entries always exclude multiplexed tags. On legacy devices they are
					// further limited to tags of the chosen data log, matched by Archive.Id.
					tagSelector = TagManager.BuildDataTypeSelector( ValidDataTypes );

					if (tagSelector != null)
					{
						tagSelector.AddFilter( TagManager.GetDefaultSelector( DefaultTagSelectors.NoMultiplexing ) );

						// no filter for Archive with DeviceGeneration GenericPC
						if (DeviceGeneration == DeviceGeneration.LegacyDevice)
						{
							tagSelector.AddFilter( new DataLogIdFilter( this.Archive.Id ) );
						}
					}
					break;

				default:
					// nothing to do - no filter necessary
					break;
			}

			// Properties other than Tag and ArchiveEntry get no extra filter.
			return tagSelector;
		}

		/// <summary>
		/// Returns read only state
		/// </summary>
		/// <param name="propertyName">Property name</param>
		/// <returns>True, if property is read only</returns>
		protected override bool DoIsReadonly( string propertyName )
		{
			// A base read-only result always wins; the switch below can only add read-only cases.
			bool isReadonly = base.DoIsReadonly( propertyName );

			if (isReadonly || propertyName == String.Empty)
			{
				return isReadonly;
			}

            switch (propertyName)
			{
				case "Tag":
					// The tag cannot be edited while the column shows archive data.
					isReadonly = ProxySourceType == TableColumnType.Archive;
					break;

				case "Pulse":
					// Pulse is always read-only on the column; its value comes from the parent
					// table.
					isReadonly = true;
					break;

				case "DecimalPlaces":
					// The tag checked is the archive entry in archive mode and the tag otherwise.
					// An empty or unresolved handle counts as not floating point.
					IHmiTag myTag = GetHmiTag(ProxySourceType == TableColumnType.Archive ? this.ArchiveEntry : this.Tag);
					bool isFloatingPointTag = IsFloatingPointTag(myTag);
					if (!isFloatingPointTag)
					{
						// Resets decimal places when the tag is no floating point tag
						this.DecimalPlaces = DecimailPlaces.Auto;
					}
					isReadonly = !isFloatingPointTag;
					break;

				case "UpperLimitColor":
				case "LowerLimitColor":
				case "UpperLimitColorEx":
				case "LowerLimitColorEx":
					// Both plain and theme-aware limit colors are locked in archive mode.
					isReadonly = ProxySourceType == TableColumnType.Archive;
                    break;
			}

			return isReadonly;
		}

		/// <summary>
		/// Valid state of this HmiObject
		/// </summary>
		/// <param name="propertyName">Name of the property to validate</param>
		/// <param name="raw">Get raw value during validation</param>
		/// <param name="invalidReason">Invalid reason</param>
		/// <param name="bReasonRequested">Demanded Reason of the validation true => error message required </param>
		/// <returns>True if property vale is valid, false else</returns>
		protected override bool DoIsValid( string propertyName, bool raw, bool bReasonRequested, out MultiLanguageStringData invalidReason )
		{
			// The base validation runs first; the local checks run only if it passes.
			if (base.DoIsValid( propertyName, raw, bReasonRequested, out invalidReason ))
			{
				// we can validated the object only with a full initialized property
				if (IsMaxObjects || String.IsNullOrWhiteSpace(propertyName))
				{
					// Columns beyond the allowed count are invalid for every property. With a
					// limit of 8, the ninth column by SortIndex has index 8 and fails here. A
					// blank property name also fails.
					return (false);
				}

				// The current value is read through the property indexer and validated by the
				// value overload. bReasonRequested selects the ReasonRequested scenario.
				object valueToValidate = ((IPropertyAccess)(this))[propertyName];

				return (DoIsValid( propertyName, valueToValidate, out invalidReason, bReasonRequested ? ValidationScenario.ReasonRequested : ValidationScenario.Default ));
			}
			else
			{
				return (false);
			}
		}

		/// <summary>
		/// Valid state of the passed value of the HmiObject's property
		/// </summary>
		/// <param name="propertyName">Name of the property to validate</param>
		/// <param name="valueToValidate">actual value to validate</param>
		/// <param name="invalidReason">Invalid reason</param>
		/// <param name="reason">validation scenario (General, MustStart etc.)</param>
		/// <returns>True if property vale is valid, false else</returns>
		protected override bool DoIsValid( string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			// Archive, ArchiveEntry, Tag and SourceProp get dedicated checks. Every other property
			// uses the base check, with its message wrapped for the scenario.
			switch (propertyName)
			{
				case "Archive":
					return (IsArchiveValueValid( (HmiObjectHandle)valueToValidate, out invalidReason, reason ));
				
				case "ArchiveEntry":
					return (IsArchiveEntryValueValid( (HmiObjectHandle)valueToValidate, out invalidReason, reason ));

				case "Tag":
					return (IsTagValueValid( (HmiObjectHandle)valueToValidate, out invalidReason, reason ));

				case "SourceProp":
					// SourceProp validates the current handles and pulse; the passed value is not
					// used.
					return (IsSourcePropValid( out invalidReason, reason ));

				default:
					if (!base.DoIsValid( propertyName, valueToValidate, out invalidReason, reason ))
					{
						invalidReason = WrapMessageForReason( propertyName, invalidReason, reason );
						return (false);
					}
					break;
			}

			return (true);
		}

		/// <summary>
		/// Method to copy properties from one HmiObject to another of the same type
		/// </summary>
		/// <param name="source">IFunction to copy from</param>
		/// <param name="initData">properties</param>
		/// <param name="copier">Copier object (dictionary) to resolve references</param>
		public override void CopyProperties( IHmiObject source, IDictionary initData, ICopier copier )
		{
			// A copy scenario is determined only for a source of the same type in a project whose
			// target is RunTiMe. Otherwise it stays None and no new text is made.
			CopyScenarios action = CopyScenarios.None;

			if (source != null && this.HmiType == source.HmiType &&
				this.Context != null && this.Context.ProjectTarget == ProjectTargets.RunTiMe)
			{
				action = GetCopyScenario( source, copier );
			}


			// invoking base CopyProperties
			base.CopyProperties( source, initData, copier );

			// A normal copy creates a fresh single-line text owned by this column and points
			// DisplayName at it, so the copy does not share the source column's header text.
			if (action == CopyScenarios.NormalCopy)
			{
				ListDictionary properties = new ListDictionary();
				properties.Add( "isMultiline", false );
				IHmiObject hmiText = this.TextManager.CreateHmiObject( this.Handle, string.Empty, properties );
				if (hmiText != null)
				{
					this.DisplayName = hmiText.Handle;
				}
			}
		}

		/// <summary>
		/// Gets called after the HmiObject was loaded (after deserialization
		/// or by creating). 
		/// This method can be used for example to check the database consistency.
		/// </summary>
		/// <param name="firstTime">First time loaded</param>
		public override void ObjectLoaded( bool firstTime )
		{
			base.ObjectLoaded( firstTime );

			// Subscribes to the parent's change event on the first load of a non-prototype column,
			// so that SourceType changes clear the unused handles.
			if (firstTime && !this.Prototype)
			{
				((IHmiObjectEvents)this.Parent.GetHmiBaseObject( this.Context )).ObjectChangedEvent += OnTableViewObjectChanged;
			}
		}

		/// <summary>
		/// Called when the HmiObject is
		///     newly created
		///     undeleted or copied and becomes part of the project.
		/// </summary>
		public override void ObjectCreated()
		{
			base.ObjectCreated();

			// Newly created or undeleted columns subscribe the same way. The limit color pair is
			// then aligned through SyncLimitationColor.
			if (!this.Prototype )
			{
				((IHmiObjectEvents)this.Parent.GetHmiBaseObject( this.Context )).ObjectChangedEvent += OnTableViewObjectChanged;
			}

			// Sync the new UI properties 
			this.SyncLimitationColor();
		}

		/// <summary>
		/// Triggers the clean up of unnecessary data, e.g. when undeleting
		/// objects.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();

			// Destroy and Delete remove the subscription added by ObjectLoaded, ObjectCreated or
			// UnDelete.
			if (!this.Prototype)
			{
				((IHmiObjectEvents)this.Parent.GetHmiBaseObject( this.Context )).ObjectChangedEvent -= OnTableViewObjectChanged;
			}
		}

		/// <summary>
		/// Delete this HmiObject and all its content
		/// </summary>
		/// <param name="root">Root of delete operation</param>
		public override void Delete( bool root )
		{
			base.Delete( root );

			if (!this.Prototype)
			{
				((IHmiObjectEvents)this.Parent.GetHmiBaseObject( this.Context )).ObjectChangedEvent -= OnTableViewObjectChanged;
			}
		}

		/// <summary>
		/// UnDelete this deleted HmiObject and all its content
		/// </summary>
		/// <param name="root">Root of undelete operation</param>
		public override void UnDelete( bool root )
		{
			// After the base undelete the column resubscribes, without a prototype check. It then
			// clears the handles that do not fit the parent's current SourceType, which must be a
			// TableColumnType.
			base.UnDelete( root );

			((IHmiObjectEvents)this.Parent.GetHmiBaseObject( this.Context )).ObjectChangedEvent += OnTableViewObjectChanged;

			InitializeTagProperties( (TableColumnType)((IPropertyTable)this.Parent.GetHmiBaseObject( this.Context ))["SourceType"] );
		}

		/// <summary>
		/// React if a referred object was changed
		/// </summary>
		/// <param name="sender">Referred object</param>
		/// <param name="args">Argument of the change</param>
		/// <param name="pendingNotifications">Pending notifications</param>
		protected override void DoOnReferredObjectChanged( object sender, ObjectChangedEventArgs args, int pendingNotifications )
		{
			// Only tags and data logs are passed on to ReferredObjectChanged; other referred
			// objects and null arguments are ignored.
			if (args != null)
			{
				IHmiObject refObject = sender as IHmiObject;
				if (refObject != null)
				{
					if (TypeResolver.IsTag( refObject.HmiType ) ||
						TypeResolver.IsDataLog( refObject.HmiType ))
					{
						ReferredObjectChanged( refObject, args, pendingNotifications );
					}
				}
			}
		}

		#endregion Overrides

		#region Private Methods

		/// <summary>
		/// Sync the limitation color when restore from legacy project
		/// </summary>
		private void SyncLimitationColor()
		{
			// On legacy devices the plain colors win and the theme-aware ones are rebuilt from
			// them. Otherwise the theme-aware colors win and the plain ones are derived. Fields
			// are written directly, so no change is raised.
			if (DeviceGeneration == DeviceGeneration.LegacyDevice)
			{
				// Legacy Device
				this.upperLimitColorEx = new ComplexColor(new SimpleColor(this.upperLimitColor));
				this.lowerLimitColorEx = new ComplexColor(new SimpleColor(this.lowerLimitColor));
			}
			else
			{
				// Generic UI, sync ComplexColor to Color
				this.SetThemeColorValue(this.upperLimitColorEx);
				this.SetThemeColorValue(this.lowerLimitColorEx);
				this.upperLimitColor = this.upperLimitColorEx.ConvertToColor();
				this.lowerLimitColor = this.lowerLimitColorEx.ConvertToColor();
			}
		}

		private ITextManager TextManager
		{
			get
			{
				// Resolved from the ManagerHost on first use and cached; while ManagerHost is
				// null, the property returns null and retries on the next call.
				if (this.textManager == null && this.ManagerHost != null)
				{
					this.textManager = this.ManagerHost[TypeResolver.TextObject] as ITextManager;
				}

				return this.textManager;
			}
		}

		private void OnTableViewObjectChanged( object sender, ObjectChangedEventArgs e )
		{
			// Only SourceType changes matter. The new type is read back from the parent, and the
			// handles of the other mode are cleared.
			if (e.PropertyName == "SourceType")
			{
				InitializeTagProperties( (TableColumnType)((IPropertyTable)this.Parent.GetHmiBaseObject( this.Context ))["SourceType"] );
			}
		}

		private Siemens.Welrator.Hmi.Utah.Tag.IHmiTagManager TagManager
		{
			get
			{
				// The null-conditional keeps this safe from a missing ManagerHost; a null lookup
				// is retried on the next access.
				if (this.tagManager == null)
				{
					this.tagManager = ManagerHost?[TypeResolver.Tag] as Siemens.Welrator.Hmi.Utah.Tag.IHmiTagManager;
				}

				return (this.tagManager);
			}
		}

		private void InitializeTagProperties( TableColumnType tType )
		{
			// Switching to Archive empties Tag; any other type empties Archive and ArchiveEntry.
			// The assignments go through the setters, so each cleared handle raises a change.
			if (tType == TableColumnType.Archive)
			{
				this.Tag = HmiObjectHandle.Empty;
			}
			else
			{
				this.Archive = HmiObjectHandle.Empty;
				this.ArchiveEntry = HmiObjectHandle.Empty;
			}
		}

		private string GetPrintObjectName( string propName, HmiObjectHandle handle, string additionalString )
		{
			// Produces text like "Tag=Speed, ". An unresolved handle shows the localized
			// "Undefined" label instead of the name.
			string target = GetLocalizedPropertyName( propName ) + "=";
			IHmiObject hmiObject = handle.GetHmiObject( this.Context );
			if (hmiObject != null)
			{
				target += hmiObject.BaseHmiObject.Name + additionalString;
			}
			else
			{
				target += GetLocalizedPropertyName( "Undefined" ) + additionalString;
			}

			return target;
		}

		private bool IsMaxObjects
		{
			get
			{
				// False without a manager, so the column-limit check only applies to columns that
				// have a manager.
				bool result = false;
				if (this.Manager != null)
				{

					// nested selector
					MemberSelector selector = ParentSelector.Create( this.PersistObject.Parent, "SortIndex ASC" );
					// Siblings under the same persisted parent are sorted by SortIndex ascending,
					// and this column's zero-based position is compared with the limit. With a
					// limit of 8, positions 0 to 7 pass and position 8 onward is over the limit.
					int indexOfObject = ((IHmiObjectManagerDataAccess)this.Manager).IndexOfObject( selector, this.Id );
					if (indexOfObject >= MaxNumOfColumns)
					{
						result = true;
					}
				}

				return result;
			}
		}

		private bool IsStructureTag( IHmiTag hmiTag )
		{
			bool isStruct = false;
			// The answer comes from the data type object of the tag's base object. It is false
			// when that object or its info service cannot be resolved.
			IDataTypeInfoService dataTypeInfoService = GetDataTypeInfoService( (IHmiTag)hmiTag.BaseHmiObject );
			if (dataTypeInfoService != null)
			{
				isStruct = dataTypeInfoService.IsStructure();
			}

			return isStruct;
		}

		private bool IsMultiplexTag( IHmiTag hmiTag )
		{
			// A null tag counts as not multiplexed.
			return (hmiTag != null && hmiTag.UseMultiplexing);
		}

		private int TagArrayCount( IHmiTag hmiTag )
		{
			// A null tag yields an array count of 0, which the array count check accepts.
			if (hmiTag != null)
			{
				return hmiTag.ArrayCount;
			}
			else
			{
				return (0);
			}
		}

		private bool IsFloatingPointTag(IHmiTag hmiTag)
		{
			// Unlike GetDataTypeInfoService, this asks the tag itself as a service provider. Only
			// Float and Double return true, and a null tag returns false.
			IServiceProvider serviceProvider = hmiTag as IServiceProvider;
			if (serviceProvider != null)
			{
				IDataTypeInfoService dataTypeInfoService = serviceProvider.GetService( typeof( IDataTypeInfoService ) ) as IDataTypeInfoService;
				if (dataTypeInfoService != null)
				{
					InternalDataTypes type = (InternalDataTypes)dataTypeInfoService.InternalDataType;
					if ((type == InternalDataTypes.Float) ||
						(type == InternalDataTypes.Double))
					{
						return (true);
					}
				}
			}

			return false;
		}

		private IHmiTag GetHmiTag( HmiObjectHandle tagHandle )
		{
			IHmiTag hmiTag = null;
			// Returns null for an empty handle or one that does not resolve; otherwise the base
			// object as a tag.
			if (!tagHandle.IsEmpty)
			{
				IHmiObject hmiTagObj = tagHandle.GetHmiObject( this.Context );

				if (hmiTagObj != null)
				{
					hmiTag = hmiTagObj.BaseHmiObject as IHmiTag;
				}
			}
			return hmiTag;
		}

        private IDataTypeInfoService GetDataTypeInfoService(IHmiTag hmiTag)
		{
			IDataTypeInfoService dataTypeInfoService = null;
			if (hmiTag != null)
			{
				// Goes through the tag's DataType handle to the data type object and uses that
				// object as the info service.
				IHmiObject dataTypeObject = hmiTag.DataType.GetHmiObject( this.Context );
				if (dataTypeObject != null)
				{
					dataTypeInfoService = dataTypeObject.BaseHmiObject as IDataTypeInfoService;
				}
			}

			return (dataTypeInfoService);
		}

		private bool IsValidDataType( IHmiTag hmiTag, DataType enumDataType, out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			invalidReason = null;

			// Valid only when the data type object resolves and its internal type is in
			// ValidDataTypes; an unresolved data type fails.
			IDataTypeInfoService dataTypeInfoService = GetDataTypeInfoService( (IHmiTag)hmiTag.BaseHmiObject );
            if (dataTypeInfoService != null && ValidDataTypes.Contains((InternalDataTypes)dataTypeInfoService.InternalDataType))
			{
				return (true);
			}

			// A reason is built only when the scenario has the MustBeValid flag. Otherwise the
			// result is false with a null reason. Archive entries get a message that includes the
			// tag name.
			if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
			{
				if (enumDataType == DataType.ArchiveEntry)
				{
					invalidReason = WrapMessageForReason( "ArchiveEntry", new MultiLanguageStringData( "InvalidMessage_ArchiveEntryInvalidDataType", typeof( HmiTableColumn ), hmiTag.Name ), reason );
				}
				else
				{
					invalidReason = WrapMessageForReason( "Tag", new MultiLanguageStringData( "Invalid_ValueType", TypeResolver.Tag ), reason );
				}
			}
			return false;
		}

		private bool IsSourcePropValid( out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			// The && operator short-circuits, so the second check runs only if the first passes.
			// invalidReason therefore comes from whichever check ran last.
			switch (ProxySourceType)
			{
				case TableColumnType.Archive:
					{
						return (IsArchiveValueValid( Archive, out invalidReason, reason ) &&
								IsArchiveEntryValueValid( ArchiveEntry, out invalidReason, reason ));
					}

				case TableColumnType.PulseTriggeredRealTime:
					{
						return (IsTagValueValid( Tag, out invalidReason, reason ) &&
								IsPulseValid( Pulse, out invalidReason, reason ));
					}
			}

			// Any other source type is valid with no reason.
			invalidReason = null;
			return (true);
		}

		private bool IsTagValueValid( HmiObjectHandle validateHandle, out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			// The tag is checked only in pulse mode; in archive mode any tag value is valid.
			// Checks run in order: base, resolvable, array, multiplexing, legacy structure, array
			// count, data type.
			if (ProxySourceType == TableColumnType.PulseTriggeredRealTime)
			{
				if (!base.DoIsValid( "Tag", validateHandle, out invalidReason, reason ))
				{
					invalidReason = WrapMessageForReason( "Tag", invalidReason, reason );
					return (false);
				}

				IHmiTag hmiTag = GetHmiTag( validateHandle );
				if (hmiTag == null)
				{
					if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
					{
						invalidReason = WrapMessageForReason( "Tag", new MultiLanguageStringData( "InvalidMessage_TagCannotBeEmpty", typeof( HmiTableColumn ) ), reason );
					}
					return (false);
				}

				// validate array
				if (hmiTag.IsArray || (hmiTag.Parent.GetHmiBaseObject( Context ) is IHmiTag arrayTag && arrayTag.IsArray && !arrayTag.IsStructure))
				{
					// Rejects array tags and elements of arrays that are not structures. An
					// element of an array of structures passes this check.
					if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
					{
						invalidReason = WrapMessageForReason( "Tag", new MultiLanguageStringData( "InvalidMessage_ArrayTagsNotSupported", typeof( HmiTableColumn ) ), reason );
					}
					return (false);
				}

				// validate multiplexing
				if (IsMultiplexTag( hmiTag ))
				{
					if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
					{
						invalidReason = WrapMessageForReason( "Tag", new MultiLanguageStringData( "InvalidMessage_MultiplexTagsNotSupported", typeof( HmiTableColumn ), hmiTag.Name ), reason );
					}
					return false;
				}

				// validate structures
				if (DeviceGeneration == DeviceGeneration.LegacyDevice)
				{
					if ((hmiTag.IsStructureElement || (hmiTag.IsStructure)))
					{
						// Structures and structure elements are rejected only for legacy devices.
						invalidReason = WrapMessageForReason( "Tag", new MultiLanguageStringData( "InvalidMessage_StructureTagsNotSupported", typeof( HmiTableColumn ), hmiTag.Name ), reason );
						return false;
					}
				}

				// validate array count
				if (ProxySourceType == TableColumnType.PulseTriggeredRealTime)
				{
					// An array count of 0 or 1 passes; 2 or more fails.
					if (TagArrayCount( hmiTag ) > 1)
					{
						if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
						{
							invalidReason = WrapMessageForReason( "Tag", new MultiLanguageStringData( "Invalid_Array", TypeResolver.Tag ), reason );
						}
						return false;
					}
					// The data type check decides the final result once every earlier check has
					// passed.
					return IsValidDataType( hmiTag, DataType.Numerical, out invalidReason, reason );
				}
			}

			invalidReason = null;
			return (true);
		}

		private bool IsArchiveEntryValueValid( HmiObjectHandle validateHandle, out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			// The archive entry is checked only in archive mode. The order is base, resolvable,
			// legacy structure, multiplexing, data type, then data log membership.
			if (ProxySourceType == TableColumnType.Archive)
			{
				if (!base.DoIsValid( "ArchiveEntry", validateHandle, out invalidReason, reason ))
				{
					invalidReason = WrapMessageForReason( "ArchiveEntry", invalidReason, reason );
					return (false);
				}

				IHmiTag hmiTag = GetHmiTag( validateHandle );
				if (hmiTag == null)
				{
					if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
					{
						invalidReason = WrapMessageForReason( "ArchiveEntry", new MultiLanguageStringData( "InvalidMessage_ArchiveEntryCannotBeEmpty", typeof( HmiTableColumn ) ), reason );
					}
					return (false);
				}

				// validate structure
				if (DeviceGeneration == DeviceGeneration.LegacyDevice)
				{
					if (hmiTag.IsStructureElement || hmiTag.IsStructure)
					{
						if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
						{
							invalidReason = WrapMessageForReason( "ArchiveEntry", new MultiLanguageStringData( "InvalidMessage_ArchiveEntryNoStructureTag", typeof( HmiTableColumn ), hmiTag.Name ), reason );
						}
						return (false);
					}
				}

				// validate multiplex
				if (IsMultiplexTag( hmiTag ))
				{
					if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
					{
						invalidReason = WrapMessageForReason( "ArchiveEntry", new MultiLanguageStringData( "InvalidMessage_ArchiveEntryNoMultiplexTag", typeof( HmiTableColumn ), hmiTag.Name ), reason );
					}
					return (false);
				}

				if (!IsValidDataType( hmiTag, DataType.ArchiveEntry, out invalidReason, reason ))
				{
					return (false);
				}

				// validate DataLog tag
				if (!Archive.IsEmpty)
				{
					// When a data log is chosen, the entry's DataLog must be that same log; with
					// an empty Archive any log is accepted. The message names the tag and the log,
					// or an empty string if the log does not resolve.
					if (hmiTag.DataLog != Archive)
					{
						if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
						{
							invalidReason = WrapMessageForReason( "ArchiveEntry", new MultiLanguageStringData( "InvalidMessage_ArchiveEntryInvalid", typeof( HmiTableColumn ), hmiTag.Name, Archive.GetHmiObject( this.Context )?.Name ?? String.Empty ), reason );
						}
						return (false);
					}
				}
			}

			invalidReason = null;
			return (true);
		}

		private bool IsArchiveValueValid( HmiObjectHandle validateHandle, out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			invalidReason = null;
			bool valid = true;

			// After base and resolvability checks, all columns of the same parent must use one
			// data log.
			if (ProxySourceType == TableColumnType.Archive)
			{
				if (!base.DoIsValid( "Archive", validateHandle, out invalidReason, reason ))
				{
					invalidReason = WrapMessageForReason( "Archive", invalidReason, reason );
					return (false);
				}

				IHmiObject archiveObject = validateHandle.GetHmiBaseObject( this.Context );
				if (archiveObject == null)
				{
					if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
					{
						invalidReason = WrapMessageForReason( "Archive", new MultiLanguageStringData( "InvalidMessage_ArchiveCannotBeEmpty", typeof( HmiTableColumn ) ), reason );
					}
					return (false);
				}

				// validate name
				IList tableColumnList = new ArrayList();

				// prepare selector
				MemberSelector tableColumnSelector = new MemberSelector( new ExcludeFilter( true, true, true ) );
				// Candidate columns are restricted to the current device number.
				tableColumnSelector.AddFilter( new DeviceNumberFilter( this.Device.DeviceNumber ) );

				// return column objects
				tableColumnList = DAHelper.LoadObjects( this.Manager as IHmiObjectManagerDataAccess, tableColumnSelector, true );

				List<string> foundDataLogList = new List<string>();
				// Only HmiTableColumn objects that have the same Parent and a resolvable archive
				// count. A column on the current Archive contributes the validated object's full
				// name; every other column contributes its own archive's name.
				foreach (IHmiObject columnObject in tableColumnList)
				{
					if (columnObject.BaseHmiObject is HmiTableColumn columnObjectFound)
					{
						HmiObjectHandle hmiArchiveHndl = columnObjectFound.Archive;
						IHmiObject hmiArchive = hmiArchiveHndl.GetHmiBaseObject( this.Context );
						if (hmiArchive != null)
						{
							hmiArchiveHndl = Archive;
							IHmiObject currentArchive = hmiArchiveHndl.GetHmiBaseObject( this.Context );
							if (currentArchive != null)
							{
								hmiArchiveHndl = columnObjectFound.Parent;
								if (hmiArchiveHndl.Equals( this.Parent ))
								{
									if (hmiArchive.FullName.Equals( currentArchive.FullName ))
									{
										if (!foundDataLogList.Contains( archiveObject.FullName ))
										{
											foundDataLogList.Add( archiveObject.FullName );
										}
									}
									else
									{
										if (!foundDataLogList.Contains( hmiArchive.FullName ))
										{
											foundDataLogList.Add( hmiArchive.FullName );
										}
									}
								}
							}
						}
					}
				}

				// More than one distinct name fails. For example, two columns on LogA and one on
				// LogB give {LogA, LogB}, a count of 2, so the archive is invalid.
				if (foundDataLogList.Count > 1)
				{
					valid = false;
				}

				if (!valid)
				{
					invalidReason = WrapMessageForReason( "Archive", new MultiLanguageStringData( "InvalidMessage_PropertyMustSame", typeof( HmiTableColumn ) ), reason );
				}

				// When the result flips, every loaded column is prepared and re-notified on
				// Archive, so their own states follow. Because the flag starts false, the first
				// valid result also triggers this.
				if (valid != lastValidState)
				{
					lastValidState = valid;
					foreach (IHmiObject columnObject in tableColumnList)
					{
						if (columnObject.BaseHmiObject is HmiTableColumn columnObjectFound)
						{
							columnObjectFound.PrepareModification();
							columnObjectFound.OnObjectChanged( AffectedCategories.Property, "Archive", columnObjectFound.Archive );
						}
					}
				}
			}

			// Outside archive mode the data log is always valid, and the reason stays null.
			return (valid);
		}

		private bool IsPulseValid( object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason )
		{
			invalidReason = null;

			// Non-decimal values fail. The range is inclusive: 0.1 and 6553 pass, while 0.05 and
			// 6553.5 fail. The message receives both bounds.
			if ((!(valueToValidate is decimal)) || ((decimal)valueToValidate < MINPULSEVALUE) ||
				(decimal)valueToValidate > MAXPULSEVALUE)
			{
				if (((reason & ValidationScenario.MustBeValid) == ValidationScenario.MustBeValid))
				{
					invalidReason = WrapMessageForReason( "Pulse", new MultiLanguageStringData( "InvalidMessage_PulseValueInvalid", typeof( HmiTableColumn ), MINPULSEVALUE, MAXPULSEVALUE ), reason );
				}
				return (false);
			}
			return (true);
		}

		private void ReferredObjectChanged( IHmiObject refObject, ObjectChangedEventArgs args, object oldValue )
		{
			// Changes raised while this method is already handling one are dropped, which prevents
			// recursion through the notifications below.
			if (this.inReferredObjectChanged)
			{
				// ignore referred object changes, while updating this referred object
				return;
			}

			if (refObject != null)
			{
				this.inReferredObjectChanged = true;

				try
				{
					// Tag is compared before ArchiveEntry, so a tag referenced by both properties
					// notifies only Tag.
					if (TypeResolver.IsTag( refObject.HmiType ))
					{
						if (this.Tag == refObject.Handle)
						{
							this.TagObjectChanged( "Tag", this.Tag, args );
						}
						else if (this.ArchiveEntry == refObject.Handle)
						{
							this.TagObjectChanged( "ArchiveEntry", this.ArchiveEntry, args );
						}
					}
					else if (TypeResolver.IsDataLog( refObject.HmiType ))
					{
						if (this.Archive == refObject.Handle)
						{
							this.DataLogObjectChanged( "Archive", this.Archive, args );
						}
					}
				}
				finally
				{
					// The guard is cleared in finally, so an exception cannot leave the column
					// ignoring later changes.
					this.inReferredObjectChanged = false;
				}
			}
		}

		private void DataLogObjectChanged( string propertyName, object currentValue, ObjectChangedEventArgs args )
		{
			// Any change of the referenced data log is re-raised as an Archive change on this
			// column, with the current handle as the old value.
			if (propertyName == "Archive")
			{
				OnObjectChanged( propertyName, currentValue );
			}
		}

		private void TagObjectChanged( string propertyName, object currentValue, ObjectChangedEventArgs args )
		{
			// An archive entry matters only when its DataLog changes, since
			// IsArchiveEntryValueValid compares that link.
			if (propertyName == "ArchiveEntry")
			{
				if (args.PropertyName == "DataLog")
				{
					OnObjectChanged( propertyName, currentValue );
				}
			}
			else if (propertyName == "Tag")
			{
				// Data type, array count and multiplexing feed the checks in IsTagValueValid; a
				// connection change is forwarded as well.
				if (args.PropertyName == "DataType" ||
					args.PropertyName == "ArrayCount" ||
					args.PropertyName == "UseMultiplexing" ||
					args.PropertyName == "Connection")
				{
					OnObjectChanged( propertyName, currentValue );
				}
			}
		}

		#endregion Private Methods

		#region Data Types

		/// <summary>
		/// Entries for the type interpretation of the tag.
		/// </summary>
		private enum DataType
		{
			/// <summary>
			///  Type interpretation is numerical.
			/// </summary>
			Numerical,

			/// <summary>
			/// Type interpretation is archive, with the value of the current set entry.
			/// </summary>
			ArchiveEntry
		}

		/// <summary>
		/// The type descriptor context class
		/// </summary>
		private class TDC : ITypeDescriptorContext
		{
			/// <summary>
			/// The column whose property is being converted; it serves as Instance, as the source
			/// of the descriptor and as the provider of the context.
			/// </summary>
			private HmiObject actualObject;
			private string propertyName;

			public TDC( HmiObject actualObject, string propertyName )
			{
				this.actualObject = actualObject;
				this.propertyName = propertyName;
			}

			/// <summary>
			/// Reports that the change may not proceed; OnComponentChanged below does nothing.
			/// </summary>
			bool ITypeDescriptorContext.OnComponentChanging()
			{
				return false;
			}

			void ITypeDescriptorContext.OnComponentChanged()
			{
			}

			IContainer ITypeDescriptorContext.Container
			{
				get { return null; }
			}

			object ITypeDescriptorContext.Instance
			{
				get { return actualObject; }
			}

			PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
			{
				// The descriptor is looked up by name in the column's own property collection each
				// time it is requested.
				get { return this.actualObject.GetProperties()[this.propertyName]; }
			}

			object System.IServiceProvider.GetService( System.Type serviceType )
			{
				// Only IContext is served, taken from the column's Context; every other service
				// request returns null.
				if (serviceType == typeof( IContext ))
				{
					return actualObject?.Context;
				}
				else
				{
					return null;
				}
			}

		}

		#endregion Data Types
	}
}
