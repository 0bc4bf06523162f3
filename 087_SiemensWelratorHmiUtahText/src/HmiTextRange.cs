using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This class represents the HMI text list entry. It is derived
	/// from the class HmiTextImageRange. The base class contains members
	/// which are common for the text and the image list entry. Only the functionality
	/// which is proper for the corresponding class is implemented here.
	/// </summary>
	public class HmiTextRange: HmiTextImageRange, IServiceProvider
	{
		#region Con-/Destruction
		/// <summary>
		/// Initializes a new instance of the HmiTextRange class.
		/// </summary>
		public HmiTextRange()
		{
		}


		#endregion

		// "decorated" UserFriendlyName getter

		#region Public instance properties

		/// <summary>
		/// Gets the user friendly name
		/// </summary>
		[Browsable(false), NotScan]
		override public string UserFriendlyName
		{
			get
			{
				ResourceManager  rm = new ResourceManager(this.GetType());
				if (rm != null)
				{
					// new ResourceManager never returns null, so the fallback branch is never
					// taken. A missing resource string makes GetString return null, which gives
					// just the quoted value.
					return rm.GetString("UserFriendlyName") + " '" + this.RangeValue.ToString() + "'";
				}
				else
				{
					return "Text list entry with the value '" + this.RangeValue.ToString() + "'";
				}
			}
		}

	    /// <summary>
		/// Gets or sets the handle of the HmiTextTextImageRange. Different types are specified
		/// by the used global handle.
		/// </summary>
		/// <returns>The handle of the HmiText</returns>
		/// <returns>The handle of the HmiTextImageRange</returns>
		[Category("TextList"),
		Description("Entry of the text list."),
		TypeConverter(typeof (HmiTextTypeConverter)),
		Editor(typeof (Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIFormattedTextEditor), typeof (UITypeEditor)),
		TextObjectProperties(TextTypeId=4, IsFormattedText=true),
		ApplicableTypes(".Text.HmiText", "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIFormattedTextEditor", "Siemens.Welrator.Hmi.Utah.Common.Base.HmiTextTypeConverter", "", true)]
		public override HmiObjectHandle EntryHandle
		{
			get { return base.EntryHandle; }
			set
			{
				if (base.EntryHandle != value)
				{
					HmiTextImageList parent = this.ListParent as HmiTextImageList;
					// Assigning an image handle to an entry of a text list does not store the
					// image. Instead the entry's own text object is created if needed, and its
					// text is set to the image's name, or to empty if the name is null.
					if (parent != null && parent.ListType == ListType.Text && value.HmiType == TypeResolver.TextImage)
					{
						if (base.entryHandle == HmiObjectHandle.Empty)
						{
							base.EntryHandle = this.CreateTextObject();
						}
						IBaseText textObj = this.entryHandle.GetHmiObject(this.Context) as IBaseText;
						if (textObj != null)
						{
							IHmiObject imageEntryObj = value.GetHmiObject(this.Context);
							if (imageEntryObj != null)
							{
								textObj.Text = FormattedTextXmlWriter.PlainTextToFormattedText(imageEntryObj.Name != null ? imageEntryObj.Name : string.Empty);
							}
						}
					}
					else
					{
						base.EntryHandle = value;
					}
					((HmiTextList) this.ListParent).TextEntryHandleObjectChanged(this.Handle, base.EntryHandle.GetHmiObject(this.Context) as IFormattedBaseText);
				}
			}
		}
		#endregion

		#region Implementation of IServiceProvider interface

		/// <summary>
		/// Returns an object that represents a service provided by the System.IServiceProvider.
		/// </summary>
		/// <param name="serviceType">A Type that represents the type of service object to return</param>
		/// <returns></returns>
		public object GetService(Type serviceType)
		{
			object result = null;

			// Service requests are delegated to the manager. The result is null if the manager is
			// not a service provider.
			if (result == null && this.Manager is IServiceProvider)
			{
				result = (this.Manager as IServiceProvider).GetService(serviceType);
			}
			return result;
		}
		#endregion

        #region Implementation of legacy protocol properties (backward compatible data)
#pragma warning disable EA0015

		/// <summary>
		/// Gets the max string length of the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		public static int MaxTextLengthEntryHandle { get { return 320; } }

		/// <summary>
		/// Gets an enum describing the field types of the derived property EntryHandle of the HmiTextRange class that may be inserted.
		/// </summary>
		public static FieldTypes FieldTypesEntryHandle { get { return FieldTypes.Reset; } }

		/// <summary>
		/// Gets the max number of tag fields that may be used in the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		public static int MaxTagFieldCountEntryHandle { get { return 8; } }

		/// <summary>
		/// Gets the max number of textlist fields that may be used in the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		public static int MaxTextlistFieldCountEntryHandle { get { return 8; } }

		/// <summary>
		/// Gets the supported formats of the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		/// <returns>Unknown</returns>
		public static Formats FormatsEntryHandle { get { return Formats.Unknown; } }

		/// <summary>
		/// Gets the supported nesting depth of the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		public static int EntryHandleNestingDepth { get { return 2; } }

		/// <summary>
		/// Gets the supported information about the format pattern attribute of the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		public static bool EntryHandleIsFormatPatternSupported { get { return true; } }

		/// <summary>
		/// Gets the supported information about the control tag of the derived property EntryHandle of the HmiTextRange class.
		/// </summary>
		public static bool EntryHandleIsControlTagSupported { get { return true; } }
#pragma warning restore
		#endregion Implementation of protocol properties

        #region FormattedText handling for es2rt

        /// <summary>
        /// Gets the formatted texts of the entry, keyed by property name.
        /// </summary>
        [Browsable(false), NotCloned]
        public IDictionary Es2rtFormattedTextList
        {
            get
            {
                // A new Hashtable is built on every access, so changes to it are not stored.
                return new Hashtable
                           {
                               { "EntryHandle", this.PrepareFormattedTextsForES2RT("EntryHandle") }
                           };
            }
        }

        /// <summary>
        /// Extracts the formatted texts in a case sensitive language independent way
        /// </summary>
        /// <param name="textPropertyName">Formatted text property name</param>
        protected Hashtable PrepareFormattedTextsForES2RT(string textPropertyName)
        {
            // We need a case sensitive name compare
            Hashtable result = new Hashtable();
            HmiObjectHandle handle = this.EntryHandle;
            IHmiText hmiText = handle.GetHmiObject(this.Context) as IHmiText;
            if (hmiText != null && hmiText.TextHashtableForES2RT != null)
            {
                ICollection<string> onlineLanguages = this.GetOnlineLanguages();
                // With no online languages the result stays empty, and no validation is done.
                if (onlineLanguages.Count > 0)
                {
                    MultiLanguageStringData notValidMLSD = null;
                    if (!this.DoIsValid(textPropertyName, handle, out notValidMLSD, ValidationScenario.ToOnlineDevice))
                    {
                        // When validation fails, the result holds only the NotValid key and no
                        // language texts.
                        result.Add("NotValid", notValidMLSD);
                    }
                    else
                    {
                        foreach (string language in onlineLanguages)
                        {
                            if (hmiText.IsFormattedText)
                            {
                                IList textFragments = ((IFormattedBaseText)hmiText).GetTextFragments(language);
                                // For formatted text, a language with no fragments is left out.
                                // Plain text always gets an entry, even if its text is empty.
                                if (textFragments != null && textFragments.Count > 0)
                                {
                                    result.Add(language, textFragments);
                                }
                            }
                            else // plain texts are converted to formatted texts, too.
                            {
                                IList textFragments = new[]
                                                          {
                                                              new TextFragment(
                                                                  Formats.Unknown,
                                                                  String.Empty,
                                                                  hmiText[language])
                                                          };
                                result.Add(language, textFragments);
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns a language list
        /// </summary>
        /// <returns></returns>
        protected IList<string> GetOnlineLanguages()
        {
            // Both casts throw if the service or the online-language manager is missing, and this
            // is not checked.
            IManagerHost managerHost = (IManagerHost)this.Context.GetService(typeof(IManagerHost));
            IOnlineLanguageManager onlineLanguageManager = (IOnlineLanguageManager)managerHost[TypeResolver.OnlineLanguage];
            return onlineLanguageManager.GetOnlineLanguages(this.Device);
        }
        #endregion FormattedText handling for es2rt

        #region Implementation of ChildObject changed notifications

        /// <summary>
        /// Called upon ChildObjectChanged-events
        /// </summary>
        /// <param name="child">The changed object</param>
        /// <param name="args">Event arguments</param>
        /// <param name="pendingNotifys">The number of pending notifys.</param>
        protected override void DoOnChildObjectChanged(
            object child, 
            ObjectChangedEventArgs args,
            int pendingNotifys)
        {
            // Only a change to a culture-named property that had a string old value refreshes the
            // parent's forward references.
            if (CultureInfoX.IsCultureName(args.PropertyName) && args.OldValue is string)
            {
                // the culture object has been changed
                IHmiObject hmiChild = child as IHmiObject;
                if (hmiChild != null)
                {
                    // and the culture which has been changed is from our sub tree -> update the ListParent
                    if (hmiChild.Handle == this.EntryHandle)
                    {
                        ((HmiTextList)this.ListParent).TextEntryHandleObjectChanged(this.Handle, child as IFormattedBaseText);
                    }
                }
            }
            return;
        }
        
        /// <summary>
        /// Called upon ChildObjectDeleted-events
        /// </summary>
        /// <param name="child">The changed object</param>
        /// <param name="args">Event arguments</param>
        /// <param name="pendingNotifys">The number of pending notifys.</param>
        protected override void DoOnChildObjectDeleted(
            object child, 
            ObjectDeletedEventArgs args,
            int pendingNotifys)
        {
            IHmiObject hmiChild = child as IHmiObject;
            if (hmiChild != null)
            {
                // the deleted object is our entry -> update the ListParent
                if (hmiChild.Handle == this.EntryHandle)
                {
                    ((HmiTextList) this.ListParent).TextEntryHandleObjectDeleted(this.Handle);
                }
            }
        }

        /// <summary>
        /// Called upon ChildObjectUnDeleted-events
        /// </summary>
        /// <param name="child">The changed object</param>
        /// <param name="args">Event arguments</param>
        /// <param name="pendingNotifys">The number of pending notifys.</param>
        protected override void DoOnChildObjectUnDeleted(
            object child, 
            ObjectUnDeletedEventArgs args,
            int pendingNotifys)
        {
            IHmiObject hmiChild = child as IHmiObject;
            if (hmiChild != null)
            {
                // the restored object is our entry -> update the ListParent
                if (hmiChild.Handle == this.EntryHandle)
                {
                    ((HmiTextList) this.ListParent).TextEntryHandleObjectAdded(this.Handle, child as IFormattedBaseText);
                }
            }
        } // HmiTextRange::DoOnChildObjectUnDeleted

        #endregion Implementation of ChildObject changed notifications
    }
}
