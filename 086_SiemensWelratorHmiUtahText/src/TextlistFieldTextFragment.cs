using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Interfaces;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This class represents text that is displayed in a run-time environment. 
	/// The text content will be simulated
	/// The content is represented as a string with the length defined in length.
	/// This class represents text that is displayed in a run-time environment. 
	/// The length defined in length represents the space (in characters) alloted in the run-time screen to display 
	/// of the result of this text.
	/// The textlist text will be simulated. It behaves like a field
	/// </summary>  
	public class TextlistFieldTextFragment:
		FieldTextFragment
	{
		protected int length;
		protected HmiObjectHandle textlistHandle = HmiObjectHandle.Empty;
		protected string textlistObjectFullPath;
		protected HmiObjectHandle tagHandle = HmiObjectHandle.Empty;
		protected string tagObjectName;
        /// <summary>
        /// The length of the filed text.
        /// </summary>
		public int Length
		{
			get { return length; }	
			set { length = value; }
		}
		/// <summary>
		/// Interface method override
		/// </summary>
		public override int CalcLength
		{
			get { return length; }
		}
        /// <summary>
        /// HmiObjecthandle of the referenced textlist.
        /// </summary>
        public HmiObjectHandle TextlistHandle
        {
            get { return textlistHandle; } set { textlistHandle = value; }
        }
        /// <summary>
        /// Full qualified object name of the referenced textlist
        /// </summary>
        public string TextlistObjectName
        {
            get { return textlistObjectFullPath; }
            set { textlistObjectFullPath = value; }
        }
        /// <summary>
        /// HmiObjectHandle of referenced tag (internas tag or archive tag)
        /// </summary>
        public HmiObjectHandle TagHandle
        {
            get { return tagHandle; } set { tagHandle = value; }
        }
        /// <summary>
        /// Full qualified object name of the referenced tag (internas tag or archive tag)
        /// </summary>
        public string TagObjectName
        {
            get { return tagObjectName; }
            set { tagObjectName = value; }
        }

        /// <summary>
        /// Add xmlTextWriter tags to the tag stream.
        /// XMLTag method
        /// </summary>
        /// <param name="xmlTextWriter"></param>
        /// <param name="guidAsName">if true write Guid as name</param>
        protected override void XmlWriteProlog(XmlTextWriter xmlTextWriter, bool guidAsName)
        {
            // Call original
            base.XmlWriteProlog(xmlTextWriter, guidAsName);

            // mark the fragment type so that switching between languages works
            xmlTextWriter.WriteAttributeString("type", "textlist");

            // write the text and its attibutes
            // write text list object handle
            if (guidAsName == false)
            {
                xmlTextWriter.WriteElementString("textlisthandle", XmlConvert.ToString(TextlistHandle.Id));
                // write tag object handle
                string taghandlestring = XmlConvert.ToString(TagHandle.Id);
				xmlTextWriter.WriteElementString("taghandle", taghandlestring );
			    // The handle type is written only for tags whose type is the screen module tag
			    // type, and only when that type is known.
			    if (TypeResolver.ScreenModuleTag != null && TypeResolver.ScreenModuleTag == TagHandle.HmiType)
			    {
			        xmlTextWriter.WriteElementString("handletype", TagHandle.HmiType.FullName );
			    }
			}
			else
			{
				// In name mode the object names replace the handle ids, and a null name is written
				// as an empty element so both elements are always present.
				xmlTextWriter.WriteElementString( "textlisthandle", TextlistObjectName != null ? TextlistObjectName : string.Empty);
				xmlTextWriter.WriteElementString( "taghandle", TagObjectName != null ? TagObjectName : string.Empty);
			}
			// write text length
			xmlTextWriter.WriteElementString("length", XmlConvert.ToString(length));
        }

        /// <summary>
        /// Referenced object GUIDs, that can be updated, are returned in a list of GUID lists
        /// </summary>
        public override IList ReferencedHandles
        {
            get
            {
			    // Always two entries in fixed order, textlist then tag; ReplaceHandles relies on
			    // this order.
			    return new HmiObjectHandle[]{TextlistHandle, TagHandle};
            }
        }

        /// <summary>
        /// Sets new objects guids to the replace guid list to be in the old (referenced) scheme
        /// </summary>
        /// <param name="replaceHandleList">new referenced guid lists</param>
        /// <returns>old referenced guid lists were changed guids are replaced with the new</returns>
        public override IList ReplaceHandles(IList replaceHandleList)
        {
			IList oldHandleList = replaceHandleList; // for the case that the number of guid lists doesn't match
            // Handles are replaced only when exactly two entries are given, matching textlist then
            // tag; any other count returns the given list unchanged and changes nothing.
            if (replaceHandleList != null && ReferencedHandles != null && replaceHandleList.Count == ReferencedHandles.Count && replaceHandleList.Count == 2)
            {
				// The returned list is a copy, so clearing entries below does not alter the
				// caller's list.
				oldHandleList = new ArrayList(replaceHandleList);
				if (TextlistHandle != (HmiObjectHandle)replaceHandleList[0])
                {
					TextlistHandle = (HmiObjectHandle)replaceHandleList[0];
                }
                else
                {
                    // An unchanged textlist handle is reported as Empty in the returned list; only
                    // real replacements keep their value.
                    oldHandleList[0] = HmiObjectHandle.Empty;
                }
                if (TagHandle != (HmiObjectHandle)replaceHandleList[1])
                {
					TagHandle = (HmiObjectHandle)replaceHandleList[1];
                }
                else
                {
                    // Same rule for the tag handle in the second slot.
                    oldHandleList[1] = HmiObjectHandle.Empty;
                }
            }
            return oldHandleList;
        }

		/// <summary>
		/// standard constructor
		/// length of the field
		/// </summary>
		public TextlistFieldTextFragment( Formats format, string formatTags,string text) :
			// base with given text
			base(format, formatTags, text, FieldTypes.textlistfield)
		{

		}

		/// <summary>
		/// Interface method override
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetDisplayText(IContext context)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The display text is the digit '0' repeated length times, e.g. length 5 gives
			// "00000"; a negative length makes Append throw.
			sb.Append('0',length);

			return sb.ToString(); 
		}

		/// <summary>
		/// Returns the plain text representation with the name of the referenced textlist
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetPlainText(IContext context)
		{
			string plainText = "<textlist";
			string textlistName = string.Empty;
			// if context is null --> use the object name to get the name of the object
			if (context != null)
			{
				// With a context the name comes from resolving the handle; if it does not resolve,
				// no name is shown.
				IHmiObject textListObject = TextlistHandle.GetHmiObject(context);
				if (textListObject != null)
				{
					textlistName = textListObject.Name;
				}
			}
			else
			{
				if (TextlistObjectName != null && TextlistObjectName.Length > 0)
				{
					// Only the part after the last backslash is kept, e.g. a path ending in
					// "\Lists\Colors" gives "Colors"; a name without a backslash is kept whole.
					textlistName = TextlistObjectName.Substring((TextlistObjectName.LastIndexOf("\\") + 1));
				}
			}

			// With no name the result is just "<textlist>".
			if (textlistName.Length > 0)
			{
				plainText += " " + textlistName;
			}
			plainText += ">";
			return plainText;
		}

		/// <summary>
		/// Returns the text format attributes hashcode
		/// </summary>
		/// <returns>int</returns>
		public override int GetHashCode()
		{
			// Each reference hashes by its object name only when its handle is empty and a name is
			// set, otherwise by the handle, so this matches the comparison rule in Equals.
			return base.GetHashCode()
				^ (TextlistHandle == HmiObjectHandle.Empty && TextlistObjectName != null ? TextlistObjectName.GetHashCode() : TextlistHandle.GetHashCode())
				^ (TagHandle == HmiObjectHandle.Empty && TagObjectName != null ? TagObjectName.GetHashCode() : TagHandle.GetHashCode() )
				^ length.GetHashCode();
		}

		/// <summary>
		/// Compares two objects
		/// </summary>
		/// <param name="obj">object to compare to</param>
		/// <returns>true if the objects are equal</returns>
		public override bool Equals(object obj)
		{
			if (base.Equals(obj))
			{
				// Equal hash codes are required before the field-by-field checks, so objects with
				// different hashes are never equal.
				if (obj != null && obj.GetType() == GetType() && GetHashCode() == ((TextlistFieldTextFragment)obj).GetHashCode())
				{
					// A pair of references is compared by name only when both sides have an empty
					// handle and a non-null name; in every other case the handles decide, so a
					// name never matches a handle.
					if (((TextlistHandle == HmiObjectHandle.Empty && TextlistObjectName != null && ((TextlistFieldTextFragment)obj).TextlistHandle == HmiObjectHandle.Empty && ((TextlistFieldTextFragment)obj).TextlistObjectName != null) 
						? TextlistObjectName.Equals(((TextlistFieldTextFragment)obj).TextlistObjectName) : TextlistHandle.Equals(((TextlistFieldTextFragment)obj).TextlistHandle)))
					{
						if ((((TagHandle == HmiObjectHandle.Empty && TagObjectName != null && ((TextlistFieldTextFragment)obj).TagHandle == HmiObjectHandle.Empty && ((TextlistFieldTextFragment)obj).TagObjectName != null) 
							? TagObjectName.Equals(((TextlistFieldTextFragment)obj).TagObjectName) : TagHandle.Equals(((TextlistFieldTextFragment)obj).TagHandle))
							&& length.Equals(((TextlistFieldTextFragment)obj).length)))
						{
							return true;
						}
					}
				}
			}
			return false;
		}		
	}
}
