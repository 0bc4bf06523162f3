/*
 * Turns clipboard data back into objects for the browsable-member clipboard type. Both overloads
 * throw on a null source and on a clipboard type that is missing, empty or different from the type
 * string that ClipboardFormatter reports. Only the in-memory path returns an object, the wrapped
 * member of a ClipboardFormatter; the XML path validates its input and then returns null.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
	internal class ClipboardFormatObjectResolver : DlcBase, IObjectResolver
	{
		object IObjectResolver.ResolveObject(IWorkingContext workingContext, IClipboardFormattable sourceObject, IClipboardTypeDescriptor clipboardType)
		{
			if (sourceObject == null)
			{
				throw new ArgumentNullException("sourceObject", "The parameter must not be NULL!");
			}
			Exception ex = CheckClipboardTypeDescriptor(clipboardType);
			if (ex != null)
			{
				throw ex;
			}
			if (sourceObject is ClipboardFormatter clipboardFormatter)
			{
				return clipboardFormatter.Member;
			}
			// A formattable object of any other class passes validation but resolves to null.
			return null;
		}

		object IObjectResolver.ResolveObject(IWorkingContext workingContext, XmlReader objectDescription, IClipboardTypeDescriptor clipboardType)
		{
			if (objectDescription == null)
			{
				throw new ArgumentNullException("objectDescription", "The parameter must not be NULL!");
			}
			Exception ex = CheckClipboardTypeDescriptor(clipboardType);
			if (ex != null)
			{
				throw ex;
			}
			return null;
		}

		/// <summary>
		/// Returns the exception instead of throwing it so that both overloads can throw it
		/// themselves; null means the descriptor is accepted.
		/// </summary>
		private static Exception CheckClipboardTypeDescriptor(IClipboardTypeDescriptor clipboardType)
		{
			if (clipboardType == null)
			{
				return new ArgumentNullException("clipboardType", "The parameter must not be NULL!");
			}
			if (string.IsNullOrEmpty(clipboardType.Type))
			{
				return new ArgumentException("The clipboard type must neither be NULL nor empty!", "clipboardType");
			}
			if (clipboardType.Type != "Clipboard::Siemens.Welrator.Lang.BlockInterface.BrowsableMember")
			{
				return new ArgumentException($"The specified clipboard-type \"{clipboardType.Type}\" is not supported by this object-resolver!", "clipboardType");
			}
			return null;
		}
	}
}
