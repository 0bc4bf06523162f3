/*
 * Holds the data of one block interface member, with nested members kept as a list of sublines
 * that forms a tree. The constructors chain, so each instance starts from the same defaults. The
 * subline list and the two dictionaries are created only when they are first needed. Apart from
 * that, the class is a plain set of properties filled from outside.
 */
using Siemens.Automation.Basics.Collections.Generic;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    public class MemberData : IMemberData
    {
        /// <summary>
        /// Supplies the default accessibility and remanence strings that the constructor assigns.
        /// </summary>
        private class DefaultValuesForReferenceTypes
        {
            static internal string MemberAccessibility
            {
                get { return "public"; }
            }

            static internal string Remanence
            {
                get { return "undef"; }
            }
        }

        public bool StructuredDataType
        {
            get;
            set;
        }

        public string PlcVersion
        {
            get;
            set;
        }

        public IDictionary<string, string> ArrayValues
        {
            get;
            set;
        }

        public IDictionary<string, IDictionary<string, string>> ArrayComments
        {
            get;
            set;
        }

        public string BlockID
        {
            get;
            set;
        }

        public uint ProposedLocalId
        {
            get;
            set;
        }

        public string AdditionalTypeInfo
        {
            get;
            set;
        }

        public IDictionary<string, string> Constants
        {
            get;
            set;
        }

        public string ProposedMemberID
        {
            get;
            set;
        }

        public string CommonObjectID
        {
            // Never returns null: an unset or null ID reads as an empty string.
            get { return m_CommonObjectId ?? string.Empty; }
            set { m_CommonObjectId = value; }
        }

        public string Name
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string Remanence
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }
    
        public string MemberAccessibility
        {
            get;
            set;
        }
    
        public object OverlayMember
        {
            get;
            set;
        }

        public bool IsUserDeletable
        {
            get;
            set;
        }

        public bool IsUserVisible
        {
            get;
            set;
        }

        public bool IsUserReadOnly
        {
            get;
            set;
        }

        public bool IsCommentUserReadOnly
        {
            get;
            set; 
        }

        public bool IsHMIRelevant
        {
            get;
            set;
        }

        public bool IsHMIVisible
        {
            get;
            set;
        }

        public bool IsHMIReadOnly
        {
            get;
            set;
        }

        public bool SetPoint
        {
            get;
            set;
        }

        public string LibraryCompilerSwitch
        {
            get;
            set;
        }

        public object Tag
        {
            get;
            set;
        }

        public int MemberCreationCounter
        {
            get;
            set;
        }

        public bool VerifyWithExtensions
        {
            get;
            set;
        }

        public bool IsOverlayMember
        {
            get;
            set;
        }

        public string OverlayMemberName
        {
            get;
            set;
        }

        public string OverlayMemberPath
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

        public IList<MemberData> Sublines
        {
            // Null until AddSubline or InsertSubline first runs, so readers such as SetHMIRelevant
            // must check for null.
            get { return m_Sublines; }
        }

        public IDictionary<string, string> CommentDictionary
        {
            // Created on first read; assigning null makes the next read create a fresh empty
            // dictionary.
            get { return m_CommentDictionary ?? (m_CommentDictionary = new PEDictionary<string, string>()); }
            set { m_CommentDictionary = value; }
        }

        public IDictionary<string, string> UdaDictionary
        {
            // Same lazy creation as CommentDictionary.
            get { return m_UdaDictionary ?? (m_UdaDictionary = new PEDictionary<string, string>()); }
            set { m_UdaDictionary = value; }
        }

        /// <summary>
        /// Chains to the one-argument constructor with an empty type, so Type is "" while Name
        /// stays null.
        /// </summary>
        public MemberData()
            : this(string.Empty)
        {
        }

        public MemberData(string typeName)
        {
            Type = typeName;

            // Reference-type defaults come from the nested class; booleans not set below, such as
            // IsUserReadOnly and IsHMIReadOnly, stay false.
            MemberAccessibility = MemberData.DefaultValuesForReferenceTypes.MemberAccessibility;
            Remanence = MemberData.DefaultValuesForReferenceTypes.Remanence;

            // New members start deletable, visible, HMI visible and HMI relevant, and SetPoint is
            // set to false explicitly.
            IsUserDeletable = true;
            IsUserVisible = true;
            IsHMIVisible = true;
            IsHMIRelevant = true;
            SetPoint = false;
        }

        public MemberData(string name, string typeName)
            :this(typeName)
        {
            // Name is set after the chained constructor has applied all defaults.
            Name = name;
        }

        public void AddSubline(MemberData md)
        {
            if (m_Sublines == null)
            {
                // The list starts with room for 8 entries and grows past that as needed.
                m_Sublines = new List<MemberData>(8); // create new only if needed
            }

            m_Sublines.Add(md);
        }

        public void InsertSubline(int index, MemberData md)
        {
            if (m_Sublines == null)
            {
                m_Sublines = new List<MemberData>(8);
            }

            // The index must be between 0 and Count, or List.Insert throws
            // ArgumentOutOfRangeException, so on a fresh list only 0 works.
            m_Sublines.Insert(index, md);
        }

        private IList<MemberData> m_Sublines;
        private IDictionary<string, string> m_CommentDictionary;
        private IDictionary<string, string> m_UdaDictionary;
        private string m_CommonObjectId;
    }
}
