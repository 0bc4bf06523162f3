using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Names the HMI object types a property may refer to (';'-separated), with the editor and
	/// type converter that pick them, the data a new object is initialised with and how a value is
	/// validated.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public class ApplicableTypes : Attribute
	{
		public ApplicableTypes(string types)
			: this(types, "", "", "", false)
		{
		}

		public ApplicableTypes(string types, string editor, string typeConverter, string initData, bool isDefaultType)
			: this(types, editor, typeConverter, initData, isDefaultType, false, ValidationStyle.Default)
		{
		}

		public ApplicableTypes(string types, string editor, string typeConverter, string initData, bool isDefaultType, int propertyMode)
			: this(types, editor, typeConverter, initData, isDefaultType, false, ValidationStyle.Default, propertyMode)
		{
		}

		public ApplicableTypes(string types, string editor, string typeConverter, string initData, bool isDefaultType, bool createAllowed, ValidationStyle validationStyle)
			: this(types, editor, typeConverter, initData, isDefaultType, createAllowed, validationStyle, 0)
		{
		}

		public ApplicableTypes(string types, string editor, string typeConverter, string initData, bool isDefaultType, bool createAllowed, ValidationStyle validationStyle, int propertyMode)
		{
			this.ApplicableTypeNames = (types ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			this.Editor = editor;
			this.TypeConverter = typeConverter;
			this.InitData = initData;
			this.IsDefaultType = isDefaultType;
			this.CreateAllowed = createAllowed;
			this.ValidationStyle = validationStyle;
			this.PropertyMode = propertyMode;
		}

		/// <summary>The names of the types, as the attribute gives them.</summary>
		public string[] ApplicableTypeNames { get; }

		/// <summary>The types of the names (null for a name no loaded assembly holds).</summary>
		public Type[] Types
		{
			get { return Array.ConvertAll(this.ApplicableTypeNames, name => TypeResolver.Resolve(name)); }
		}

		/// <summary>The place of the types in the editor's list of types (ascending).</summary>
		public int SortIndex { get; set; }

		public ObjectPickerTypes ObjectPickerType { get; set; } = ObjectPickerTypes.Filtered;

		/// <summary>Whether the user may choose the types in the editor.</summary>
		public bool UserSelectable { get; set; } = true;

		/// <summary>Whether the object picker offers an empty entry.</summary>
		public bool EmptyItemRequired { get; set; }

		public bool BrowsingWithoutParentFolder { get; set; }
		public bool IsArrayTagEnabled { get; set; }
		public bool IsStructureTagEnabled { get; set; }
		public string Editor { get; }
		public string TypeConverter { get; }
		public string InitData { get; }
		public bool IsDefaultType { get; }
		public bool CreateAllowed { get; }
		public ValidationStyle ValidationStyle { get; }
		public int PropertyMode { get; }
		public string InitialFilter { get; set; }
		/// <summary>The query the objects a value may refer to must match (none where empty).</summary>
		public string Filter { get; set; }
		public string CustomDefinedPropertyName { get; set; }
	}
}
