/*
 * Selects text objects by text type, mapping a FilterTypes value onto the names of TextTypeId
 * members. MatchesFilter compares BaseText.TextType with those names in memory, and
 * GetFilterAsString emits the same comparison as TextType conditions, so the two switches must
 * keep the same cases to stay in step. The All variants for screens, others and info help behave
 * like their single counterparts; only AllMessages widens to all four message types. Values are
 * matched exactly, not as bit flags, so a combination such as AllMessages | AllScreens (3) matches
 * nothing and yields an empty query.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class TextTypeTextObjectFilter : IMemberSelectorFilter, ICloneable
    {
        /// <summary>
        /// Although the values are powers of two, each is handled on its own: no case tests bits,
        /// and Empty (0) has no case at all.
        /// </summary>
        public enum FilterTypes:int
        {
            Empty = 0x0000,
            AllMessages = 0x0001,
            AllScreens = 0x0002,
            AllOthers = 0x0004,
            AllInfoHelp = 0x0008,
            Messages = 0x1000,
            Screens = 0x2000,
            Others = 0x4000,
            InfoHelp = 0x8000,
            MessageDefaultText = 0x0100,
            MessageInfoText = 0x0200,
            MessageOtherText = 0x0400,
        }
        IHmiObjectMemberSelector memberSelector;
        /// <summary>
        /// Stays Empty (0) when the string constructor gets a name it does not know.
        /// </summary>
        FilterTypes type;

        /// <summary>
        /// Takes the name of a TextTypeId member, matched exactly and case-sensitively, because the
        /// lookup is a list Contains over Enum.GetNames.
        /// </summary>
        public TextTypeTextObjectFilter(string utahTextType)
        {
            ArrayList array = new ArrayList(Enum.GetNames(typeof(TextTypeId)));
            if(array.Contains(utahTextType))
            {
                // The numeric value of the parsed TextTypeId member becomes the FilterTypes value,
                // so which filter results depends on the two enums sharing numbers.
                int ttype = (int)Enum.Parse(typeof(TextTypeId), utahTextType);
                this.type = (FilterTypes)ttype;
            }
        }

        /// <summary>
        /// No range check is made: any integer is accepted, and one that matches no case makes
        /// MatchesFilter false and the query string empty.
        /// </summary>
        public TextTypeTextObjectFilter(int type)
        {
            this.type = (FilterTypes)type;
        }

        public TextTypeTextObjectFilter(FilterTypes type)
        {
            this.type = type;
        }

        #region IMemberSelectorFilter Members

        #region ICloneable Members

        public object Clone()
        {
            // Only the type is copied; MemberSelector on the clone is left unset.
            return new TextTypeTextObjectFilter(type);
        }

        #endregion

        public IHmiObjectMemberSelector MemberSelector
        {
            get
            {
                return memberSelector;
            }
            set
            {
                memberSelector = value;
            }
        }

        public bool MatchesFilter(IHmiObject hmiObject)
        {
            // Non-BaseText objects skip the switch and return false.
            BaseText baseText = hmiObject.BaseHmiObject as BaseText;

            if (baseText != null)
            {
                switch (type)
                {
                    #region Messages
                    // Covers plain message texts and the three message subtypes. For example, a
                    // TextType of "MessagesInfoText" matches here but not under
                    // FilterTypes.Messages.
                    case FilterTypes.AllMessages:
                        if( baseText.TextType == TextTypeId.Messages.ToString() ||
                            baseText.TextType == TextTypeId.MessagesDefaultText.ToString() ||
                            baseText.TextType == TextTypeId.MessagesInfoText.ToString() ||
                            baseText.TextType == TextTypeId.MessagesOtherText.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region Screens
                    // The All and single variants are identical here, since this check compares
                    // against the single Screens member.
                    case FilterTypes.AllScreens:
                    case FilterTypes.Screens:
                        if (baseText.TextType == TextTypeId.Screens.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region Others
                    case FilterTypes.AllOthers:
                    case FilterTypes.Others:
                        if (baseText.TextType == TextTypeId.Others.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region InfoHelp
                    case FilterTypes.AllInfoHelp:
                    case FilterTypes.InfoHelp:
                        if (baseText.TextType == TextTypeId.InfoHelp.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region Messages
                    // Matches only the plain Messages type, excluding default, info and other
                    // message texts.
                    case FilterTypes.Messages:
                        if (baseText.TextType == TextTypeId.Messages.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region MessageDefaultText
                    case FilterTypes.MessageDefaultText:
                        if (baseText.TextType == TextTypeId.MessagesDefaultText.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region MessageInfoText
                    case FilterTypes.MessageInfoText:
                        if (baseText.TextType == TextTypeId.MessagesInfoText.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                    #region MessageOtherText
                    case FilterTypes.MessageOtherText:
                        if (baseText.TextType == TextTypeId.MessagesOtherText.ToString())
                        {
                            return true;
                        }
                        break;
                    #endregion
                }
            }
            return false;
        }

        public string GetFilterAsString()
        {
            // Remains empty for Empty and for any value without a case, so callers receive ""
            // instead of a condition.
            String filterString = string.Empty;

            switch(type)
            {
                #region Messages
                case FilterTypes.AllMessages:
                    // Example: yields "TextType = 'Messages' OR TextType = 'MessagesDefaultText'
                    // OR TextType = 'MessagesInfoText' OR TextType = 'MessagesOtherText'", an OR
                    // chain returned without enclosing parentheses.
                    filterString = String.Format("TextType = '{0}' OR TextType = '{1}' OR TextType = '{2}' OR TextType = '{3}'",
                        TextTypeId.Messages.ToString(),
                        TextTypeId.MessagesDefaultText.ToString(),
                        TextTypeId.MessagesInfoText.ToString(),
                        TextTypeId.MessagesOtherText.ToString()
                        );
                    break;
                #endregion
                #region Screens
                case FilterTypes.AllScreens:
                case FilterTypes.Screens:
                    // Enum ToString gives the member name, so this compares the TextType column
                    // with the literal 'Screens'.
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.Screens.ToString()
                        );
                    break;
                #endregion
                #region Others
                case FilterTypes.AllOthers:
                case FilterTypes.Others:
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.Others.ToString()
                        );
                    break;
                #endregion
                #region InfoHelp
                case FilterTypes.AllInfoHelp:
                case FilterTypes.InfoHelp:
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.InfoHelp.ToString()
                        );
                    break;
                #endregion
                #region Messages
                case FilterTypes.Messages:
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.Messages.ToString()
                        );
                    break;
                #endregion
                #region MessageDefaultText
                case FilterTypes.MessageDefaultText:
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.MessagesDefaultText.ToString()
                        );
                    break;
                #endregion
                #region MessageInfoText
                case FilterTypes.MessageInfoText:
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.MessagesInfoText.ToString()
                        );
                    break;
                #endregion
                #region MessageOtherText
                case FilterTypes.MessageOtherText:
                    filterString = String.Format("TextType = '{0}'",
                        TextTypeId.MessagesOtherText.ToString()
                        );
                    break;
                #endregion
            }
            return filterString;
        }

        #endregion
    }
}
