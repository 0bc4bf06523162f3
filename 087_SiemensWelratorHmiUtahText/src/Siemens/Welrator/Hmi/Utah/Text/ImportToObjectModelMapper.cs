using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// What the imports of HMI objects from text files share: the device, its project languages and
	/// the progress; the paths of objects ("folder\name"), the sub folders made on the way, the open
	/// references of objects named that are not there yet, and the fields of texts: a reference
	/// "\{nn}" in a text stands for the field defined in the row's pseudo property column nn.
	/// </summary>
	public abstract class ImportToObjectModelMapper
	{
		private static readonly Regex FieldReference = new Regex(@"\\\{(\d+)\}");

		protected TextReader textReader;
		protected IHmiObject device;
		protected IProgressing progressBar;
		protected IList<string> projectLanguageNames;
		protected int currentPosition;

		protected abstract ImportReader ImportReader { get; }

		protected abstract string GetInternalNameFromLocalizedName(IHmiObjects manager, string localizedName);

		protected abstract IHmiObject GetObjectOfNameUnderParent(string name, IHmiObjects manager, HmiObjectHandle parent);

		protected abstract HmiObjectHandle GetHandleFromQualifiedName(Type hmiType, string name, IList<int> notPathSeparators);

		/// <summary>A handle under which an object not there yet is referred to; the object takes it over once it is made.</summary>
		public static HmiObjectHandle CreateOpenReference(IHmiObjects manager, HmiObjectHandle parent, string name)
		{
			return new HmiObjectHandle(manager.HmiType, Guid.NewGuid());
		}

		/// <summary>Shows the rows done so far.</summary>
		protected void TickProgressBar(int count)
		{
			this.currentPosition = count;
			this.progressBar?.ProgressSteps(1, count);
		}

		/// <summary>The parts of a path ("a\b\c"); a backslash at one of the positions given is part of a name.</summary>
		protected static List<string> SeparateNameIntoParts(string name, IList<int> notPathSeparators)
		{
			List<string> parts = new List<string>();
			StringBuilder part = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (name[i] == '\\' && (notPathSeparators == null || !notPathSeparators.Contains(i)))
				{
					parts.Add(part.ToString());
					part.Length = 0;
				}
				else
				{
					part.Append(name[i]);
				}
			}
			parts.Add(part.ToString());
			parts.RemoveAll(string.IsNullOrEmpty);
			return parts;
		}

		/// <summary>Makes a folder of the name in the folder.</summary>
		protected IHmiObject CreateSubFolder(IHmiFolder parent, string name)
		{
			IHmiObjects folderManager = this.device?.ManagerHost?[TypeResolver.Folder];
			return parent == null || folderManager == null ? null : folderManager.CreateHmiObject(parent.Handle, name);
		}

		/// <summary>The indices of the keys "prefix[index]" (e.g. the languages of "Entry[de-DE]"); null where there are none.</summary>
		protected static IList<string> GetIndicesFromKeys(ICollection<string> keys, string prefix)
		{
			List<string> indices = new List<string>();
			foreach (string key in keys)
			{
				if (key.StartsWith(prefix + "[", StringComparison.Ordinal) && key.EndsWith("]", StringComparison.Ordinal))
				{
					indices.Add(key.Substring(prefix.Length + 1, key.Length - prefix.Length - 2));
				}
			}
			return indices.Count == 0 ? null : indices;
		}

		/// <summary>
		/// The formatted text (XML) of an entry text: its plain parts, and each field reference "\{nn}"
		/// as the field its pseudo property defines, the objects named found by their path.
		/// </summary>
		protected string ReplaceNameReferencesByGuidReferences(string entryText)
		{
			ArrayList fragments = new ArrayList();
			int position = 0;
			foreach (Match match in FieldReference.Matches(entryText ?? string.Empty))
			{
				if (match.Index > position)
				{
					fragments.Add(new TextFragment(Formats.None, string.Empty, entryText.Substring(position, match.Index - position)));
				}
				TextFragment field = this.FieldOf(int.Parse(match.Groups[1].Value));
				if (field != null)
				{
					fragments.Add(field);
				}
				position = match.Index + match.Length;
			}
			if (position < (entryText ?? string.Empty).Length)
			{
				fragments.Add(new TextFragment(Formats.None, string.Empty, entryText.Substring(position)));
			}
			return new FormattedTextXmlWriter(fragments).WriteFormattedTextXml();
		}

		private TextFragment FieldOf(int number)
		{
			string key = string.Format("FieldPseudoProperty[{0:D2}]", number);
			if (!this.ImportReader.Result.Properties.TryGetValue(key, out PropertyInfoValue definition) || !(definition?.Value is string text))
			{
				return null;
			}
			string[] parts = text.Split('|');
			if (parts[0] == "tag" && parts.Length >= 4)
			{
				TagFieldTextFragment tag = new TagFieldTextFragment(Formats.None, string.Empty, string.Empty)
				{
					Handle = this.GetHandleFromQualifiedName(TypeResolver.Tag, parts[1], null),
					Length = int.TryParse(parts[3], out int length) ? length : 0,
					FormatPattern = parts.Length > 4 ? parts[4] : string.Empty
				};
				if (Enum.IsDefined(typeof(DisplayTypes), parts[2]))
				{
					tag.DisplayType = (DisplayTypes)Enum.Parse(typeof(DisplayTypes), parts[2]);
				}
				return tag;
			}
			if (parts[0] == "textlist" && parts.Length >= 4)
			{
				return new TextlistFieldTextFragment(Formats.None, string.Empty, string.Empty)
				{
					TextlistHandle = this.GetHandleFromQualifiedName(TypeResolver.TextList, parts[1], null),
					TagHandle = this.GetHandleFromQualifiedName(TypeResolver.Tag, parts[2], null),
					Length = int.TryParse(parts[3], out int length) ? length : 0
				};
			}
			return null;
		}
	}
}
