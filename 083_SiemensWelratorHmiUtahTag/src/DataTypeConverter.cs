using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// Tag manager preferences data type converter
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="The complexity of the file must be reduced by its splitting to different files.")]
	public class DataTypeConverter : HmiObjectHandleTypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataTypeConverter"></see> class.
		/// </summary>
		public DataTypeConverter() : base()
		{
		}
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this
		/// converter, using the specified context.
		/// </summary>
		/// <param name="context">
		/// A <see cref="ITypeDescriptorContext"></see> that provides a format context.
		/// </param>
		/// <param name="sourceType">
		/// A <see cref="Type"></see> that represents the type you want to convert from.
		/// </param>
		/// <returns>
		/// True if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			bool result;
			if (sourceType == typeof(IHmiDataType)) {
				result = true;
			} else if (sourceType == typeof(string)) {
				result = true;
			} else {
				result = base.CanConvertFrom(context, sourceType);
			}
			return result;
		}
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the
		/// specified context.
		/// </summary>
		/// <param name="context">
		/// A <see cref="ITypeDescriptorContext"></see> that provides a format context.
		/// </param>
		/// <param name="destinationType">
		/// A <see cref="Type"></see> that represents the type you want to convert to.
		/// </param>
		/// <returns>
		/// True if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			bool result;
			if (destinationType == typeof(string)) {
				result = true;
			} else if (destinationType == typeof(IHmiDataType)) {
				result = true;
			} else {
				result = base.CanConvertTo(context, destinationType);
			}
			return result;
		}
		/// <summary>
		/// Converts the given object to the type of this converter, using the specified context
		/// and culture information.
		/// </summary>
		/// <param name="context">
		/// An <see cref="ITypeDescriptorContext"></see> that provides a format context.
		/// </param>
		/// <param name="culture">
		/// The <see cref="CultureInfo"></see> to use as the current culture.
		/// </param>
		/// <param name="value">
		/// The <see cref="Object"></see> to convert.
		/// </param>
		/// <returns>
		/// An <see cref="Object"></see> that represents the converted value.
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string strValue = value as string;
			if (strValue != null) {
				// Show name of the data type. (The value in the attribute DataTypeExtern is not exactly the
				//real data type name in the database, e.g.:
				//  INT (attribute) <> _16_SInt (data type name), WString (attribute) <> "16_WString"
				//So:
				//  1. The attribute DataTypeExtern will be used to get external type name searching
				//     e.g. if value is "16_WString" should return WString;
				string strDataType = string.Empty;		// Data type name without driver reference and ID
											// e.g. WString or MyStructDataType
				string asId = string.Empty;			// AsId of external data type, e.g.:"@PLCID"
				// Splits on the first '.' only, so "MyType.PLC_1" yields name "MyType" and id
				// "PLC_1", and any further dots stay inside the id. A string such as ".PLC_1"
				// gives an empty name, and the method then returns null.
				string[] typeSplitted = strValue.Split(new char[] {'.'}, 2);
				if (typeSplitted.Length > 0) {
					strDataType = typeSplitted[0];
				}
				if ((strDataType != null) && (string.Empty != strDataType)) {
					if (1 < typeSplitted.Length) {
						asId = typeSplitted[1];
					} else {
						// With no explicit id, the controller is taken from the edited object: the
						// driver of a tag's connection, or the Plc of the structure that owns a
						// structure entry.
						asId = GetCurrentPlcId(context);
					}
					// When no controller can be found, the lookup falls back to the internal id,
					// so a bare name like "Int" still resolves to a built-in type.
					if ((asId == null) || (string.Empty == asId)) {
						asId = DataTypeConstants.InternalAsId;
					}
					// The context has to be set before UtahContext is read here and in
					// GetCurrentPlcId's later handle lookups.
					SetUtahContext(context);

					IManagerHost manager = UtahContext?.GetService(typeof(IManagerHost)) as IManagerHost;
					if (manager != null) {
						IList objList = null;
						// Get internal type:
						IHmiObjects theType = manager[TypeResolver.DataType];
						if (theType != null) {
							MemberSelector selector = new MemberSelector(new ExcludeFilter(true, true, true),
								new DataTypeNameFilter(asId, strDataType), "Name ASC");
							objList = DAHelper.LoadObjects(theType, selector);
						}
						// Get external type:
						if ((objList != null) && (objList.Count == 0)) {
							IHmiObjects structType = manager[TypeResolver.Structure];
							if (structType != null) {
								MemberSelector structSelector = new MemberSelector(new ExcludeFilter(true, true, true), "Name ASC");
								// Single quotes are doubled so that a name or id containing a
								// quote stays inside the filter's string literal. For example,
								// O'Brien becomes 'O''Brien'.
								structSelector.AddFilter(new StringFilter($"AsId='{asId.Replace("'", "''")}' AND Name='{strDataType.Replace("'", "''")}'"));
								objList = DAHelper.LoadObjects(structType, structSelector);
							}
						}
						// Return handle
						if ((objList != null) && (objList.Count > 0)) {
							IHmiObject destinationObject = objList[0] as IHmiObject;
							if (destinationObject != null)
								return (destinationObject.Handle);
						}
					}
				}
				// An unresolved name converts to null rather than throwing, so the caller gets an
				// empty reference.
				return null;
			} else {
				return base.ConvertFrom(context, culture, value);
			}
		}
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context
		/// and culture information.
		/// </summary>
		/// <param name="context">
		/// An <see cref="ITypeDescriptorContext"></see> that provides a format context.
		/// </param>
		/// <param name="culture">
		/// A <see cref="CultureInfo"></see>. If null is passed, the current culture is assumed.
		/// </param>
		/// <param name="value">
		/// The <see cref="Object"></see> to convert.
		/// </param>
		/// <param name="destinationType">
		/// The <see cref="Type"></see> to convert the value parameter to.
		/// </param>
		/// <returns>
		/// An <see cref="Object"></see> that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is HmiObjectHandle) {
				HmiObjectHandle handle = (HmiObjectHandle) value;
				if (!(handle.IsEmpty)) {
					SetUtahContext(context); // Here is where we actually set the context.
					if (UtahContext != null) {
						IHmiObject hmiObject = handle.GetHmiObject(UtahContext);
						if (hmiObject != null) {
							// The RangeString target yields a type category instead of a display
							// name. Structures, arrays and enums collapse to a fixed word, and an
							// unknown class gives an empty string.
							if (typeof(RangeString) == destinationType) {
								IDataTypeInfoService dt = hmiObject.BaseHmiObject as IDataTypeInfoService;
								if (dt != null) {
									string result = string.Empty;
									switch (dt.TypeClass) {
										case DataTypeClass.Scalar: // built-in
										case DataTypeClass.Simple: // built-in
											result = FindMatchingInternalDataType(dt);
											break;
										case DataTypeClass.Structure:
											result = "Structure";
											break;
										case DataTypeClass.Array:
											result = "Array";
											break;
										case DataTypeClass.Enum:
											result = "Enum";
											break;
										default:
											break;
									}
									return result;
								}
							} else if (destinationType == typeof(string)) {
								IHmiDataTypeInternal dt = hmiObject as IHmiDataTypeInternal;
								if (dt != null) {
									// The string target shows the localized name, and only for
									// data type objects. Any other object falls through to the
									// base converter.
									return ((IHmiDataType)dt).LocalizedName;
								}
							}
						}
					}
				}
			}
			// This is reached for non-handle values, empty handles, unresolvable handles, and
			// destination types that are not handled above.
			return base.ConvertTo(context, culture, value, destinationType);
		}
		/// <summary>
		/// Maps a built-in type to its display name. It returns an empty string when there is no
		/// context or no type, and "???" if reading the type throws.
		/// </summary>
		private string FindMatchingInternalDataType(IDataTypeInfoService externDataType)
		{
			string returnType = string.Empty;
			if ((UtahContext != null) && (externDataType != null)) {
				try {
					InternalDataTypes myType = (InternalDataTypes)externDataType.InternalDataType;
					switch(myType)
					{
						case InternalDataTypes.Bool:
							returnType = "Bool";
							break;
						case InternalDataTypes.Char:
							returnType = "Char";
							break;
						case InternalDataTypes.Byte:
							returnType = "Byte";
							break;
						case InternalDataTypes.Int:
							returnType = "Int";
							break;
						case InternalDataTypes.UInt:
							returnType = "UInt";
							break;
						case InternalDataTypes.Long:
							returnType = "Long";
							break;
						case InternalDataTypes.ULong:
							returnType = "ULong";
							break;
						case InternalDataTypes.Float:
							returnType = "Float";
							break;
						case InternalDataTypes.Double:
							returnType = "Double";
							break;
						case InternalDataTypes.String:
							// A string type that counts as an external string type is shown as
							// "SString", so it can be told apart from the internal String.
							returnType = externDataType.IsExternalStringType() ? "SString" : "String";
							break;
						case InternalDataTypes.WString:
							returnType = "WString";
							break;
						case InternalDataTypes.WChar:
							returnType = "WChar";
							break;
						default:
							// Internal types without an explicit case fall back to the enum
							// member's own name.
							returnType = myType.ToString();
							break;
					}
				} catch (OutOfMemoryException) {
					throw;
				} catch (StackOverflowException) {
					throw;
				} catch (Exception exception) {  // Do not show the exception!
					ErrorService.AddMessageToLogFile(this, exception);
					returnType = "???";
				}
			}
			return returnType;
		}
		/// <summary>
		/// Returns an empty string whenever the instance is not a tag with a connection or an entry
		/// of a structure, so the caller must supply its own fallback.
		/// </summary>
		private string GetCurrentPlcId(ITypeDescriptorContext context)
		{
			string asId = string.Empty;
			if (context != null) {
				IHmiObject hmiObject = context.Instance as IHmiObject;				// e.g. IHmiTag
				if (hmiObject != null) {
					IHmiTagBase tag = hmiObject.BaseHmiObject as IHmiTagBase;
					if (tag != null) {
						if (HmiObjectHandle.Empty != tag.Connection) {
							HmiObjectHandle connectionHandle = tag.Connection;
							IHmiObject connection = connectionHandle.GetHmiObject(UtahContext);
							// Only a handle that resolves to a connection object contributes its
							// driver as the id.
							if ((connection != null) && (connection.HmiType.Equals(TypeResolver.Connection))) {
								IHmiConnection conn = connection.BaseHmiObject as IHmiConnection;
								if (conn != null) {
									asId = conn.Driver;
								}
							}
						}
					} else if ((TypeResolver.StructureEntry == hmiObject.HmiType) && (hmiObject.Parent != HmiObjectHandle.Empty)) {
						IHmiObject owner = hmiObject.Parent.GetHmiObject(UtahContext);
						if ((owner != null) && (owner.HmiType.Equals(TypeResolver.Structure))) {
							IHmiStructure structure = owner.BaseHmiObject as IHmiStructure;
							// A structure whose Plc is empty leaves the id empty, so the caller
							// falls back to the internal id.
							if ((structure != null) && (structure.Plc != string.Empty)) {
								asId = structure.Plc;
							}
						}
					}
				}
			}
			return asId;
		}
	}
}
