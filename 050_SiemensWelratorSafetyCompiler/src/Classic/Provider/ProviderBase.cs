using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provides base class for provider of failsafe block parameter determinations
    /// </summary>
    internal abstract class ProviderBase : IDbParamProvider
    {
        /// <summary>
        /// Determines the concrete parameter value / calculation of any PROVIDE MACRO
        /// </summary>
        public abstract long Calculate();

        /// <summary>
        /// Failsafe block parameter description of the parameter to be determined
        /// </summary>
        protected IFailsafeLibBlkParamDescr ParamDescr { get; }

        /// <summary>
        /// Constructor of ProviderBase
        /// </summary>
        /// <param name="paramDescr">Failsafe block parameter description</param>
        /// <param name="isComplem">Flag complement mask</param>
        protected ProviderBase(IFailsafeLibBlkParamDescr paramDescr, bool isComplem)
        {
            // Derived constructors may set IsComplem again. Calculate methods may clear it after
            // producing an already coded value.
            ParamDescr = paramDescr;
            IsComplem = isComplem;
        }

        /// <summary>
        /// Provided value
        /// </summary>
        public uint Value
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flag that shows that the parameter is set by the provider
        /// </summary>
        public bool IsSet
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flag that shows that the provided value is ignored. In this case other provider shall be checked
        /// </summary>
        public bool IsIgnore
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flag indicates whether the value is codevalue
        /// </summary>
        public bool IsCodedValue
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flag indicates whether the qvalue befor coding is in complemented marking
        /// </summary>
        public bool IsComplem
        {
            get;
            protected set;
        }

        /// <summary>
        /// Flag indicates whether the qvalue is in /UV nomination and the code value in int nomination
        /// </summary>
        public bool IsComplemNr
        {
            get;
            protected set;
        }

        /// <summary>
        /// For example the failsafe block
        /// </summary>
        public IOfflineBlockBase Block
        {
            get;
            protected set;
        }

        /// <summary>
        /// For FB the block with the correct number (in case of CoCo linker error or for instance the SendDb property in CoCo of KFU)
        /// </summary>
        public IOfflineBlockBase ProvideWithNumber
        {
            get;
            protected set;
        }

        #region [---Private methods---]

        /// <summary>
        /// Sets the failsafe property Failsafe in loadable binary
        /// </summary>
        /// <param name="block">Offline block</param>
        /// <param name="failsafe">Indicates whether the failsafe property is set</param>
        protected void SetFailsafeInLoadableBinary(IOfflineBlockBase block, bool failsafe)
        {
            // Blocks without a loadable binary are left unchanged.
            if (block.HasBlockLoadableBinary)
            {
                block.UsedInFProgram = failsafe;
            }
        }

        /// <summary>
        /// Gets the member view
        /// </summary>
        /// <param name="block">Offline block</param>
        /// <returns>Member view</returns>
        protected IMemberView GetMemberView(IOfflineBlockBase block)
        {
            // The view must include section members and their data types, because the DB counting
            // reads each member's TypeData.
            return MemberViewUtils.CreateMemberStructuralView(block.ExtractEncapsulatedCoreObject(),
                ViewElements.SubElementSections | ViewElements.SubElementSectionMembers | ViewElements.SubElementSectionMemberParameters | ViewElements.SubElementSectionMemberBlockData | ViewElements.SubElementDataType);
        }

        /// <summary>
        /// Gets the member section container
        /// </summary>
        /// <param name="memberView">Member view</param>
        /// <param name="section">Block member section</param>
        /// <returns>Member section container</returns>
        internal IMemberContainer GetSectionContainer(IMemberView memberView, Section section)
        {
            if (memberView != null)
            {
                // Section names match the enum names, except TEMP, which the view names "Temp".
                string strSection = section.ToString();
                if (section == Section.TEMP)
                {
                    strSection = "Temp";
                }
                return GetSection(memberView, strSection);
            }
            return null;
        }

        /// <summary>
        /// Gets a section of the member view
        /// </summary>
        /// <param name="memberView">Member view</param>
        /// <param name="name">Section name</param>
        /// <returns>Section</returns>
        private IMemberContainer GetSection(IMemberView memberView, string name)
        {
            // SingleOrDefault returns null when the section is missing and throws when two
            // sections share the name. The name comparison is case-sensitive.
            return memberView.Children.SingleOrDefault(t => t.Name.Equals(name));
        }

        #endregion
    }
}
