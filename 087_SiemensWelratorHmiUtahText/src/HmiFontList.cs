namespace Siemens.Welrator.Hmi.Utah.Text
{
	using System;
	using System.Collections;
	using System.Drawing;

	using Siemens.Welrator.Hmi.Utah.Checker;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Device;
	using Siemens.Welrator.Hmi.Utah.GraphX;
   
	/// <summary>
	/// Encapsulates a handle referencing a type of <see cref="FontListManager"/>.
	/// </summary>
	[DeepCopyAttribute]
    [ExcludeFromAudit]
	public class HmiFontList : HmiObject, IHmiFontList
	{
        #region Constructors and Destructor

        /// <summary>
		/// Initializes a new instance of <see cref="HmiFontList"/>
		/// </summary>
		public HmiFontList()
			: base()
		{
		}

        #endregion

        #region Properties

        /// <summary>
		/// Compares the fonts of this <see cref="HmiFontList"/> with those of the specified source object.
		/// </summary>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		public override bool CompareObject(ICopier copier, IHmiObject source, CopyModes copyMode)
		{
            // The type check uses BaseHmiObject, so wrappers around a font list compare by the
            // wrapped list's fonts.
            if (source == null || !(source.BaseHmiObject is HmiFontList))
            { return false; }

			IHmiFontList fontList = (IHmiFontList)source.BaseHmiObject;
			return fontList != null && FontResource.Equals(fontList.FontResource);
		}
		
		/// <summary>
		/// See also <see cref="HmiSubObject.BackReferences"/>
		/// </summary>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		protected override void BackReferenceAdded(HmiObjectHandle handle)
		{
			base.BackReferenceAdded(handle);
			// Only a deleted list is restored; a live list ignores added references.
			if (!Deleted)
            {
                return;
            }

			// A deleted list comes back once anything refers to it again, so an unused font list
			// is revived rather than recreated.
			if (BackReferences != null && 0 < BackReferences.Count)
			{
				UnDelete();
			}
		}
		
		/// <summary>
		/// See also <see cref="HmiSubObject.BackReferences"/>
		/// </summary>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		protected override void BackReferenceRemoved(HmiObjectHandle handle)
		{
			base.BackReferenceRemoved(handle);
			if (Deleted)
            {
                return;
            }

			// A font list exists only while something refers to it; losing the last back reference
			// deletes it.
			if (BackReferences == null || BackReferences.Count == 0)
			{
				Delete();
			}
		}
		
		/// <summary>
		/// Copies the properties of an object.
		/// </summary>
		/// <param name="source">The source object.</param>
		/// <exception cref="NoAccessException">Thrown if the object cannot be modified.</exception>
		/// <exception cref="ArgumentNullException">Thrown if source is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the operation cannot be completed for any other reasons.</exception>
		protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
		{
			HmiFontList fontList = source as HmiFontList;
			if (fontList == null)
			{
				base.DoCopyProperties(source, initData);
				return;
            }

            IFontResource resource = null;
			
            // Fonts passed in initData take precedence over the source list's fonts, letting a
            // copy carry replacement fonts.
            if (initData != null && initData.Contains("iFontResource"))
            {
                resource = (IFontResource)initData["iFontResource"];
            }
            else
            {
                resource = fontList.iFontResource;
            }

            if (resource != null)
            {
                // The copied fonts are wrapped in a new resource bound to this list's context and
                // device, then completed by the manager, so the copy never shares the source's
                // font table.
                iFontResource = this.FontListManager.CompleteFontResource(new FontResource(Context, this.DeviceNumber, resource));
            }
            else
            {
                // With no source fonts the list still gets an empty resource, so FontResource is
                // never null after a copy.
                iFontResource = new FontResource(Context, this.DeviceNumber);
            }
		}

        private FontListManager FontListManager
        {
            get { return this.Manager as FontListManager; }
        }
		
		[NoCompareAttribute]
		IFontResource iFontResource = null;
		
		/// <value>
		/// Gets the font.
		/// </value>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		[NotScan]
		public Font Font
		{
			get
			{
				return GetFont();
			}
		}
		
		/// <value>
		/// The list <see cref="Font"/> objects.
		/// </value>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		[NotScan]
		public Font this[string languageName]
		{
			get
			{
				return GetFont(languageName);
			}
		}
        #endregion

        #region Methods

        /// <returns>
		/// The <see cref="Font"/>.
		/// </returns>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		public Font GetFont()
		{
   			return GetFont(this.ProjectLanguageManager.EditingLanguageName);
		}

		/// <returns>
		/// The <see cref="Font"/> for the specified language.
		/// </returns>
		/// <param name="languageName">The language name.</param>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the operation cannot be completed for any other reasons.</exception>
		/// <exception cref="ArgumentException">Thrown if no unique language is specified.</exception>
		/// <exception cref="ArgumentNullException">Thrown if language is null.</exception>
        public Font GetFont(string languageName)
		{
			// Only culture names are accepted; an invalid or null name throws ArgumentException
			// rather than falling back.
			if (CultureInfoX.IsCultureName(languageName))
			{
				// A language without its own font gets a fallback font from the resource instead
				// of null.
				return FontResource.GetFontWithFallback(languageName);
			}
			throw new ArgumentException(string.Format("'{0}' is invalid!", languageName), "languageName");
		}

		/// <param name="newFont">The font.</param>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the operation cannot be completed for any other reasons.</exception>
		/// <exception cref="ArgumentNullException">Thrown if language is null.</exception>
		public void SetFont(Font newFont)
		{
			SetFont(this.ProjectLanguageManager.EditingLanguageName, newFont);
		}
		
		/// <param name="languageName">The language.</param>
		/// <param name="newFont" cref="Font">The font of the specified language.</param>
		/// <exception cref="InvalidHandleException">Thrown if the handle is invalid.</exception>
		/// <exception cref="NoAccessException">Thrown if the object cannot be modified.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the operation cannot be completed for any other reasons.</exception>
		/// <exception cref="ArgumentException">Thrown if no unique language is specified.</exception>
		/// <exception cref="ArgumentNullException">Thrown if language is null.</exception>
		public void SetFont(string languageName, Font newFont)
		{
			// The lock keeps the read, comparison and write of one language's font together
			// against concurrent SetFont calls.
			lock (this)
			{
				if (!CultureInfoX.IsCultureName(languageName))
				{
					throw new ArgumentException(string.Format("'{0}' is no valid language name!", languageName), "languageName");
				}
				
				Font oldFont = this.FontResource[languageName];
				// Reference inequality alone would flag an equal but distinct Font as a change;
				// the Equals check below suppresses that, so no modification or change event is
				// raised.
				bool fontChanged = oldFont != newFont;
				if (fontChanged && oldFont != null && oldFont.Equals(newFont))
				{
					fontChanged = false;
				}
				
				if (fontChanged)
				{
					// PrepareModification runs before the font is replaced so the object is ready
					// for change before its state differs.
					PrepareModification();
					this.FontResource[languageName] = newFont;
					// The old font is passed so listeners can see what was replaced for that
					// language.
					OnObjectChanged(languageName, oldFont);
				}
			}
        }
		#endregion

		#region IHmiSubObjectPersist implementation

		/// <summary>
		/// Gets or sets the additional properties of an object.
		/// </summary>
		[NotScan]
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject properties = base.Properties;
				// The font table is persisted under the LanguageFont key alongside the base
				// properties.
				properties[TransKeys.LanguageFont] = this.FontResource.InternalFontTable;
				return properties;
			}
			set
			{
				base.Properties = value;
				Hashtable fontMap = value[TransKeys.LanguageFont] as Hashtable;
				// Loading always replaces the resource, even when no font map is stored under the
				// key.
				this.iFontResource = new FontResource(Context, DeviceNumber, fontMap);
				// The extra properties are released once the font map has been taken over.
				value.FreeAdditionalProperties();
			}
		}
		#endregion

		#region Additional Methods and Properties
		internal IProjectLanguageManager ProjectLanguageManager
		{
			get
			{
                FontListManager fontListManager = this.manager as FontListManager;
                if (fontListManager != null)
                {
                  return fontListManager.ProjectLanguageManager;
                }

                // Without a FontListManager there is no language manager, and GetFont() and
                // SetFont(Font) will fail on the null.
                return null;
			}
		}
		
		/// <value>
		/// Encapsulates a list containing <see cref="Font"/> objects.
		/// </value>
		[NotScan]
		public IFontResource FontResource
		{
			get
			{
				// The resource is created on first access so a list that was never loaded or
				// copied still has an empty font table.
				if (iFontResource == null)
				{
					iFontResource = new FontResource(Context, DeviceNumber);
				}
                return iFontResource;
			}
        }

		public Hashtable LanguageFont
		{
			get
			{
				return FontResource.InternalFontTable;
			}
		}

		[NotScan]
		public Hashtable LanguageFontsForES2RT
		{
			get
			{
				Hashtable result = new Hashtable();
				using (IHmiObjectCollection languages = FontListManager.ProjectLanguageManager.GetLanguages())
				{
                    if (languages != null)
                    {
                        IHmiObject currentDevice = this.Device;
                        foreach (IHmiObject obj in languages)
                        {
                            ILanguage language = obj as ILanguage;
                            if ((language != null) && language.IsValid)
                            {
                                Font currentFont = GetFont(language.Name);
                                // Languages without a resolved font are left out, and a duplicated
                                // language name keeps only its first font.
                                if ((currentFont != null) && !result.Contains(language.Name))
                                {
                                    result.Add(language.Name, currentFont);
                                }
                            }
                        }
                    }
				}
				
				return result;
			}
		}
		
		public Size MaxSize(string s, Graphics graphics, bool windowsCE)
		{
			Size result = Size.Empty;
			using (IHmiObjectCollection languages = FontListManager.ProjectLanguageManager.GetLanguages())
            {
                if (languages != null)
                {
                    foreach (IHmiObject lang in languages)
                    {
                        if (lang != null)
                        {
                            // HC860 devices measure with the ES2 adjustment; all other generations
                            // use no adjustment.
                            GdiHelper.TextSpecialAdjust textSpecialAdjust = this.DeviceGeneration == DeviceGeneration.HC860 ?
                                      GdiHelper.TextSpecialAdjust.ES2 :
                                      GdiHelper.TextSpecialAdjust.NoAdjust;
                            Size newSize = GdiHelper.MeasureStringGdi(graphics, s, this[lang.Name], windowsCE, textSpecialAdjust);
                            // Width and height are maximised separately, so the result may combine
                            // the width of one language with the height of another; with no
                            // languages it stays Size.Empty.
                            result.Width = Math.Max(result.Width, newSize.Width);
                            result.Height = Math.Max(result.Height, newSize.Height);
                        }
                    }
                }
            }
            return result;
		}
   
		public class TransKeys
		{
            public const string LanguageFont = "LanguageFont"; /** This Object Language Font */
            public const string LanguageManager = "LanguageManager";  /** Language Manager */

            public TransKeys()
            {
            }
		}
		#endregion Additional Methods and Properties
    }
}
