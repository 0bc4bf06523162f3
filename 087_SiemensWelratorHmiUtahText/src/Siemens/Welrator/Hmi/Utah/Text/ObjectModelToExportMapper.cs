using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// What the exports of HMI objects to text files share: the device and its project languages,
	/// the rows to write, and the fields of the texts: each field of a row is written in its text as
	/// a reference "\{nn}" and its definition in the row's pseudo property column nn.
	/// </summary>
	public abstract class ObjectModelToExportMapper
	{
		protected readonly bool writeHeaders;
		protected TextWriter textWriter;
		protected IHmiObject device;
		protected IContext context;
		protected IProgressing progressBar;
		protected IList<string> projectLanguageNames;
		protected List<Dictionary<string, string>> itemsToExport;
		/// <summary>The field definitions of the row being built, with their numbers.</summary>
		protected Dictionary<string, uint> fieldIndexHash;
		/// <summary>The highest field number of the rows so far.</summary>
		protected uint maxFieldNumber;

		protected ObjectModelToExportMapper(bool writeHeaders)
		{
			this.writeHeaders = writeHeaders;
		}

		protected abstract string TagFieldToExportString(TagFieldTextFragment fieldFragment);

		/// <summary>The reference of a text list field (its definition: "textlist|text list|tag|length").</summary>
		protected string TextlistFieldToExportString(TextlistFieldTextFragment fieldFragment)
		{
			string definition = string.Join("|", "textlist",
				this.QualifiedNameReference(fieldFragment.TextlistHandle, true),
				this.QualifiedNameReference(fieldFragment.TagHandle, true),
				fieldFragment.Length.ToString(CultureInfo.InvariantCulture));
			return this.GetFieldReferenceAndStoreFieldInfo(definition);
		}

		/// <summary>The path of the object under the device's folders ("folder\name"); empty where it is not found.</summary>
		protected string QualifiedNameReference(HmiObjectHandle handle, bool useProjectString)
		{
			IHmiObject hmiObject = handle.IsEmpty ? null : handle.GetHmiObject(this.context);
			return hmiObject?.FullName ?? string.Empty;
		}

		/// <summary>Numbers the field definition in the row (the same definition keeps its number) and returns its reference.</summary>
		protected string GetFieldReferenceAndStoreFieldInfo(string fieldInfo)
		{
			if (this.fieldIndexHash == null)
			{
				this.fieldIndexHash = new Dictionary<string, uint>();
			}
			if (!this.fieldIndexHash.TryGetValue(fieldInfo, out uint number))
			{
				number = (uint)this.fieldIndexHash.Count + 1;
				this.fieldIndexHash[fieldInfo] = number;
				if (number > this.maxFieldNumber)
				{
					this.maxFieldNumber = number;
				}
			}
			return FieldReference(number);
		}

		/// <summary>The reference a field stands under in a text: "\{nn}".</summary>
		public static string FieldReference(uint number)
		{
			return "\\{" + number.ToString("D2", CultureInfo.InvariantCulture) + "}";
		}
	}
}
