using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The persisted properties of a text: its texts by language (formatted and plain), its hash
	/// code, its text type, length and kind flags, and a store of further data (user data,
	/// translation status). A property that was never set reads as its type's default.
	/// </summary>
	[Serializable]
	public class BaseTextPersistObject : HmiObjectPersistObject
	{
		public BaseTextPersistObject(Type hmiType)
			: base(hmiType)
		{
		}

		public Hashtable FormattedTextTable
		{
			get { return this["FormattedTextTable"] as Hashtable; }
			set { this["FormattedTextTable"] = value; }
		}

		public Hashtable PlainTextTable
		{
			get { return this["PlainTextTable"] as Hashtable; }
			set { this["PlainTextTable"] = value; }
		}

		public uint[] HashCode
		{
			get { return this["HashCode"] as uint[]; }
			set { this["HashCode"] = value; }
		}

		public string TextType
		{
			get { return this["TextType"] as string; }
			set { this["TextType"] = value; }
		}

		public int MaxLength
		{
			get { return this["MaxLength"] is int value ? value : 0; }
			set { this["MaxLength"] = value; }
		}

		public bool IsFormattedText
		{
			get { return this["IsFormattedText"] is bool value && value; }
			set { this["IsFormattedText"] = value; }
		}

		public bool IsHiddenText
		{
			get { return this["IsHiddenText"] is bool value && value; }
			set { this["IsHiddenText"] = value; }
		}

		public bool IsSystemMessageText
		{
			get { return this["IsSystemMessageText"] is bool value && value; }
			set { this["IsSystemMessageText"] = value; }
		}

		public bool IsMultiline
		{
			get { return this["IsMultiline"] is bool value && value; }
			set { this["IsMultiline"] = value; }
		}

		public Hashtable MiscDataStore
		{
			get { return this["MiscDataStore"] as Hashtable; }
			set { this["MiscDataStore"] = value; }
		}
	}
}
