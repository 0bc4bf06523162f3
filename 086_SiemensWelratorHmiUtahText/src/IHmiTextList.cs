using System;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	// The interface which is used as common interface by multilingual objects.
	public interface IHmiTextList
	{
		// This event will be fired by a TextList object which has changed e.g. AddText()
		event System.EventHandler OnTextListEntryChanged;

		/// <summary>
		/// Property to retrieve the HashTable where fieldnumbers and referenced Fieldids and texts are stored.
		/// 
		/// Key:   The handle of the referenced object
		/// Value: A ForwardReferencedFieldsInfo object, which contains a list of textfieldnumbers that reference the handle,
		///              and a Boolean that is set to true if the handle points to a text object.
		/// </summary>
		IDictionary<HmiObjectHandle, ForwardReferencedFieldsInfo> ForwardReferencedFields { get;}

		/// <summary>
		/// This function walks recursive through all referenced TextLists of a TextList and counts
		/// how many tags and textLists it found in all lists and subLists. And how many nested textlists
		/// are in a textlist. This function is designed to give a hint about that textlists could not be nested
		/// too much  because since the system has a limited stack it may lead to unpredictable results like
		/// crashing in Configuration Editor.
		/// </summary>
		/// <param name="numberNestedTextlistsComplete">Incremented by number of found textlists which reference other textlists (Textlist in Textlist)</param>
		/// <param name="maxNumberReferencedTagFields">Maximum number of fields in a textlist textlist that reference a tag</param>
		/// <param name="maxNumberReferencedTextLists">Maximum number of fields in a textlist textlist that reference a textlist</param>
		/// <param name="maxNumberReferencedTagsAndTextLists">Maximum number of fields in a textlist referenceing tags and textlists</param>
		/// <param name="maxNumberNestedTextlists">Maximum sequence of nested textlists (Textlist in Textlist in Textlist ...</param>
		/// <returns>True if check was not aborted because there were too many nested textlists.</returns>
		bool RecursiveCheckTextList(int maxTextListRecursion, ref int numberNestedTextlistsComplete, out int maxNumberReferencedTagFields, out int maxNumberReferencedTextLists, out int maxNumberReferencedTagsAndTextLists, out int maxNumberNestedTextlists);
	}
}
