using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class MemberInfo : IMemberInfo, ICloneable
    {
        #region Fields
        #region Private
        private MemberSection m_OriginalSection;
        private int m_OriginalSectionIndex;
        private string m_DefaultValue;
        private MultiLanguageString m_CommentText;
        #endregion
        #endregion

        #region Properties
        #region Public
        /// <summary>
        /// Gets GCTX entries declared on the member.
        /// </summary>
        public IEnumerable<IGctxEntry> GctxEntries { get; }

        /// <summary>
        /// Gets / private sets variable settings of the member
        /// </summary>
        public VariableSettings VariableSettings { get; private set; }

        /// <summary>
        /// Gets wiring restrictions that are put on the member
        /// </summary>
        public WiringRestrictionsEnum WiringRestrictions { get; }

        /// <summary>
        /// Gets / Private sets datatype of this member
        /// </summary>
        public TypeClass DataType { get; private set; }


        /// <summary>
        /// Gets the algorithm attribute of the member when the member is part of an algorithm.
        /// </summary>
        public IAlgorithmAttribute AlgorithmAttribute { get; }


        /// <summary>
        /// Gets the name of the member
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the section of the member
        /// </summary>
        public MemberSection Section { get; }

        /// <summary>
        /// Gets the enumerations for member informations
        /// </summary>
        public MemberTypeEnum MemberType { get; }

        /// <summary>
        /// Gets / Private sets the member creation condition
        /// </summary>
        public CreationConditionEnum CreationCondition { get; private set; }

        /// <summary>
        /// Gets / Private sets if a origin information is available
        /// </summary>
        public bool HasOriginalMemberInfo { get; private set; }

        /// <summary>
        /// Gets the lower bound of the member
        /// </summary>
        public int LowerBound { get; }

        /// <summary>
        /// Gets the upper bound of the member
        /// </summary>
        public int UpperBound { get; }

        /// <summary>
        /// Get the default value of this parameter
        /// </summary>
        public string DefaultValue
        {
            get
            {
                if (m_DefaultValue == null)
                {
                    throw new InvalidOperationException("Can not get DefaultValue of member info " + Name + ".");
                }

                return m_DefaultValue;
            }
        }

        /// <summary>
        /// true if Default value is available otherwise false
        /// </summary>
        public bool HasDefaultValue
        {
            get { return m_DefaultValue != null; }
        }

        /// <summary>
        /// Get the comment of this parameter
        /// </summary>
        public MultiLanguageString CommentText
        {
            get
            {
                if (m_CommentText == null)
                {
                    throw new InvalidOperationException("Can not get CommentText of member info " + Name + ".");
                }

                return m_CommentText;
            }
        }

        /// <summary>
        /// true if Comment data is available otherwise false
        /// </summary>
        public bool HasCommentText
        {
            get { return (m_CommentText != null); }
        }

        /// <summary>
        /// Gets the original section of the member
        /// </summary>
        public MemberSection OriginalSection
        {
            get
            {
                if (!HasOriginalMemberInfo)
                {
                    throw new InvalidOperationException("Can not get OriginalSection of member info " + Name + ".");
                }

                return m_OriginalSection;
            }
        }

        /// <summary>
        /// Gets the original sorting section of the member
        /// </summary>
        public int OriginalSectionIndex
        {
            get
            {
                if (!HasOriginalMemberInfo)
                {
                    throw new InvalidOperationException("Can not get OriginalSectionIndex of member info " + Name + ".");
                }

                return m_OriginalSectionIndex;
            }
        }
        #endregion
        #endregion

        #region CTOR
        /// <summary>
        /// Minimal form used for placeholder members: no original section, data type, default value
        /// or comment, and HasOriginalMemberInfo stays false.
        /// </summary>
        public MemberInfo(string name, MemberSection section, MemberTypeEnum memberType, WiringRestrictionsEnum wiringRestrictions, IEnumerable<IGctxEntry> gctxEntries = null)
        {
            WiringRestrictions = wiringRestrictions;
            GctxEntries = gctxEntries ?? Enumerable.Empty<IGctxEntry>();

            // Every entry is linked back to this member, so an entry passed to two members ends up
            // pointing at the later one.
            GctxEntries.ForEach(t => { t.MemberInfo = this; });

            Section = section;
            MemberType = memberType;

            Name = name;
        }

        public MemberInfo(string name, MemberSection section, MemberTypeEnum memberType, MemberSection originalSection, WiringRestrictionsEnum wiringRestrictions, int originalSectionIndex, TypeClass dataType, VariableSettings settings, string defaultValue = null, MultiLanguageString commentText = null, CreationConditionEnum creationCondition = CreationConditionEnum.Undefined, IEnumerable<IGctxEntry> gctxEntries = null) : this(name, section, memberType, wiringRestrictions, gctxEntries)
        {
            VariableSettings = settings;
            DataType = dataType;
            m_OriginalSection = originalSection;
            m_OriginalSectionIndex = originalSectionIndex;
            // Only this constructor path marks origin data as present, which makes OriginalSection
            // and OriginalSectionIndex readable.
            HasOriginalMemberInfo = true;
            // A null default value or comment leaves the Has flags false, and the getters then
            // throw.
            m_DefaultValue = defaultValue;
            m_CommentText = commentText;
            CreationCondition = creationCondition;
        }

        /// <summary>
        /// CTOR for member information defining Safety Algorithms
        /// </summary>
        /// <param name="name">Name of the member</param>
        /// <param name="section">Section of the member</param>
        /// <param name="memberType">Type of the member</param>
        /// <param name="originalSection">Section where the member is defined in the source block (FC147, FC373)</param>
        /// <param name="wiringRestrictions">Whether the member may or may not be wired.</param>
        /// <param name="originalSectionIndex">Section index where the member is defined in the source block (FC147, FC373)</param>
        /// <param name="dataType">Type of the member</param>
        /// <param name="settings">Variable settings</param>
        /// <param name="algorithmAttribute">Interface description of the Safety Algorithm</param>
        /// <param name="lowerBound">Lower bound of the Safety Algorithm index</param>
        /// <param name="upperBound">Upper bound of the Safety Algorithm index</param>
        /// <param name="defaultValue">Default value of the member</param>
        /// <param name="commentText">Comment text for the member</param>
        /// <param name="creationCondition">Condition whether the member will be generated</param>
        /// <param name="gctxEntries">Longnames of the member</param>
        public MemberInfo(string name, MemberSection section, MemberTypeEnum memberType,
            MemberSection originalSection, WiringRestrictionsEnum wiringRestrictions,
            int originalSectionIndex, TypeClass dataType,
            VariableSettings settings, IAlgorithmAttribute algorithmAttribute,
            int lowerBound, int upperBound, string defaultValue = null, MultiLanguageString commentText = null,
            CreationConditionEnum creationCondition = CreationConditionEnum.Undefined,
            IEnumerable<IGctxEntry> gctxEntries = null) :
            this(name, section, memberType, originalSection, wiringRestrictions, originalSectionIndex, dataType,
                settings, defaultValue, commentText, creationCondition, gctxEntries)
        {
            // Bounds stay 0 unless this constructor is used.
            LowerBound = lowerBound;
            UpperBound = upperBound;

            AlgorithmAttribute = algorithmAttribute;
        }
        #endregion

        public object Clone()
        {
            // The copy goes through the algorithm constructor, so each cloned entry is relinked to
            // the new member, and the remaining state is set in the object initializer.
            // LowerBound, UpperBound and AlgorithmAttribute have no setter and are passed to the
            // constructor.
            return new MemberInfo(Name, Section, MemberType, m_OriginalSection, WiringRestrictions, m_OriginalSectionIndex, DataType, VariableSettings, AlgorithmAttribute, LowerBound, UpperBound, m_DefaultValue, m_CommentText, CreationCondition, Clone(GctxEntries))
            {
                m_CommentText = m_CommentText,
                m_DefaultValue = m_DefaultValue,
                m_OriginalSection = m_OriginalSection,
                m_OriginalSectionIndex = m_OriginalSectionIndex,
                HasOriginalMemberInfo = HasOriginalMemberInfo,
                DataType = DataType,
                VariableSettings = VariableSettings,
                CreationCondition = CreationCondition,
            };
        }

        private IEnumerable<IGctxEntry> Clone(IEnumerable<IGctxEntry> gctxEntries)
        {
            // Each entry must implement ICloneable, otherwise the cast throws. The sequence is
            // materialized, so the constructor's ForEach links the same clones that are later
            // enumerated.
            return gctxEntries.Select(t => ((ICloneable)t).Clone()).Cast<IGctxEntry>().ToList();
        }

        protected virtual string DebugString()
        {
            var className = GetType().GetCompactName();

            return $"{className} Name={Name} MemberType={MemberType}";
        }
    }
}
