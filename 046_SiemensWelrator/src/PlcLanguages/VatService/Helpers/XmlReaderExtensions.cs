/*
 * Moves an XmlReader to the next element with a given name, or leaves it in place when it already
 * sits on one.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Helpers
{
	using System;
	using System.Xml;

	public static class XmlReaderExtensions
	{
		public static bool ReadToFollowingElement(this XmlReader reader, string nodeName)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// This check ignores case, while ReadToFollowing matches the name exactly and returns
			// false at end of input.
			bool found = string.Equals(reader.Name, nodeName, StringComparison.InvariantCultureIgnoreCase)
			             && reader.NodeType == XmlNodeType.Element;

			if (!found)
			{
				found = reader.ReadToFollowing(nodeName);
			}

			return found;
		}
	}
}
