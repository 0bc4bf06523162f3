using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Writes TypeFlags as hexadecimal with a 0x prefix and reads them back; the default value is
    /// never written.
    /// </summary>
    internal static class TypeFlagsXmlExtensions
	{
		public static TypeFlags ParseTypeFlagsAttribute(this XmlReader nav,
			string attrName, TypeFlags defaultFlags = TypeFlags.NoAllowed)
		{
			if (nav == null)
			{
				throw new ArgumentNullException("nav");
			}
			
			string attrValue = nav.GetAttribute(attrName);
			if (!String.IsNullOrEmpty(attrValue))
			{
				// Value is formatted as 0x00FF, so remove 0x cast to UInt16 and then convert to TypeFlags
				return (TypeFlags) (UInt16) UInt32.Parse(attrValue.Substring(2), NumberStyles.HexNumber);
			}
			return defaultFlags;
		}

		public static void WriteAttribute(this XmlWriter xw, string attrName, TypeFlags value, TypeFlags defaultFlags = TypeFlags.NoAllowed)
		{
			// Omitting default values keeps the XML short, and a missing attribute parses back to
			// the same default.
			if (value != defaultFlags)
			{
				// Write TypeFlags as string with format 0x00FF
				xw.WriteAttributeString(attrName, string.Format("0x{0:X}", (UInt16) value));
			}
		}
	}
}
