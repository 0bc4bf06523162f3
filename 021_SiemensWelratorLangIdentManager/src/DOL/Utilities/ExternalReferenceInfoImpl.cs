using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
using Siemens.Welrator.Lang.Model.Blocks;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
    /// <summary>
    /// This class represent a IExternalReferenceInfo impl
    /// </summary>
    internal class ExternalReferenceInfoImpl : IExternalReferenceInfo
    {
        #region Fields

        private readonly string m_FullName;
        private readonly ExternalReferenceType m_Type;
        private readonly ICoreObject m_CoreObject;

        #endregion

        #region Ctor

        private ExternalReferenceInfoImpl(string fullName, ExternalReferenceType type, ICoreObject coreObject)
        {
            m_Type = type;
            m_FullName = fullName;
            m_CoreObject = coreObject;
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the full name of external object.
        /// </summary>
        /// <value>
        /// The full name of external object.
        /// </value>
        public string FullName
        {
            get
            {
                return m_FullName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is external call.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is external call; otherwise, <c>false</c>.
        /// </value>
        public ExternalReferenceType ReferenceType
        {
            get
            {
                return m_Type;
            }
        }

        /// <summary>
        /// Gets the IBase object which represents the external call.
        /// </summary>
        /// <value>
        /// The IBase object which represents the external call.
        /// </value>
        public ICoreObject RelatedCoreObject
        {
            get
            {
                return m_CoreObject;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Analyzes the specified identifier.
        /// </summary>
        /// <param name="ident">IIdent object.</param>
        /// <returns>
        /// external reference details of the IIdent object.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring is risky due to complexity of logic.")]
        public static IExternalReferenceInfo Analyze(Ident ident)
        {
            // Deleted and unresolved identifiers refer to nothing outside, so they get no
            // reference info at all; the caller treats null as "no external reference".
            if (ident.IdentState == IdentStates.DELETED || ident.IdentState == IdentStates.UNRESOLVED)
            {
                return null;
            }

            string fullName = string.Empty;
            ExternalReferenceType referenceType = ExternalReferenceType.None;
            ICoreObject coreObject = null;

            // Only these identifier kinds look up an outside object; any other kind not matched
            // below falls through with an empty name and type None.
            if (ident is Instruction || ident is TypeOperand || ident is GlobalConstant || ident is SimpleAccess)
            {
                coreObject = ident.GetExternalObject();
                if (coreObject == null)
                {
                    // An identifier of these kinds whose outside object cannot be found is
                    // reported as having no external reference, not as one of type None.
                    return null;
                }

                fullName = coreObject.GetName();
                // The checks below are not exclusive: each match overwrites the type, so if an
                // object matched several, the last matching check would decide.
                referenceType = ExternalReferenceType.None;

                if (coreObject.IsTypeOf(CodeBlockData.FullName))
                {
                    referenceType = ExternalReferenceType.CodeBlock;
                    // Blocks get their type and number appended, e.g. a name "Motor" becomes
                    // "Motor [FB12]" when the block type prints as FB and the number is 12.
                    fullName += GetBlockInfo(coreObject);
                }

                if (coreObject.IsTypeOf(DataBlockData.FullName))
                {
                    referenceType = ExternalReferenceType.DataBlock;
                    fullName += GetBlockInfo(coreObject);
                }

                if (coreObject.IsTypeOf(UserTypeData.FullName))
                {
                    referenceType = ExternalReferenceType.UserDataType;
                }

                if (coreObject.IsTypeOf(SimaticConstantTagData.FullName))
                {
                    referenceType = ExternalReferenceType.Constant;
                }

                if (coreObject.IsTypeOf(EAMTZTagData.FullName))
                {
                    referenceType = ExternalReferenceType.Tag;
                    if (ident is StructuredTagAccess)
                    {
                        // A structured tag access shows its full access path instead of just the
                        // tag's own name.
                        fullName = ident.Display;
                    }
                }

                if (coreObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    referenceType = ExternalReferenceType.Instruction;
                }
            }

            // These kinds refer to something inside the current block; they override any type set
            // above and carry no core object unless one was found above.
            if (ident is BlockAccess || ident is InterfaceAccess || ident is LocalConstant)
            {
                referenceType = ExternalReferenceType.Internal;
                fullName = ident.Display;
            }

            return new ExternalReferenceInfoImpl(fullName, referenceType, coreObject);
        }

        /// <summary>
        /// Gets the block type and number of the specified block.
        /// </summary>
        /// <param name="block">The block core object.</param>
        /// <returns>The block type and number in brackets.</returns>
        private static string GetBlockInfo(ICoreObject block)
        {
            // Assumes every code or data block carries this attribute set; without it the next
            // line throws.
            IGeneralBlockSourceData blockSourceData = block.GetAttributeSet<IGeneralBlockSourceData>();
            return " [" + blockSourceData.BlockType.ToString() + blockSourceData.Number.ToString() + "]";
        }

        #endregion
    }
}
