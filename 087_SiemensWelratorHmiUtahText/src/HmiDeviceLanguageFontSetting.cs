/*
 * Holds, per HMI device and language, the default font, the device's fixed font families and a
 * small set of user-configurable font families, and shows them in a property grid through custom
 * property descriptors. Fixed family names and limits come from the
 * DeviceLanguageFontSettingManager. The configurable slots live in a
 * BaseConfiguredFontFamilyCollection kept in this object and wrapped by a per-language
 * ConfiguredFontFamilyCollection. Most values are built lazily and cached in fields that
 * DoCleanUpForDestroy and CleanUpCache drop, so they are rebuilt on the next read. The default
 * font is passed to SetLockIndex, and the IndexLockedChanged handler makes the matching slot
 * descriptor read-only. Persistence runs through the Properties bag, validation through the
 * DoIsValid overrides, and printing writes XML entries.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Siemens.Welrator.Hmi.Utah.Common;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
    using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
    using Siemens.Welrator.Hmi.Utah.Common.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Common.Localize;
    using Siemens.Welrator.Hmi.Utah.Common.Services.APIHandle;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.CommonToolHelpers;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;

    /// <summary>
    /// Device/language-specific settings for the font used on an HMI device.
    /// </summary>
    [TypeConverter(typeof(LocalizableTypeConverter))]
    [NoReplace()]
    public class HmiDeviceLanguageFontSetting : NameCrazyHmiObject, IPropertyDescriptor, IHmiDeviceLanguageFontSetting, IDisplayName, IInternalHmiDeviceLanguageFontSetting, IProvidePrintingXmlData
    {
        /// <summary>
        /// Set from the initial value of DefaultFont.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private string initialDefaultFontFamilyName;

        /// <summary>
        /// The cached Font object.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private Font defaultFont;

        /// <summary>
        /// Cached collection of configurable font families.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private ConfiguredFontFamilyCollection configurableFontFamilyCollection;

        /// <summary>
        /// Cached collection of font families installed on the HMI device that match the current language.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private CultureFontCollection cultureFontCollection;

        /// <summary>
        /// Cache for the maximum number of configurable font families that this language contains.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private int numberOfFontFamilies;

        /// <summary>
        /// Is numberOfFontFamilies cached.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private bool IsNumberOfFontFamiliesRead;

        /// <summary>
        /// Cached descriptors for the configurable font families.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private ConfiguredFontFamilyTypeDescriptor[] fontFamilyTypeDescriptors;

        /// <summary>
        /// Cached descriptors for the fixed font families.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private FixedFontFamilyTypeDescriptor[] fixedFontFamilyTypeDescriptors;

        /// <summary>
        /// Cached value of <see cref="FixedFontFamilies"/>.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private ICollection fixedFontFamilies;

        /// <summary>
        /// Cached CultureInfoX.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private CultureInfoX cultureInfoX;

        /// <summary>
        /// Holds all up to 4 configurable font families
        /// Configuration depends on font installation status on PC
        /// Must be shared among all languages, so must be kept (cached) here
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private BaseConfiguredFontFamilyCollection theBaseConfiguredFontFamilyCollection;

        /// <summary>
        /// Backing field of FontInstallable. It is saved and restored under the "FontInstallable"
        /// key of the Properties bag, and on load only a boxed bool is accepted.
        /// </summary>
        [UtahIgnore()]
        [NoCompare()]
        private bool fontInstallable = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="HmiDeviceLanguageFontSetting"/> class.
        /// </summary>
        public HmiDeviceLanguageFontSetting()
        {
        }

        /// <summary>
        /// Copies from another setting. After the base copy, the default font is cloned only when
        /// the source has one and carries the same Name, so a font set for one language never moves
        /// to another. Then each non-null configured family of the source's base object is pushed
        /// into this object's base object through SetConfiguredFontFamily.
        /// </summary>
        protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
        {
            base.DoCopyProperties(source, initData);
            if (source is HmiDeviceLanguageFontSetting)
            {
                //
                // There must be a new instance of the Font object created here.
                // It turns out that sometimes the Font objects are shared, and this causes a deadlock
                // in GDI+ when trying to use a shared object on two different Graphics objects at the
                // same time. The moving of an object in the FlowLayoutPanel causes a deadlock if the
                // Font is shared.
                //
                HmiDeviceLanguageFontSetting theSource = (HmiDeviceLanguageFontSetting)source;

                if (
                    (null != (theSource).defaultFont)
                    && (source.Name == this.Name))
                {
                    this.defaultFont = theSource.defaultFont.Clone() as System.Drawing.Font;
                }
            }

            HmiDeviceLanguageFontSetting source2 = source.BaseHmiObject as HmiDeviceLanguageFontSetting;
            // Null slots in the source are skipped rather than copied, so a family already
            // configured here is kept when the source has none at that index.
            // SetConfiguredFontFamily also ignores unchanged names and invalid indices.
            if ((source2 != null) && (source2.ConfiguredFontFamilies != null))
            {
                for (int i = 0; i < source2.ConfiguredFontFamilies.Count; i++)
                {
                    System.Drawing.FontFamily fontFamily = source2.ConfiguredFontFamilies[i] as System.Drawing.FontFamily;
                    if (fontFamily != null)
                    {
                        this.SetConfiguredFontFamily(fontFamily, i);
                    }
                }
            }
        }

        /// <summary>
        /// Validates a candidate value for a named property, and a failure from the base check
        /// wins. DefaultFont is invalid only when null, and ConfiguredFontFamilyN is invalid only
        /// when it names the reserved family checked below. Any other property keeps the base
        /// result. A reason text is produced only when the scenario includes a
        /// ForCompileDownloadAndSimulate flag, so checks in other scenarios fail without a message.
        /// </summary>
        protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            bool b = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);
            if (!b)
            {
                return b;
            }
            if (propertyName == "DefaultFont")
            {
                // The DefaultFont branch always returns below, so any invalidReason from the base
                // call is cleared even when the value is valid.
                invalidReason = null;
                if (valueToValidate == null)
                {
                    b = false;
                    if ((reason & ValidationScenario.ForCompileDownloadAndSimulate) != 0)
                    {
                        // The message names initialDefaultFontFamilyName. FixedFontFamilies fills
                        // it with the first fixed family name, or a placeholder when the device
                        // lists none. It stays null if FixedFontFamilies has not been read since
                        // the last cleanup.
                        invalidReason = new MultiLanguageStringData("DefaultFontNotInstalled", typeof(HmiDeviceLanguageFontSetting), initialDefaultFontFamilyName);
                    }
                }
                return b;
            }
            // Properties that are neither DefaultFont nor a configured slot keep the base result
            // unchanged.
            if (!propertyName.StartsWith("ConfiguredFontFamily"))
            {
                return b;
            }
            System.Drawing.FontFamily fontFamily = valueToValidate as System.Drawing.FontFamily;
            // A null family counts as valid. A non-null one fails only when its name equals the
            // reserved name, compared ignoring case with invariant rules.
            b = null == fontFamily || false == fontFamily.Name.Equals("nortaVel_flexible_smart", StringComparison.InvariantCultureIgnoreCase);
            // Valid values, and invalid values outside compile, download and simulate, return
            // without a reason. Only the remaining case reaches the message below.
            if (b || 0 == (reason & ValidationScenario.ForCompileDownloadAndSimulate))
            {
                return b;
            }
            invalidReason = new MultiLanguageStringData("ReservedFontNotAllowed", typeof(HmiDeviceLanguageFontSetting), fontFamily.Name);
            return b;
        }

        /// <summary>
        /// Validates the current state rather than a candidate value. For any name containing
        /// ConfiguredFontFamily, the slot number is taken from the last character alone, so
        /// "ConfiguredFontFamily2" gives 2. The result is whether the per-language collection
        /// accepts that index.
        /// </summary>
        protected override bool DoIsValid(string propertyName, bool raw, bool bReasonRequested, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            try
            {
                if (propertyName.IndexOf("ConfiguredFontFamily") >= 0)
                {
                    char index = propertyName[propertyName.Length - 1];
                    // A non-digit last character, as in "ConfiguredFontFamilies", makes
                    // Convert.ToInt32 throw a FormatException. That is a SystemException, so the
                    // handler below logs it and false is returned.
                    int value = System.Convert.ToInt32(new string(new char[]
                    {
                        index
                    }));
                    // The per-language collection exists only after ConfiguredFontFamilies has
                    // been read with a positive family count, so before that every slot reports
                    // invalid.
                    if (this.configurableFontFamilyCollection == null)
                    {
                        return false;
                    }

                        return !this.configurableFontFamilyCollection.IsInvalid(value);
                }

                    // Other property names go to the base check; an exception raised there is also
                    // logged and yields false.
                    return base.DoIsValid(propertyName, raw, bReasonRequested, out invalidReason);
            }
            catch (System.SystemException exc)
            {
                DeviceFontSettingDebug.LogException(this, exc);
            }
            return false;
        }

        /// <summary>
        /// Drops every cached value and the font when the object is destroyed. cultureInfoX and
        /// cultureFontCollection are not cleared here.
        /// </summary>
        protected override void DoCleanUpForDestroy()
        {
            this.configurableFontFamilyCollection = null;
            this.numberOfFontFamilies = 0;
            this.IsNumberOfFontFamiliesRead = false;
            this.fontFamilyTypeDescriptors = null;
            this.fixedFontFamilyTypeDescriptors = null;
            this.fixedFontFamilies = null;
            this.initialDefaultFontFamilyName = null;
            this.theBaseConfiguredFontFamilyCollection = null;
            this.defaultFont = null;
        }

        /// <summary>
        /// Sets the configured font families.
        /// </summary>
        /// <param name="newFamily">New Family.</param>
        /// <param name="index">Index.</param>
        public void SetConfiguredFontFamily(System.Drawing.FontFamily newFamily, int index)
        {
            // The write always goes to the collection of BaseHmiObject, not of this instance, so a
            // call made on a copy changes the base object. Nothing happens for an invalid index, a
            // null family, or a family whose name matches the current one. Otherwise
            // PrepareModification runs before the write, and the change is announced under
            // "ConfiguredFontFamilyCollection" with the old family.
            HmiDeviceLanguageFontSetting baseObject = BaseHmiObject as HmiDeviceLanguageFontSetting;
            if (baseObject != null)
            {
                ConfiguredFontFamilyCollection configuredFontFamilies = baseObject.ConfiguredFontFamilies as ConfiguredFontFamilyCollection;
                if (configuredFontFamilies != null && !configuredFontFamilies.IsInvalid(index))
                {
                    System.Drawing.FontFamily currentValue = configuredFontFamilies[index];
                    if (newFamily != null && HmiDeviceLanguageFontSetting.IsFontFamilyChanged(currentValue, newFamily))
                    {
                        baseObject.PrepareModification();
                        configuredFontFamilies[index] = newFamily;
                        baseObject.OnObjectChanged("ConfiguredFontFamilyCollection", currentValue);
                    }
                }
            }
        }

        /// <summary>
        /// Lazily built default font. When none is cached, the height in points comes from the
        /// device info "Font_HeightDefault", the character set from the language's culture, and the
        /// family from the first fixed family. If that slot is null because its FontFamily could
        /// not be created, FontGenerator builds the font instead. With no height info, nothing is
        /// built and null is returned.
        /// </summary>
        [Editor(typeof(UIDeviceFontSettingDefaultFontEditor), typeof(UITypeEditor))]
        public Font DefaultFont
        {
            get
            {
                if (this.defaultFont == null)
                {
                    object fontHeightDefault = this.RealManager.GetDeviceTypeInfo(this, "Font_HeightDefault");
                    if (fontHeightDefault != null)
                    {
                        int height = (int)fontHeightDefault;
                        // Character set used when CultureInfo yields no culture; otherwise FontAPI
                        // picks one from the culture.
                        byte charset = 1;
                        if (this.CultureInfo != null)
                        {
                            charset = FontAPI.GetCharacterSet(this.CultureInfo);
                        }

                        Font defaultFontRetton = null;
                        // Reading FixedFontFamilies here also sets initialDefaultFontFamilyName,
                        // which the DefaultFont validation message relies on.
                        System.Drawing.FontFamily fontForLanguage = ((ReadOnlyFontFamilyCollection)this.FixedFontFamilies)[0];
                        if (fontForLanguage == null)
                        {
                            defaultFontRetton = FontGenerator.GenerateFont("SiemensSans Pro GlobalCS", (float)height, FontStyle.Regular, GraphicsUnit.Point, charset, false);
                        }
                        else
                        {
                            try
                            {
                                defaultFontRetton = new Font(fontForLanguage, (float)height, FontStyle.Regular, GraphicsUnit.Point, charset, false);
                            }
                            catch (ArgumentException)
                            {
                                // A family that cannot build a regular-style font returns null
                                // without caching, so the next read tries again.
                                return null;
                            }
                        }

                        // The font is stored through the setter so its availability check, lock
                        // update and change notification apply. If the setter rejects the font,
                        // defaultFont stays null, this getter returns null, and the next read
                        // tries again.
                        this.DefaultFont = defaultFontRetton;
                    }
                }
                return this.defaultFont;
            }

            set
            {
                // Null is always accepted and clears the font. A non-null font needs a family
                // whose name is in AvailableFontFamiliesForDefaultFontFamily, and it must differ
                // from the current font by FontGenerator.CreateFontId. An equal or unavailable
                // font is ignored without notification.
                if (value == null || (IsAvailableAsDefaultFontFamily(value.FontFamily)
                                      && FontGenerator.CreateFontId(this.defaultFont) != FontGenerator.CreateFontId(value)))
                {
                    PrepareModification();
                    Font oldValue = this.defaultFont;
                    this.defaultFont = value;

                    try
                    {
                        // The shared configurable collection receives the new font so it can move
                        // its locked slot, and its IndexLockedChanged event then reaches
                        // OnIndexLockedChanged. Failures are logged and do not stop the change
                        // notification.
                        if (this.theBaseConfiguredFontFamilyCollection != null)
                        {
                            this.theBaseConfiguredFontFamilyCollection.SetLockIndex(this.defaultFont);
                        }
                    }
                    catch (System.SystemException exc)
                    {
                        DeviceFontSettingDebug.LogException(this, exc);
                    }

                    OnObjectChanged("DefaultFont", oldValue);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified fontFamily is available as default font family.
        /// </summary>
        /// <returns><c>true</c> if the specified fontFamily is available as default font family; otherwise, <c>false</c>.</returns>
        /// <param name="fontFamily">Font family.</param>
        private bool IsAvailableAsDefaultFontFamily(FontFamily fontFamily)
        {
            bool result = false;
            // Matching is by family name only. Null entries, such as fixed families that failed to
            // load, are skipped.
            foreach (FontFamily ff in this.AvailableFontFamiliesForDefaultFontFamily)
            {
                if (ff != null && fontFamily.Name == ff.Name)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Read-only list of the device's fixed font families for this language. It is built once
        /// from the manager's name list and cached until a cleanup clears fixedFontFamilies.
        /// </summary>
        [NotScan()]
        public ICollection FixedFontFamilies
        {
            get
            {
                if (this.fixedFontFamilies == null)
                {
                    IList<string> fixedFontFamilyNames = this.RealManager.GetFixedFontFamilyNames(this);

                    // Must be set before construction of Font objects (or exceptions will be thrown).
                    // CAUTION: DefaultFont is not initialized at this point, so there are no guarantees
                    // that the Font and FontFamily will be the same. The exception will be (sometimes)
                    // silently ignored.
                    this.initialDefaultFontFamilyName = (fixedFontFamilyNames.Count > 0) ? fixedFontFamilyNames[0] : "<invalid font>";

                    FontFamily[] fontFamilies = new FontFamily[fixedFontFamilyNames.Count];

                    for (int i = 0; i < fixedFontFamilyNames.Count; ++i)
                    {
                        try
                        {
                            // FontFamily throws for a name not installed on the PC, which leaves a
                            // null slot at that index. The list therefore keeps one entry per
                            // name, and positions stay aligned with the manager's name list.
                            fontFamilies[i] = new FontFamily(fixedFontFamilyNames[i]);
                        }
                        catch (System.SystemException exc)
                        {
                            DeviceFontSettingDebug.LogException(this, exc);
                        }
                    }

                    this.fixedFontFamilies = new ReadOnlyFontFamilyCollection(fontFamilies);
                }
                return this.fixedFontFamilies;
            }
        }

        /// <summary>
        /// Keeps the configured-family descriptors in step with the locked slot: the newly locked
        /// index becomes read-only and the previously locked one editable again. Indices outside
        /// the descriptor array, such as negative values, are ignored. Nothing happens before
        /// GetPropColl has created the descriptors.
        /// </summary>
        private void OnIndexLockedChanged(object sender, IndexLockedEventArgs args)
        {
            if (this.fontFamilyTypeDescriptors != null)
            {
                if (args.LockedIndex >= 0 && args.LockedIndex < this.fontFamilyTypeDescriptors.Length)
                {
                    this.fontFamilyTypeDescriptors[args.LockedIndex].ReadOnlyNow = true;
                }

                if (args.OldLockedIndex >= 0 && args.OldLockedIndex < this.fontFamilyTypeDescriptors.Length)
                {
                    this.fontFamilyTypeDescriptors[args.OldLockedIndex].ReadOnlyNow = false;
                }
            }
        }

        /// <summary>
        /// Per-language view of the configurable families, created on first read when the device
        /// allows more than zero. The base collection is created with at least four slots, so a
        /// limit of 2 still yields 4. A loaded base collection smaller than the limit is grown
        /// instead. The per-language collection is then built with the device limit as its size.
        /// </summary>
        public IList ConfiguredFontFamilies
        {
            get
            {
                if (this.NumberOfFontFamilies > 0)
                {
                    if (this.configurableFontFamilyCollection == null)
                    {
                        if (this.theBaseConfiguredFontFamilyCollection == null)
                        {
                            // The handler is attached once per base collection. Each path that
                            // replaces theBaseConfiguredFontFamilyCollection attaches it to the
                            // new instance.
                            this.theBaseConfiguredFontFamilyCollection = new BaseConfiguredFontFamilyCollection(System.Math.Max(4, this.NumberOfFontFamilies));
                            this.theBaseConfiguredFontFamilyCollection.IndexLockedChanged += this.OnIndexLockedChanged;
                        }
                        else
                        {
                            if (this.theBaseConfiguredFontFamilyCollection.Count < this.NumberOfFontFamilies)
                            {
                                this.theBaseConfiguredFontFamilyCollection.ReSize(this.NumberOfFontFamilies);
                            }
                        }

                        this.configurableFontFamilyCollection = new ConfiguredFontFamilyCollection(this.NumberOfFontFamilies, this.theBaseConfiguredFontFamilyCollection);

                        // The default font is read back through the proxy's property access rather
                        // than the field. This happens only when at least one slot already holds a
                        // name, so a collection that names families gets its lock index set from
                        // the current default font.
                        IPropertyAccess propertyAccess = this.Proxy as IPropertyAccess;
                        if (propertyAccess != null)
                        {
                            if (configurableFontFamilyCollection.NameArray.Any(x => !string.IsNullOrEmpty(x)))
                            {
                                PropertyResults propertyResults;
                                object defaultFontObj = propertyAccess.GetProperty("DefaultFont", out propertyResults);
                                if (defaultFontObj != null)
                                {
                                    Font defaultFont = defaultFontObj as Font;
                                    if (defaultFont != null)
                                    {
                                        this.theBaseConfiguredFontFamilyCollection.SetLockIndex(defaultFont);
                                    }
                                }
                            }
                        }
                        
                    }
                }
                else
                {
                    if (this.configurableFontFamilyCollection != null)
                    {
                        // Drops a previously built view when the limit is no longer positive, so
                        // null is returned.
                        this.configurableFontFamilyCollection = null;
                    }
                }

                return this.configurableFontFamilyCollection;
            }

            // Assignments are ignored. Slots change through SetConfiguredFontFamily,
            // ConfiguredFontFamilyTypeDescriptor or ConfiguredFontFamilyNames.
            set
            {
                // Not needed / supported
            }
        }

        /// <summary>
        /// Gets the available font families for default font family.
        /// </summary>
        /// <value>The available font families for default font family.</value>
        [NotScan()]
        [Browsable(false)]
        public ICollection AvailableFontFamiliesForDefaultFontFamily
        {
            // The candidate set depends on the device limit. -1 offers every family suitable for
            // the language, 0 offers only the fixed families, and a positive limit offers the
            // fixed families followed by each non-null configured family. Any other negative limit
            // falls to the last case, where ConfiguredFontFamilies is null, so only fixed families
            // are returned.
            get
            {
                if (this.NumberOfFontFamilies == -1)
                {
                    return this.LanguageFontCollection.Families;
                }
                if (this.NumberOfFontFamilies == 0)
                {
                    return this.FixedFontFamilies;
                }
                ArrayList fonts = new ArrayList(this.FixedFontFamilies);
                ICollection iCollection = this.ConfiguredFontFamilies;
                if (iCollection != null)
                {
                    foreach (object obj in iCollection)
                    {
                        FontFamily fontFamily = obj as FontFamily;
                        if (null != fontFamily)
                        {
                            fonts.Add(fontFamily);
                        }
                    }
                }
                return fonts;

            }
        }

        /// <summary>
        /// Gets the available font families for configuration.
        /// </summary>
        /// <value>The available font families for configuration.</value>
        [NotScan()]
        [Browsable(false)]
        public ICollection AvailableFontFamiliesForConfiguration
        {
            // Families the user may still pick for a configurable slot. The result is empty when
            // the limit is -1 or 0. Otherwise it is the language's suitable families with every
            // configured and fixed family removed. For another negative limit,
            // ConfiguredFontFamilies is null and only fixed families are removed. ArrayList.Remove
            // does nothing when the item is absent.
            get
            {
                if (this.NumberOfFontFamilies == -1 || this.NumberOfFontFamilies == 0)
                {
                    return new FontFamily[0];
                }
                ArrayList fonts = new ArrayList(this.LanguageFontCollection.Families);
                ICollection iCollection = this.ConfiguredFontFamilies;
                if (iCollection != null)
                {
                    foreach (object obj in iCollection)
                    {
                        FontFamily fontFamily = obj as FontFamily;
                        if (null != fontFamily)
                        {
                            try
                            {
                                fonts.Remove(fontFamily);
                            }
                            catch (System.SystemException exc)
                            {
                                DeviceFontSettingDebug.LogException(this, exc);
                            }
                        }
                    }
                }

                iCollection = this.FixedFontFamilies;
                foreach (object obj in iCollection)
                {
                    FontFamily fontFamily = obj as FontFamily;
                    if (null != fontFamily)
                    {
                        try
                        {
                            fonts.Remove(fontFamily);
                        }
                        catch (System.SystemException exc)
                        {
                            DeviceFontSettingDebug.LogException(this, exc);
                        }
                    }
                }

                return fonts;
            }
        }

        /// <summary>
        /// Gets the available font families for use.
        /// </summary>
        /// <value>The available font families for use.</value>
        [NotScan()]
        [Browsable(false)]
        public ICollection AvailableFontFamiliesForUse
        {
            // Returns the same collection as AvailableFontFamiliesForDefaultFontFamily, so both
            // follow the same limit rules.
            get
            {
                return this.AvailableFontFamiliesForDefaultFontFamily;
            }
        }

        /// <summary>
        /// Culture display name for the language given by Name, or an empty string when no culture
        /// can be created from it.
        /// </summary>
        [NotScan()]
        public string DisplayName
        {
            get
            {
                if (this.CultureInfo != null)
                {
                    return this.CultureInfo.DisplayName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the configured font family names.
        /// </summary>
        /// <value>The configured font family names.</value>
        [Browsable(false)]
        public string[] ConfiguredFontFamilyNames
        {
            // Reading ConfiguredFontFamilies first ensures configurableFontFamilyCollection is
            // built, so its names can be returned. When the device allows no configurable
            // families, an empty array is returned.
            get
            {
                if (this.ConfiguredFontFamilies != null)
                {
                    return this.configurableFontFamilyCollection.NameArray;
                }

                return new string[0];
            }

            // Loading names replaces the shared base collection and subscribes to its lock
            // changes. A null array is ignored and leaves the current collection in place.
            set
            {
                if (value != null)
                {
                    this.theBaseConfiguredFontFamilyCollection = new BaseConfiguredFontFamilyCollection(value);
                    this.theBaseConfiguredFontFamilyCollection.IndexLockedChanged += this.OnIndexLockedChanged;
                }
            }
        }

        /// <summary>
        /// Plain flag persisted through Properties. Every assignment, even of the same value, calls
        /// PrepareModification and raises a change notification with the old value.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(BooleanTypeConverter))]
        [System.ComponentModel.Editor(typeof(UIBooleanCheckBoxEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue(false)]
        public bool FontInstallable
        {
            get
            {
                return this.fontInstallable;
            }

            set
            {
                this.PrepareModification();
                bool oldValue = this.fontInstallable;
                this.fontInstallable = value;
                this.OnObjectChanged("FontInstallable", oldValue);
            }
        }

        /// <summary>
        /// Culture for this language, created from Name on first use and cached; callers handle a
        /// null result. Neither cleanup method clears it.
        /// </summary>
        private CultureInfoX CultureInfo
        {
            get
            {
                if (this.cultureInfoX == null)
                {
                    this.cultureInfoX = CultureInfoX.CreateCulture(this.Name);
                }
                return this.cultureInfoX;
            }
        }

        /// <summary>
        /// Device limit for configurable families, read from "Font_MaxNumberOnlineFonts". The value
        /// is cached only when the device info exists; otherwise 0 is returned and the lookup
        /// repeats on each read. Both cleanup methods reset it to unread.
        /// </summary>
        private int NumberOfFontFamilies
        {
            get
            {
                if (this.IsNumberOfFontFamiliesRead == false)
                {
                    object numFontsObj = this.RealManager.GetDeviceTypeInfo(this, "Font_MaxNumberOnlineFonts");
                    if (numFontsObj != null)
                    {
                        this.numberOfFontFamilies = (int)numFontsObj;
                        this.IsNumberOfFontFamiliesRead = true;
                    }
                }
                return this.numberOfFontFamilies;
            }
        }

        private IProjectLanguageManager ProjectLanguageManager
        {
            get
            {
                return (this.Manager as DeviceLanguageFontSettingManager).ProjectLanguageManager;
            }
        }

        /// <summary>
        /// Language-specific font list, built on first use and not cleared by either cleanup
        /// method. Name must be a culture name that System.Globalization.CultureInfo accepts.
        /// </summary>
        private CultureFontCollection LanguageFontCollection
        {
            get
            {
                if (this.cultureFontCollection == null)
                {
                    // Create a CultureFontCollection that can return only those font families that are suitable
                    // for the current language. Suitable font families are installed, and mandatory for device fonts.
                    // System.Drawing.FontFamily.getFamilies can be called for a specific language, but cannot restrict
                    // the result set to only include the mandatory families.
                    this.cultureFontCollection = new CultureFontCollection(new System.Globalization.CultureInfo(this.Name), true);
                }
                return this.cultureFontCollection;
            }
        }

        /// <summary>
        /// Compares families by Name only. Two distinct FontFamily objects with the same name count
        /// as unchanged, and null against null is unchanged. Null against a family, in either
        /// direction, is a change.
        /// </summary>
        private static bool IsFontFamilyChanged(System.Drawing.FontFamily currentValue, System.Drawing.FontFamily newValue)
        {
            if (null == currentValue && null != newValue
                || null != currentValue && null == newValue
                || null != currentValue && null != newValue && currentValue.Name != newValue.Name)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Manager cast to DeviceLanguageFontSettingManager; the cast yields null for any other
        /// manager type.
        /// </summary>
        private DeviceLanguageFontSettingManager RealManager
        {
            get
            {
                DeviceLanguageFontSettingManager result = (this.Manager as DeviceLanguageFontSettingManager);
                return result;
            }
        }


        #region Display name

        // IDisplayName

        string IDisplayName.GetDisplayName(string name)
        {
            // Builds "base name (culture display name)" from base.UserFriendlyName. The base
            // member is used because the UserFriendlyName override below calls back into this
            // method, so using this.UserFriendlyName would recurse. A missing culture or a logged
            // exception falls back to Name.
            try
            {
                CultureInfoX cultureInfo = CultureInfoX.CreateCulture(this.Name);
                if (cultureInfo != null)
                {
                    return string.Format("{0} ({1})", base.UserFriendlyName, cultureInfo.DisplayName);
                }
            }
            catch (System.SystemException e)
            {
                DeviceFontSettingDebug.LogException(this, e);
            }

            return this.Name;
        }

        #endregion
        #region SCG printing

        /// <summary>
        /// Writes one XML element named after the HMI type, with the display name in attribute R.
        /// It holds up to three Entry children: the default font, the fixed families and the
        /// configured families. Each Entry carries a localized label in L, an empty V and the value
        /// text in DV.
        /// </summary>
        void IProvidePrintingXmlData.ProvidePrintingXmlData(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(HmiType.Name);

            // Information for the header of the document
            xmlTextWriter.WriteAttributeString("R", this.DisplayName);

            PropertyDescriptorLocalizer localizer = new PropertyDescriptorLocalizer(this.HmiType);
            System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();

            xmlTextWriter.WriteStartElement("Entry");
            xmlTextWriter.WriteAttributeString("L", (null == localizer) ? "Default Font" : localizer.GetString("DefaultFont_Name"));
            xmlTextWriter.WriteAttributeString("V", string.Empty);
            // FontConverter turns the font into its text form. Reading DefaultFont here builds the
            // font if it was not yet cached.
            xmlTextWriter.WriteAttributeString("DV", fontConv.ConvertToString(this.DefaultFont));
            xmlTextWriter.WriteEndElement();


            StringBuilder fontFamilyString = new StringBuilder();

            // Fixed font families
            if (FixedFontFamilies != null)
            {
                xmlTextWriter.WriteStartElement("Entry");
                xmlTextWriter.WriteAttributeString("L", (null == localizer) ? "Fixed Font Families" : localizer.GetString("FixedFontFamilies_Name"));
                xmlTextWriter.WriteAttributeString("V", string.Empty);

                this.GetFontFamilyCollectionString(this.FixedFontFamilies, fontFamilyString);

                xmlTextWriter.WriteAttributeString("DV", fontFamilyString.ToString());
                xmlTextWriter.WriteEndElement();
            }
            // Clears the shared builder so the configured-family entry does not start with the
            // fixed names.
            fontFamilyString.Length = 0;

            // Configured font families
            if (this.ConfiguredFontFamilies != null)
            {
                // This entry is written only when the device allows configurable families, since
                // ConfiguredFontFamilies is null otherwise.
                xmlTextWriter.WriteStartElement("Entry");
                xmlTextWriter.WriteAttributeString("L", (null == localizer) ? "Configured Font Families" : localizer.GetString("ConfiguredFontFamilies_Name"));
                xmlTextWriter.WriteAttributeString("V", string.Empty);

                this.GetFontFamilyCollectionString(this.ConfiguredFontFamilies, fontFamilyString);

                xmlTextWriter.WriteAttributeString("DV", fontFamilyString.ToString());
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Appends the names of all non-null FontFamily entries to the builder, separated by ", ",
        /// so entries A, null, B give "A, B". The separator depends on the builder's current
        /// length, so the builder must be empty on entry or the first name is preceded by a comma.
        /// </summary>
        private void GetFontFamilyCollectionString(System.Collections.ICollection collection, System.Text.StringBuilder strBuilder)
        {
            if (collection == null || strBuilder == null)
            {
                return;
            }
            foreach (object obj in collection)
            {
                if (obj != null)
                {
                    System.Drawing.FontFamily fontFamily = obj as System.Drawing.FontFamily;
                    if (fontFamily != null)
                    {
                        if (strBuilder.Length == 0)
                        {
                            strBuilder.Append(fontFamily.Name);
                        }
                        else
                        {
                            strBuilder.AppendFormat(", {0}", fontFamily.Name);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Name shown to users. It delegates to IDisplayName.GetDisplayName, which adds the
        /// culture's display name to the base name.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Utah.Common.Base.NotScanAttribute]
        public override string UserFriendlyName
        {
            get
            {
                return ((IDisplayName)this).GetDisplayName(this.Name);
            }
        }

        #endregion


        #region Taggable / Hidden Font Properties


        /// <summary>
        /// Always true; nothing in this class changes it.
        /// </summary>
        public static bool DisplayFixedFontFamiliesInView => true;

        #endregion
        #region TypeDescriptor overrides

        /// <summary>
        /// Copies the descriptors into a new collection built from an array, which accepts Add. The
        /// caller's collection is left as it was.
        /// </summary>
        private PropertyDescriptorCollection CreateNewPropertyDescriptorCollection(PropertyDescriptorCollection propertyDescriptorCollection)
        {
            PropertyDescriptor[] propertyDescriptorArray = new PropertyDescriptor[propertyDescriptorCollection.Count];
            propertyDescriptorCollection.CopyTo(propertyDescriptorArray, 0);
            return new PropertyDescriptorCollection(propertyDescriptorArray);
        }

        /// <summary>
        /// Adds synthetic per-slot properties to a descriptor collection. It adds one read-only
        /// descriptor per fixed family up to the manager's maximum. It adds one
        /// ConfiguredFontFamilyN descriptor per configurable slot when the input has a
        /// ConfiguredFontFamilies property. It adds a DisplayName descriptor when none is present.
        /// The input is copied before the first addition, and if nothing needs adding it is
        /// returned unchanged. The descriptor arrays are cached, so later calls reuse the same
        /// instances and keep their ReadOnlyNow state.
        /// </summary>
        private PropertyDescriptorCollection GetPropColl(PropertyDescriptorCollection propertyDescriptorCollection, Attribute[] attributes)
        {
            PropertyDescriptorCollection retCollection = null;

            int iMaxNumFixed = this.RealManager.GetNumberOfMaximumFixedFontFamilies(this);
            // Fixed descriptors are built only once. A later change of the maximum has no effect
            // until CleanUpCache clears the array.
            if (iMaxNumFixed > 0 && this.fixedFontFamilyTypeDescriptors == null)
            {
                this.fixedFontFamilyTypeDescriptors = new FixedFontFamilyTypeDescriptor[iMaxNumFixed];
                for (int i = 0; i < iMaxNumFixed; ++i)
                {
                    this.fixedFontFamilyTypeDescriptors[i] = new FixedFontFamilyTypeDescriptor(this.GetType(), i);
                }
            }

            if (this.fixedFontFamilyTypeDescriptors != null)
            {
                retCollection = this.CreateNewPropertyDescriptorCollection(propertyDescriptorCollection);
                for (int i = 0; i < this.fixedFontFamilyTypeDescriptors.Length; ++i)
                {
                    retCollection.Add(this.fixedFontFamilyTypeDescriptors[i]);
                }
            }

            if (propertyDescriptorCollection["ConfiguredFontFamilies"] != null)
            {
                ICollection configuredFonts = this.ConfiguredFontFamilies;
                if (configuredFonts != null)
                {
                    // From here iMaxNumFixed holds the configured slot count, not the fixed one.
                    iMaxNumFixed = configuredFonts.Count;
                    if (iMaxNumFixed > 0)
                    {
                        if (this.fontFamilyTypeDescriptors == null)
                        {
                            // theBaseConfiguredFontFamilyCollection is set whenever
                            // ConfiguredFontFamilies returned a collection, so it can be read
                            // here. Its LockedIndex marks the slot whose descriptor starts
                            // read-only. An out-of-range value, such as a negative one, locks no
                            // slot.
                            int defaultIndex = this.theBaseConfiguredFontFamilyCollection.LockedIndex;
                            this.fontFamilyTypeDescriptors = new ConfiguredFontFamilyTypeDescriptor[iMaxNumFixed];
                            for (int i = 0; i < iMaxNumFixed; ++i)
                            {
                                this.fontFamilyTypeDescriptors[i] = new ConfiguredFontFamilyTypeDescriptor(this.GetType(), i);
                                if (defaultIndex >= 0 && defaultIndex < iMaxNumFixed && defaultIndex == i)
                                {
                                    this.fontFamilyTypeDescriptors[i].ReadOnlyNow = true;
                                }
                            }
                        }

                        if (retCollection == null)
                        {
                            retCollection = this.CreateNewPropertyDescriptorCollection(propertyDescriptorCollection);
                        }

                        for (int i = 0; i < this.fontFamilyTypeDescriptors.Length; ++i)
                        {
                            retCollection.Add(this.fontFamilyTypeDescriptors[i]);
                        }
                    }
                }
            }

            // Guarantees a DisplayName property. When nothing else was added, the input is copied
            // just for it; the check below covers the case where a copy already exists.
            if (propertyDescriptorCollection["DisplayName"] == null && retCollection == null)
            {
                retCollection = this.CreateNewPropertyDescriptorCollection(propertyDescriptorCollection);
                retCollection.Add(new DisplayNamePropertyDescriptor(this.GetType()));
            }

            if (retCollection != null)
            {
                if (retCollection["DisplayName"] == null)
                {
                    retCollection.Add(new DisplayNamePropertyDescriptor(this.GetType()));
                }
                return retCollection;
            }

            return propertyDescriptorCollection;
        }

        /// <summary>
        /// Both GetProperties overloads and GetPropertyCollection pass their base result through
        /// GetPropColl, so every view of the object shows the same synthetic properties.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            return this.GetPropColl(base.GetProperties(), null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return this.GetPropColl(base.GetProperties(attributes), attributes);
        }

        public override PropertyDescriptorCollection GetPropertyCollection(Attribute[] attributes)
        {
            // Descriptors are read from InstanceProxy through TypeDescriptor. The final true
            // argument bypasses the custom type descriptor. The result is then extended like the
            // other views.
            return this.GetPropColl(TypeDescriptor.GetProperties(this.InstanceProxy, attributes, true), attributes);
        }

        /// <summary>
        /// Get or set properties
        /// </summary>
        [NotScan()]
        public override IHmiPersistObject Properties
        {
            // Extends the base persistence bag with the default font, the configured family names
            // of the shared base collection and the FontInstallable flag. They use the keys listed
            // in HashtableKeys and the literal "FontInstallable".
            get
            {
                IHmiPersistObject properties = base.Properties;
                IConfiguration configuration = Context.GetService(typeof(IConfiguration)) as IConfiguration;
                // During template creation the default font is saved as null. Templates therefore
                // carry no font, and the getter builds one from device info when it is read.
                if (configuration.TemplateCreation)
                {
                    properties["DefaultFont"] = null;
                }
                else
                {
                    // The field, not the DefaultFont getter, is saved, so a font not yet built is
                    // stored as null rather than created here.
                    properties["DefaultFont"] = this.defaultFont;
                }

                if (this.theBaseConfiguredFontFamilyCollection != null)
                {
                    properties["ConfiguredFontFamilyNames"] = this.theBaseConfiguredFontFamilyCollection.NameArray;
                }
                else
                {
                    properties["ConfiguredFontFamilyNames"] = null;
                }

                properties["FontInstallable"] = this.fontInstallable;

                return properties;
            }

            // Restores from the bag. Values go straight into the fields, so on load none of the
            // DefaultFont setter's availability check, lock update or change notification runs.
            set
            {
                base.Properties = value;

                // A missing or non-Font entry leaves defaultFont null, and the getter then builds
                // one on the next read.
                this.defaultFont = value["DefaultFont"] as Font;

                string[] configuredFontFamilies = value["ConfiguredFontFamilyNames"] as string[];
                // When no names were saved, the current base collection is kept. A failure to
                // build the new one is logged and also keeps the old one.
                if (configuredFontFamilies != null)
                {
                    try
                    {
                        this.theBaseConfiguredFontFamilyCollection = new BaseConfiguredFontFamilyCollection(configuredFontFamilies);
                        this.theBaseConfiguredFontFamilyCollection.IndexLockedChanged += this.OnIndexLockedChanged;
                    }
                    catch (System.SystemException exc)
                    {
                        DeviceFontSettingDebug.LogException(this, exc);
                    }
                }

                object o = value["FontInstallable"];
                if (o is bool)
                {
                    bool b = (bool)o;
                    this.fontInstallable = b;
                }

                // Runs only after every extra key above has been read from the bag.
                value.FreeAdditionalProperties();
            }
        }

        #endregion
        #region IInternalHmiDeviceLanguageFontSetting

        /// <summary>
        /// Drops cached lists, descriptors and the family count so they are rebuilt from device
        /// info on next use. theBaseConfiguredFontFamilyCollection is kept, because its slots are
        /// shared among languages, and only its lock is cleared.
        /// </summary>
        void IInternalHmiDeviceLanguageFontSetting.CleanUpCache()
        {
            this.configurableFontFamilyCollection = null;
            this.numberOfFontFamilies = 0;
            this.IsNumberOfFontFamiliesRead = false;
            this.fontFamilyTypeDescriptors = null;
            this.fixedFontFamilyTypeDescriptors = null;
            this.fixedFontFamilies = null;
            this.initialDefaultFontFamilyName = null;
            if (this.theBaseConfiguredFontFamilyCollection != null)
            {
                this.theBaseConfiguredFontFamilyCollection.ResetLockIndex();
            }
            // IsAvailableAsDefaultFontFamily rebuilds FixedFontFamilies and the family count here,
            // because they were just cleared, so the check runs against current device data. A
            // font that fails is dropped without notification, and the next DefaultFont read
            // builds a new one.
            if ((defaultFont != null) && !IsAvailableAsDefaultFontFamily(defaultFont.FontFamily))
            {
                defaultFont = null;
            }
        }

        #endregion
        #region Property descriptor classes

        /// <summary>
        /// Base for the synthetic per-slot properties. Each instance stands for one index into the
        /// collection property named CollectionName and reads that element through IPropertyAccess.
        /// The property name is the prefix plus the index, so "ConfiguredFontFamily" and 2 give
        /// "ConfiguredFontFamily2", which is the form DoIsValid parses.
        /// </summary>
        protected abstract class BaseFontFamilyTypeDescriptor : SimplePropertyDescriptor
        {
            /// <summary>
            /// Index
            /// </summary>
            protected int Index;

            /// <summary>
            /// CollectionName
            /// </summary>
            protected string CollectionName = string.Empty;

            /// <summary>
            /// Construction
            /// </summary>
            /// <param name="type">type</param>
            /// <param name="collectionName">collectionName</param>
            /// <param name="propertyName">propertyName</param>
            /// <param name="index">index</param>
            public BaseFontFamilyTypeDescriptor(System.Type type, string collectionName, string propertyName, int index)
                : base(type, propertyName + index, typeof(System.Drawing.FontFamily))
            {
                this.Index = index;
                this.CollectionName = collectionName;
            }

            /// <summary>
            /// Get Value
            /// </summary>
            /// <param name="component">component</param>
            /// <returns></returns>
            public override object GetValue(object component)
            {
                // Returns the element at Index when the collection is an IList long enough, and
                // otherwise tries a ReadOnlyFontFamilyCollection. Any other case, including a
                // failed property read, gives null.
                ICollection collection = this.GetCollection(component);
                if (collection != null)
                {
                    IList list = collection as IList;
                    if (list != null && this.Index < list.Count)
                    {
                        return list[this.Index];
                    }
                    else
                    {
                        ReadOnlyFontFamilyCollection ro = collection as ReadOnlyFontFamilyCollection;
                        if (ro != null && this.Index < ro.Count)
                        {
                            return ro[this.Index];
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Get collection
            /// </summary>
            /// <param name="component">component</param>
            /// <returns></returns>
            protected ICollection GetCollection(object component)
            {
                // The collection is returned only when the property read reports
                // PropertyResults.Valid. Any other result, or a component without IPropertyAccess,
                // yields null.
                IPropertyAccess propertyAccess = component as IPropertyAccess;
                if (propertyAccess != null)
                {
                    PropertyResults propertyResults;
                    object o = propertyAccess.GetProperty(this.CollectionName, out propertyResults);
                    if (propertyResults == PropertyResults.Valid)
                    {
                        return o as ICollection;
                    }
                }
                return null;
            }

            /// <summary>
            /// Fill attribute
            /// </summary>
            /// <param name="attributeList">attributeList</param>
            protected override void FillAttributes(IList attributeList)
            {
                // Every slot descriptor converts its values with FontFamilyTypeConverter.
                base.FillAttributes(attributeList);
                attributeList.Add(new TypeConverterAttribute(typeof(FontFamilyTypeConverter)));
            }
        }

        //
        // Normal type descriptor implementation
        //

        protected class ConfiguredFontFamilyTypeDescriptor : BaseFontFamilyTypeDescriptor
        {
            /// <summary>
            /// GetPropColl sets this for the slot locked when the descriptors are created, and
            /// OnIndexLockedChanged toggles it later.
            /// </summary>
            public bool ReadOnlyNow;

            public ConfiguredFontFamilyTypeDescriptor(System.Type type, int index)
                : base(type, "ConfiguredFontFamilies", "ConfiguredFontFamily", index)
            {
            }

            /// <summary>
            /// Writes to the base object's per-language collection at Index. Null clears the slot,
            /// and a value that is not a FontFamily is also treated as null. Unchanged names are
            /// ignored, and a change is announced under this descriptor's name, such as
            /// "ConfiguredFontFamily1", with the old family. Unlike SetConfiguredFontFamily, no
            /// IsInvalid check is made on the index.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                IHmiObject hmiObject = component as IHmiObject;
                if (hmiObject != null)
                {
                    HmiDeviceLanguageFontSetting baseObject = hmiObject.BaseHmiObject as HmiDeviceLanguageFontSetting;
                    if (baseObject != null)
                    {
                        ConfiguredFontFamilyCollection configuredFontFamilies = baseObject.ConfiguredFontFamilies as ConfiguredFontFamilyCollection;
                        if (configuredFontFamilies != null)
                        {
                            System.Drawing.FontFamily currentValue = configuredFontFamilies[this.Index];
                            System.Drawing.FontFamily fontFamily = null;
                            if (value != null)
                            {
                                fontFamily = (value as System.Drawing.FontFamily);
                            }
                            if (HmiDeviceLanguageFontSetting.IsFontFamilyChanged(currentValue, fontFamily))
                            {
                                baseObject.PrepareModification();
                                configuredFontFamilies[this.Index] = fontFamily;
                                baseObject.OnObjectChanged(this.Name, currentValue);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// ReadOnlyAttribute captures ReadOnlyNow at the moment attributes are filled, while
            /// IsReadOnly below reads the field on every call. The editor attribute gives
            /// configured slots their own picker.
            /// </summary>
            protected override void FillAttributes(IList attributeList)
            {
                base.FillAttributes(attributeList);
                attributeList.Add(new ReadOnlyAttribute(ReadOnlyNow));
                attributeList.Add(new EditorAttribute(typeof(UIConfigurableFontFamilyTypeEditor), typeof(UITypeEditor)));
            }

            public override bool IsReadOnly
            {
                get
                {
                    return ReadOnlyNow;
                }
            }
        }

        /// <summary>
        /// Descriptor for one fixed family slot. Values are read from FixedFontFamilies, and
        /// SetValue ignores writes.
        /// </summary>
        protected class FixedFontFamilyTypeDescriptor : BaseFontFamilyTypeDescriptor
        {
            public FixedFontFamilyTypeDescriptor(System.Type type, int index)
                : base(type, "FixedFontFamilies", "FixedFontFamily", index)
            {
            }

            public override void SetValue(object component, object value)
            {
                // Not supported
            }

            protected override void FillAttributes(IList attributeList)
            {
                base.FillAttributes(attributeList);
                attributeList.Add(new ReadOnlyAttribute(true));
            }
        }
        #endregion
        #region Helper descriptor class

        /// <summary>
        /// Read-only DisplayName property that GetPropColl adds when the descriptors lack one. Its
        /// value comes from the base object's DisplayName, or is an empty string when there is no
        /// such base object.
        /// </summary>
        private class DisplayNamePropertyDescriptor : SimplePropertyDescriptor
        {
            public DisplayNamePropertyDescriptor(System.Type componentType)
                : base(componentType, "DisplayName", typeof(string))
            {
            }

            public override object GetValue(object component)
            {
                IHmiObject hmiObject = component as IHmiObject;
                if (hmiObject != null)
                {
                    IHmiDeviceLanguageFontSetting baseObject = hmiObject.BaseHmiObject as IHmiDeviceLanguageFontSetting;
                    if (baseObject != null)
                    {
                        return baseObject.DisplayName;
                    }
                }
                return string.Empty;
            }

            public override void SetValue(object component, object value)
            {
                // Not supported
            }

            protected override void FillAttributes(IList attributeList)
            {
                base.FillAttributes(attributeList);

                // Copies the attributes declared on the component type's DisplayName property,
                // such as NotScan, so the synthetic descriptor carries the same attributes as the
                // real property.
                foreach (Attribute attr in this.ComponentType.GetProperty(this.Name).GetCustomAttributes(false))
                {
                    attributeList.Add(attr);
                }

                attributeList.Add(new ReadOnlyAttribute(true));
            }
        }

        #endregion

        /// <summary>
        /// Key names used in the Properties bag for the default font and the configured family
        /// names; the FontInstallable key is written as a literal instead.
        /// </summary>
        public class HashtableKeys
        {
            public const string DefaultFont = "DefaultFont";
            public const string ConfiguredFontFamilyNames = "ConfiguredFontFamilyNames";
        }
    }
}
