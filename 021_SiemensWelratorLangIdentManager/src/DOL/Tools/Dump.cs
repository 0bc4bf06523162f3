/*
 * Turns identifier-manager data objects into readable multi-line text for diagnostic dumps. The
 * static constructor fills one table that maps a runtime type to a formatter delegate, and
 * Object_StringEmptyForNull looks up the object's concrete type there, falling back to ToString
 * when no entry exists. The collection formatters number their elements from zero and indent them
 * with tabs. Several of them reuse OperandSoftwareType to render a type. Because the lookup uses
 * GetType, an object matches an entry only when its concrete type is the registered key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
	[ExcludeFromCodeCoverage]
	internal static class Dump
	{
		/// <summary>
		/// Runs once before any member of Dump is used, so the table is complete before the first
		/// lookup.
		/// </summary>
		static Dump()
		{
			s_Type_To_DumpFunction = new PEDictionary<Type, Func<object, string>>();

			// ArrayOfInt values are wrapped in braces and uint arrays in square brackets, which
			// tells the two apart in the output.
			s_Type_To_DumpFunction.Add(typeof(Siemens.Welrator.Lang.Model.Idents.ArrayOfInt),
				delegate(object actualValue) { return "{" + ((ArrayOfInt)actualValue).Join(", ") + "}"; });
			s_Type_To_DumpFunction.Add(typeof(uint[]),
				delegate(object actualValue) { return "[" + ((uint[])actualValue).Join(", ") + "]"; });
			s_Type_To_DumpFunction.Add(typeof(ISplSwType),
				delegate(object actualValue) { return OperandSoftwareType((ISplSwType)actualValue); });
			// The value's text is parsed back into IdentStates ignoring case, and the enum's own
			// ToString of that value is returned.
			s_Type_To_DumpFunction.Add(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates),
				delegate(object actualValue) { return ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates)System.Enum.Parse(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates), actualValue.ToString(), true)).ToString(); });
			s_Type_To_DumpFunction.Add(typeof(AccessObject[]),
				delegate(object actualValue) { return AccessObjects((AccessObject[])actualValue); });
			// The label FixedIndex is printed for the ExternalLinkId property.
			s_Type_To_DumpFunction.Add(typeof(StorageIdentifier),
				delegate(object actualValue) { return string.Format("PartID={0}, FixedIndex={1}", ((StorageIdentifier)actualValue).PartId, ((StorageIdentifier)actualValue).ExternalLinkId); });
			s_Type_To_DumpFunction.Add(typeof(CoreXmlBlob),
				delegate(object actualValue) { return CoreXmlBlob((CoreXmlBlob)actualValue); });
			s_Type_To_DumpFunction.Add(typeof(ArrayOfLibParameter),
				delegate(object actualValue) { return ArrayOfLibParameter((ArrayOfLibParameter)actualValue); });
			s_Type_To_DumpFunction.Add(typeof(ArrayOfTemplateParameter),
				delegate(object actualValue) { return ArrayOfTemplateParameter((ArrayOfTemplateParameter)actualValue); });
			s_Type_To_DumpFunction.Add(typeof(ArrayOfBlockParameterInfos),
				delegate(object actualValue) { return ArrayOfBlockParameterInfos((Siemens.Welrator.Lang.Model.Idents.ArrayOfBlockParameterInfos)actualValue); });
			s_Type_To_DumpFunction.Add(typeof(IAccessObject[]),
				delegate(object actualValue) { return IAccessObjects((IAccessObject[])actualValue); });
			// An ImType is shown only through its SplSwType, so it reads the same as a plain
			// ISplSwType entry.
			s_Type_To_DumpFunction.Add(typeof(ImType),
				delegate(object actualValue) { return OperandSoftwareType(((ImType)actualValue).SplSwType); });
			s_Type_To_DumpFunction.Add(typeof(List<CrossRefLocation>),
				delegate(object actualValue) { return ListOfXRefLocations((List<CrossRefLocation>)actualValue); });
		}
		internal static string Object_StringEmptyForNull(object actualData)
		{
			// A null input yields an empty string rather than an exception or the text "null".
			if (actualData == null)
				return String.Empty;
			Func<object, string> createLogInfo;
			// Unregistered types fall back to their own ToString.
			if (!s_Type_To_DumpFunction.TryGetValue(actualData.GetType(), out createLogInfo))
				return actualData.ToString();
			return createLogInfo(actualData);
		}
		internal static string OperandSoftwareType(ISplSwType ost)
		{
			// The type class appears twice, first as its numeric value and then as its name, and
			// Rid is printed in uppercase hex. For example, a Rid of 255 becomes "Number=[0x FF]"
			// without the space, that is "0xFF".
			return String.Format("OperandSoftwareType: TypeName=[{0}], Type=[{1}/{2}], Number=[0x{3}]", ost.Name, (uint)ost.TypeClass,
				ost.TypeClass, ost.Rid.ToString("X"));
		}
		/// <summary>
		/// The caller supplies the index. Every line, including the last, ends with a newline, so
		/// joining entries with NewLine leaves a blank line between them.
		/// </summary>
		internal static string AccessObject(IAccessObject accObj, int index)
		{
			var _str = new StringBuilder();
			_str.AppendLine(string.Format("\t\t[{0}]:\tName={1}", index, accObj.Name));
			_str.AppendLine("\t\t\tIndices=[" + accObj.RefIdIndices.Join(", ") + "]");
			_str.AppendLine("\t\t\tType=" + OperandSoftwareType(accObj.Type));
			_str.AppendLine("\t\t\tArrayType=" + OperandSoftwareType(accObj.ArrayType));
			_str.AppendLine(string.Format("\t\t\tRelBitOffset={0}", accObj.RelBitOffset));
			_str.AppendLine(string.Format("\t\t\tElementBitSize={0}", accObj.ElementBitSize));

			return _str.ToString();
		}
		internal static string ListOfXRefLocations(List<CrossRefLocation> xrefs)
		{
			var _index = 0;
			// The counter lives in this method and is passed by reference to each call. Join
			// enumerates the lazy Select once, in order, so the entries are numbered 0, 1, 2 and
			// so on.
			return xrefs.Select(xref => XRefLocation_WithIndex(xref, ref _index)).Join(Environment.NewLine);
		}
		internal static string XRefLocation_WithIndex(CrossRefLocation xref, ref int index)
		{
			// Post-increment formats the current index and then advances the caller's counter for
			// the next element.
			return string.Format("\t\t[{0}]:\t", index++) + XRefLocation(xref);
		}
		internal static string XRefLocation(CrossRefLocation xref)
		{
			return "Name=" + xref.Name + ", " +
				string.Format("NetID={0}, ", xref.NetId) +
				string.Format("UID={0}, ", xref.UId) +
				string.Format("AccessKind={0}, ", xref.AccessKind) +
				string.Format("XRefHidden={0}, ", xref.Hidden) +
				string.Format("LineNo={0}, ", xref.LineNo) +
				string.Format("OperationID={0}", xref.OperationId);
		}
		internal static string AccessObjects(AccessObject[] accessObjects)
		{
			var index = 0;
			// The lambda captures index, and each element read by Join increments it, so the
			// numbering follows enumeration order from zero.
			return accessObjects.Select(accObj => AccessObject(accObj, index++)).Join(Environment.NewLine);
		}

		internal static string CoreXmlBlob(CoreXmlBlob blob)
		{
			// An empty blob returns at once without opening a read stream.
			if (blob.Length == 0)
				return "";
			// The using block disposes the reader once the whole content has been read.
			using (var reader = new StreamReader(blob.GetStream(BlobMode.Read)))
				return reader.ReadToEnd().PrettyPrint();
		}
		internal static string ArrayOfLibParameter(ArrayOfLibParameter libParameters)
		{
			// The output always starts with the count, so an empty array dumps as "Count: 0". Each
			// element then follows on its own CRLF-prefixed, tab-indented line.
			var dumpString = string.Format("Count: {0}", libParameters.Count);
			if (libParameters.Count > 0)
			{
				var i = 0;
				foreach (LibParameter libParameter in libParameters)
				{
					dumpString += string.Format("\r\n\t\t[{0}]:\tCardinality = {1}, Flags = {2}, Name = {3}, Section = {4}, TemplateReference = {5}, Type = {6}, TypeName = {7}, UICommentId = {8}, UsedRID = {9}",
						i++,
						 libParameter.Cardinality,
						 libParameter.Flags,
						 libParameter.Name ?? string.Empty,
						 libParameter.Section,
						 libParameter.TemplateReference,
						 libParameter.Type,
						 libParameter.TypeName,
						 libParameter.UICommentId,
						 libParameter.UsedRID);
				}
			}
			return dumpString;
		}

		internal static string ArrayOfTemplateParameter(ArrayOfTemplateParameter arrayOfTemplateParameter)
		{
			var dumpString = string.Format("Count: {0}", arrayOfTemplateParameter.Count);
			if (arrayOfTemplateParameter.Count > 0)
			{
				// The array is converted with the helper first, and the loop enumerates the
				// converted result rather than the raw array.
				var parameters = IdentManagerInternalHelper.ConvertArrayOfTemplateParameter(arrayOfTemplateParameter);
				var i = 0;
				foreach (TemplateParameter parameter in parameters)
				{
					dumpString += string.Format("\r\n\t\t[{0}]:\tMax = {1}, Min = {2}, Name = {3}, Pos = {4}, Type = {5}, Visible = {6}",
						i++,
						 parameter.Max,
						 parameter.Min,
						 parameter.Name,
						 parameter.Pos,
						 parameter.Type,
						 parameter.Visible);
				}
			}
			return dumpString;
		}
		internal static string ArrayOfBlockParameterInfos(ArrayOfBlockParameterInfos parameterInfos)
		{
			var dumpString = string.Format("Count: {0}", parameterInfos.Count);
			if (parameterInfos.Count > 0)
			{
				var i = 0;
				foreach (IBlockParameterInfoData parameterInfo in parameterInfos)
				{
					// A type object is rebuilt from the parameter's type class, number and type
					// name so it can be printed in the same format as the other types.
					var type = SplTypes.GetCompatibilityWrapperFactory().CreateType(parameterInfo.Type.Type.ToTypeClass(), (uint)parameterInfo.Type.Number, parameterInfo.Type.TypeName);
					dumpString += string.Format("\r\n\t\t[{0}]:\tArea = {1}, Flags = {2}, GenericName = {3}, IdPath = {4}, IsRequired = {5}, Name = {6}, Section = {7}, Type = {8}",
						i++,
						 parameterInfo.Area,
						 parameterInfo.Flags,
						 parameterInfo.GenericName,
						 "[" + (parameterInfo.IdPath != null ? parameterInfo.IdPath.Join(", ") : string.Empty) + "]",
						 parameterInfo.IsRequired,
						 parameterInfo.Name,
						 parameterInfo.Section,
						 OperandSoftwareType(type));
				}
			}
			return dumpString;
		}
		internal static string IAccessObjects(IAccessObject[] accessObjects)
		{
			var sb = new StringBuilder();
			// The count line has no trailing newline. Each element's AppendLine supplies the break
			// before it, while the element's last line ends with a newline.
			sb.Append(string.Format("Count: {0}", accessObjects.Length));
			if (accessObjects.Length > 0)
			{
				var i = 0;
				foreach (IAccessObject accObj in accessObjects)
				{
					sb.AppendLine();
					sb.Append(string.Format("\t\t[{0}]:", i++));
					sb.AppendLine("\tArrayType = " + OperandSoftwareType(accObj.ArrayType));
					sb.AppendLine(string.Format("\t\t\t{0} = {1}", "DerefFlagsValue", accObj.DerefFlagsValue));
					sb.AppendLine(string.Format("\t\t\t{0} = {1}", "ElementBitSize", accObj.ElementBitSize));
					// Indices and RefIdIndices are checked for null, and a null value prints as
					// empty brackets.
					sb.AppendLine("\t\t\tIndices = [" + (accObj.Indices == null ? string.Empty : accObj.Indices.Join(", ")) + "]");
					sb.AppendLine("\t\t\tName = " + accObj.Name);
					sb.AppendLine("\t\t\tRefIdIndices = [" + (accObj.RefIdIndices == null ? string.Empty : accObj.RefIdIndices.Join(", ")) + "]");
					sb.AppendLine(string.Format("\t\t\t{0} = {1}", "RelBitOffset", accObj.RelBitOffset));
					sb.AppendLine("\t\t\tType = " + OperandSoftwareType(accObj.Type));
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// The table is assigned only in the static constructor and is only read after that.
		/// </summary>
		private static readonly IDictionary<Type, Func<object, string>> s_Type_To_DumpFunction;
	}
}
