using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Usertext;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// This class implements the HmiText.
    /// </summary>
    [UtahSerializable]
    [NonReusable]
    [ExcludeFromAudit]
    [TypeConverter(typeof(LocalizableTypeConverter))]
    public class HmiText : FormattedBaseText, IHmiText
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public HmiText()
        {
        }

        /// <summary>
        /// Get the maximum size of for this text in all cultures.
        /// </summary>
        /// <param name="graphics">graphics context.</param>
        /// <param name="hmiFontListHandle">handle to the font list to use.</param>
        /// <returns>the maximum size of all texts.</returns>
        public System.Drawing.Size MaxSize(System.Drawing.Graphics graphics, HmiObjectHandle hmiFontListHandle)
        {
            return MaxSize(graphics, hmiFontListHandle, false);
        }

        /// <summary>
        /// Get the maximum size of for this text in all cultures.
        /// </summary>
        /// <param name="graphics">graphics context.</param>
        /// <param name="hmiFontListHandle">handle to the font list to use.</param>
        /// <param name="windowsCE">true if object is a Win CE device</param>
        /// <returns>the maximum size of all texts.</returns>
        public System.Drawing.Size MaxSize(System.Drawing.Graphics graphics, HmiObjectHandle hmiFontListHandle, bool windowsCE)
        {
            return MaxSize(graphics, hmiFontListHandle, windowsCE, true);
        }
        
        /// <summary>
        /// Get the maximum size of for this text in all cultures.
        /// </summary>
        /// <param name="graphics">graphics context.</param>
        /// <param name="hmiFontListHandle">handle to the font list to use.</param>
        /// <param name="windowsCE">true if object is a Win CE device</param>
        /// <param name="bMultiline">true if text contains \n characters</param>
        /// <returns>the maximum size of all texts.</returns>
        public System.Drawing.Size MaxSize(System.Drawing.Graphics graphics, HmiObjectHandle hmiFontListHandle, bool windowsCE, bool bMultiline)
        {
            System.Drawing.Size maxSize = System.Drawing.Size.Empty;

            // A missing or non-font-list handle skips all measuring and falls through to the fixed
            // 9 x 19 fallback below.
            IHmiFontList hmiFontList = hmiFontListHandle.GetHmiBaseObject(Context) as IHmiFontList;
            if (null != hmiFontList)
            {
                IDeviceFontService deviceFontService =
                    Context.GetService(typeof(IDeviceFontService)) as IDeviceFontService;

                if (!IsFormattedText)
                {
                    // process standard texts
                    IDictionaryEnumerator plainTextEnum = PlainTexts.GetEnumerator();
                    while (plainTextEnum.MoveNext())
                    {
                        // The dictionary key is the language name; it selects the per-language
                        // font from the list before the device service may swap it for the nearest
                        // font the device really has.
                        Font font = hmiFontList[(string)plainTextEnum.Key];
                        if (deviceFontService != null)
                        {
                            font = deviceFontService.GetNearestFont((string)plainTextEnum.Key, Device, font);
                        }
                        // NortaVel15A devices are measured without the extra pixel that the other
                        // generations get; keep this choice the same here, in the formatted branch
                        // and in CurrentSize/GetSize so sizes stay comparable.
                        System.Drawing.Size textSize = GdiHelper.MeasureStringGdi(graphics, (string)plainTextEnum.Value, font, windowsCE, (DeviceGeneration == DeviceGeneration.NortaVel15A) ? GdiHelper.TextSpecialAdjust.None : GdiHelper.TextSpecialAdjust.AddPixel);
                        // Width and height are maximised independently, so the result may combine
                        // the widest language with the tallest one, e.g. 120 x 18 and 90 x 24 give
                        // 120 x 24.
                        maxSize.Height = Math.Max(maxSize.Height, textSize.Height);
                        maxSize.Width = Math.Max(maxSize.Width, textSize.Width);
                    }
                }
                else
                {
                    // process formatted texts
                    IDictionaryEnumerator formattedTextEnum = FormattedTexts.GetEnumerator();
                    while (formattedTextEnum.MoveNext())
                    {
                        StringBuilder formattedText = new StringBuilder();
                        // Each language holds its own formatted XML, so every entry is parsed and
                        // measured separately.
                        FormattedTextXmlReader xmlReader = new FormattedTextXmlReader((string)formattedTextEnum.Value);
                        IList parts = null;
                        try
                        {
                            // On malformed XML parts stays null and the language is measured as an
                            // empty string, which adds nothing to the maximum unless all languages
                            // fail.
                            parts = xmlReader.ReadFormattedTextXml();
                        }
                        catch (XmlException)
                        {
                            // ignored because already handled before (error / message)
                        }

                        // Only assigned inside the Hex, Ascii and text list branches, each before
                        // its use.
                        char[] allowedChars;
                        if (parts != null)
                        {
                            foreach (TextFragment textFragment in parts)
                            {
                                TagFieldTextFragment tagFieldTextFragment = textFragment as TagFieldTextFragment;
                                TextlistFieldTextFragment textlistFieldTextFragment = textFragment as TextlistFieldTextFragment;
                                // Display text of a field is what the designer shows for it; for
                                // placeholder fields it is only used for its length below.
                                string displayText = textFragment.GetDisplayText(Context);
                                if (tagFieldTextFragment != null)
                                {
                                    // distinguish display types
                                    switch (tagFieldTextFragment.DisplayType)
                                    {
                                        case DisplayTypes.Toggle:
                                        case DisplayTypes.Binary:
                                        // These display types keep their display text as is, so
                                        // their width comes from that text directly.
                                        case DisplayTypes.Decimal:
                                            // leave display text untouched!
                                            break;

                                        // A hex field's digits are unknown at design time, so
                                        // every position is filled with the widest hex digit to
                                        // get a worst-case width; e.g. a 4-digit field whose
                                        // widest digit is "D" is measured as "DDDD".
                                        case DisplayTypes.Hex:
                                            // output the widest allowed character instead of the number!
                                            allowedChars = "0123456789ABCDEF".ToCharArray();
                                            // The widest character is picked with the plain
                                            // font-list font, while the final measurement below
                                            // uses the nearest device font, so the two fonts can
                                            // differ.
                                            char textWidthPlaceHolder = GetMaxWidthCharacter(graphics, displayText, hmiFontList[(string)formattedTextEnum.Key], allowedChars, windowsCE);
                                            StringBuilder sb = new StringBuilder();
                                            sb.Append(textWidthPlaceHolder, displayText.Length);
                                            displayText = sb.ToString();
                                            break;

                                        // Ascii fields may show letters and digits, so the widest
                                        // of 0-9 and A-Z fills each position.
                                        case DisplayTypes.Ascii:
                                            // output the widest allowed character instead of the number!
                                            allowedChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
                                            char textWidthPlaceHolder2 = GetMaxWidthCharacter(graphics, displayText, hmiFontList[(string)formattedTextEnum.Key], allowedChars, windowsCE);
                                            StringBuilder sb2 = new StringBuilder();
                                            sb2.Append(textWidthPlaceHolder2, displayText.Length);
                                            displayText = sb2.ToString();
                                            break;

                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    // Text list fields are padded the same way as Ascii fields,
                                    // one widest letter or digit per character of the display
                                    // text.
                                    if (textlistFieldTextFragment != null)
                                    {
                                        allowedChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
                                        char textWidthPlaceHolder2 = GetMaxWidthCharacter(graphics, displayText, hmiFontList[(string)formattedTextEnum.Key], allowedChars, windowsCE);
                                        StringBuilder sb2 = new StringBuilder();
                                        sb2.Append(textWidthPlaceHolder2, displayText.Length);
                                        displayText = sb2.ToString();
                                    }
                                }

                                // check for break condition
                                if (!bMultiline)
                                {
                                    // with multiline = false, do not consider possibly forced line break for width calculation.
                                    displayText = displayText.Replace("\n", "");
                                }

                                formattedText.Append(displayText);
                            }
                        }

                        // Same font selection as for plain texts, so formatted and plain entries
                        // measure against the same device font.
                        Font font = hmiFontList[(string)formattedTextEnum.Key];
                        if (deviceFontService != null)
                        {
                            font = deviceFontService.GetNearestFont((string)formattedTextEnum.Key, Device, font);
                        }
                        System.Drawing.Size textSize = GdiHelper.MeasureStringGdi(graphics, formattedText.ToString(),
                            font, windowsCE,
                            (DeviceGeneration == DeviceGeneration.NortaVel15A) ?  GdiHelper.TextSpecialAdjust.None : GdiHelper.TextSpecialAdjust.AddPixel);
                        maxSize.Height = Math.Max(maxSize.Height, textSize.Height);
                        maxSize.Width = Math.Max(maxSize.Width, textSize.Width);
                    }
                }

                // Reached when there are no language entries or every measured text came out as
                // zero by zero; the size of a single "X" in the font list then stands in, so a
                // label is never laid out empty.
                if (maxSize.IsEmpty)
                {
                    maxSize = hmiFontList.MaxSize("X", graphics, windowsCE);
                }
            }

            // Last resort when no font list resolves or even the "X" measure is empty; callers
            // always get a non-empty size.
            if (maxSize.IsEmpty)
            {
                // Fixed fallback of 9 wide and 19 high.
                maxSize = new System.Drawing.Size(9, 19);
            }

            return maxSize;
        }

        /// <summary>
        /// Get the size for this text of the current culture.
        /// </summary>
        /// <param name="graphics">graphics context.</param>
        /// <param name="hmiFontListHandle">handle to the font list to use.</param>
        /// <returns>the maximum size of all texts.</returns>
        public System.Drawing.Size CurrentSize(System.Drawing.Graphics graphics, HmiObjectHandle hmiFontListHandle)
        {
            System.Drawing.Size size = System.Drawing.Size.Empty;

            // Without a graphics context the size stays Size.Empty; callers must handle an empty
            // result here.
            if (graphics != null)
            {
                // Unlike MaxSize, the handle is resolved through the font list manager, and the
                // font list's default Font is used rather than a per-language one.
                IHmiFontList fontList = hmiFontListHandle.GetHmiBaseObject(this.FontListManager as IHmiObjects) as IHmiFontList;
                if (null != fontList)
                {
                    size = GdiHelper.MeasureStringGdi(graphics, Text, fontList.Font, (DeviceGeneration == DeviceGeneration.NortaVel15A) ? GdiHelper.TextSpecialAdjust.None : GdiHelper.TextSpecialAdjust.AddPixel);
                }
            }

            return size;
        }

        /// <summary>
        /// Get the size for this text of a specific language.
        /// </summary>
        /// <param name="graphics">graphics context.</param>
        /// <param name="languageName">name of language for font.</param>
        /// <param name="hmiFontListHandle">handle to the font list to use.</param>
        /// <returns>the maximum size of all texts.</returns>
        public System.Drawing.Size GetSize(string languageName, System.Drawing.Graphics graphics, HmiObjectHandle hmiFontListHandle)
        {
            System.Drawing.Size size = System.Drawing.Size.Empty;

            if (graphics != null)
            {
                IHmiFontList fontList = hmiFontListHandle.GetHmiBaseObject(this.FontListManager as IHmiObjects) as IHmiFontList;
                if (null != fontList)
                {
                    // Measures the text and font of the named language only, without the device
                    // nearest-font substitution used by MaxSize.
                    size = GdiHelper.MeasureStringGdi(graphics, this[languageName], fontList[languageName], (DeviceGeneration == DeviceGeneration.NortaVel15A) ? GdiHelper.TextSpecialAdjust.None : GdiHelper.TextSpecialAdjust.AddPixel);
                }
            }

            return size;
        }

        /// <summary>
        /// Set value for given language.
        /// </summary>
        /// <param name="languageName">Name of language.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="value">New value.</param>
        /// <param name="notify">True if change shall be notified, false otherwise.</param>
        protected override bool SetValue(string languageName, string oldValue, string value, bool notify)
        {
            // The glyph check runs only when the base class accepted the value, so unchanged or
            // rejected values produce no message.
            bool setValue = base.SetValue(languageName, oldValue, value, notify);
            if (setValue)
            {
                // StringFormat changes - check missing glyphs
                CheckMissingCharactersForFont(languageName);
            }

            return setValue;
        }

        /// <summary>
        /// Executes contained actions after a rename event.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="args">object rename event arguments.</param>
        /// <param name="pendingNotifications">pendingNotification is the number of additional deletion events across the containment tree which this node has already received. No further event action is allowed at nodes that have received additional events, because their containment structures are not reset, as they serve the deletion of another object.</param>
        protected override void DoOnReferredObjectRenamed(object sender, ObjectRenamedEventArgs args, int pendingNotifications)
        {
            if (args != null)
            {
                IHmiObject referred = sender as IHmiObject;
                if (referred != null)
                {
                    // Only tags and text lists are referenced from field fragments, so only their
                    // renaming changes the shown text and needs a change event.
                    if (TypeResolver.IsTag(referred.HmiType) || TypeResolver.IsTextList(referred.HmiType))
                    {
                        // we need to send a property changed event because the tag or textlist was renamed and the replacement string
                        // references to the new name
                        OnObjectChanged("Text", Text);
                    }
                }
            }
            // The base handling runs in every case, after the change event.
            base.DoOnReferredObjectRenamed(sender, args, pendingNotifications);
        }

        /// <summary>
        /// Executes contained actions after a deletion event.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="args">object deleted event arguments.</param>
        /// <param name="pendingNotifications">pendingNotification is the number of additional deletion events across the containment tree which this node has already received. No further event action is allowed at nodes that have received additional events, because their containment structures are not reset, as they serve the deletion of another object.</param>
        protected override void DoOnReferredObjectDeleted(object sender, ObjectDeletedEventArgs args, int pendingNotifications)
        {
            if (args != null)
            {
                IHmiObject referred = sender as IHmiObject;
                if (referred != null)
                {
                    // A deleted tag or text list changes how its field is shown, so the text is
                    // reported as changed.
                    if (TypeResolver.IsTag(referred.HmiType) || TypeResolver.IsTextList(referred.HmiType))
                    {
                        // we need to send a property changed event because the tag or textlist was deleted and the replacement string
                        // references to the new name
                        OnObjectChanged("Text", Text);
                    }
                }
            }
            base.DoOnReferredObjectDeleted(sender, args, pendingNotifications);
        }

        /// <summary>
        /// Executes contained actions after an un-deletion event.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="args">object un-deleted event arguments.</param>
        /// <param name="pendingNotifications">pendingNotification is the number of additional deletion events across the containment tree which this node has already received. No further event action is allowed at nodes that have received additional events, because their containment structures are not reset, as they serve the deletion of another object.</param>
        protected override void DoOnReferredObjectUnDeleted(object sender, ObjectUnDeletedEventArgs args, int pendingNotifications)
        {
            if (args != null)
            {
                IHmiObject referred = sender as IHmiObject;
                if (referred != null)
                {
                    // Restoring a tag or text list makes its field show again, so the text is
                    // reported as changed.
                    if (TypeResolver.IsTag(referred.HmiType) || TypeResolver.IsTextList(referred.HmiType))
                    {
                        // we need to send a property changed event because the tag or textlist was un-deleted and the replacement string
                        // references to the new name
                        OnObjectChanged("Text", Text);
                    }
                }
            }
            base.DoOnReferredObjectUnDeleted(sender, args, pendingNotifications);
        }

        /// <summary>
        /// Check the given value for missing glyphs in the current font. Only check in project planning mode.
        /// </summary>
        /// <param name="languageName">name of language for font.</param>
        private void CheckMissingCharactersForFont(string languageName)
        {
            // The glyph check runs only for real planning objects that sit on a device;
            // prototypes, internal objects and any context with a project purpose are skipped.
            if(Prototype || this.Device == null || Internal || Context.ProjectTarget != ProjectTargets.Planning || Context.ProjectPurpose != null)
            {
                return;
            }
            
            // get font for the requested target device
            var fontListLink = Parent.GetHmiBaseObject(Context) as ITextToFontResolver;
            if(fontListLink == null)
            {
                return;
            }
            Font font = fontListLink.GetFontForText(languageName, Handle);
            if (font == null)
            {
                return;
            }

            IDeviceFontService fontService = Context.GetService(typeof(IDeviceFontService)) as IDeviceFontService;
            if (fontService != null)
            {
                // get best matching font for device
                font = fontService.GetNearestFont(languageName, Device, font);
            }

            string value = this[languageName];
            // Empty or whitespace-only values are not checked and produce no message.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if (IsFormattedText)
            {
                // reformat a formatted text so that only the "surrounding" text is checked
                try
                {
                    var sb = new StringBuilder(value.Length);
                    foreach(TextFragment fragment in new FormattedTextXmlReader(value).ReadFormattedTextXml())
                    {
                        if(fragment is FieldTextFragment)
                        {
                            continue;
                        }
                        sb.Append(fragment.GetDisplayText(Context));
                    }
                    value = sb.ToString();
                }
                catch(XmlException)
                {
                    // Malformed XML skips the check without a message.
                    return;
                }
            }
            // Missing glyphs are reported only for NortaVel15A devices.
            if (DeviceGeneration == DeviceGeneration.NortaVel15A)
            {
                string missingCharacters = Common.Globalization.FontFileInfo.FontInfo.GetCharsNotInFontGlyph(value, font);
                if (missingCharacters.Length > 0)
                {
                    // The message is attached to the parent object's handle so it points at the
                    // object that holds this text.
                    HmiObjectHandle parentHandle = Parent.GetHmiObject(this.Context).Handle;
                    ErrorService.AddMessage(this,
                                            OutputChannels.VisibleLogMessage,
                                            0,
                                            MessageLevels.Event,
                                            new MultiLanguageString("TextNotInGlyph",
                                                                    typeof(HmiText),
                                                                    missingCharacters,
                                                                    languageName,
                                                                    font.Name),
                                            null, null, null,
                                            parentHandle,
                                            null);
                }
            }
        }

        /// <summary>
        /// This method returns the character of allowChars with the maximum width. 
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="s">string used to measure</param>
        /// <param name="font">font used for measuring</param>
        /// <param name="allowedChars">allowed characters of formatted text</param>
        /// <param name="windowsCE">is true if platform is windwos CE</param>
        /// <returns>character with maximum width</returns>
        private char GetMaxWidthCharacter(Graphics g, string s, Font font, char[] allowedChars, bool windowsCE)
        {
            // Starting at 0 with "X" means "X" is returned when the list is empty or every
            // character measures 0 wide.
            int maxWidth = 0;
            char retVal = 'X';
            for (int i = 0; i < allowedChars.Length; i++)
            {
                // Single characters are measured without the extra pixel, since only their
                // relative widths matter here.
                int tmp = GdiHelper.MeasureStringGdi(g, allowedChars[i].ToString(), font, windowsCE, GdiHelper.TextSpecialAdjust.None).Width;
                // Strict comparison keeps the first character on ties, so the earlier one in
                // allowedChars wins.
                if (maxWidth < tmp)
                {
                    maxWidth = tmp;
                    retVal = allowedChars[i];
                }
            }

            return retVal;
        }

        /// <summary>
        ///  provide acces to font list manager.
        /// </summary>
        private IFontListManager FontListManager
        {
            get
            {
                // Assumes Manager is a TextManager; any other manager makes this cast yield null
                // and the access throw.
                return (Manager as TextManager).FontListManager;
            }
        }
    }
}
