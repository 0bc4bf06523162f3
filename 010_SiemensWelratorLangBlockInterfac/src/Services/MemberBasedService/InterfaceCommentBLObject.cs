/*
 * Supplies text browsables for interface comments. InterfaceCommentBLObject answers
 * ITextBrowsableFactory requests by asking the reference object's own factory for a base browsable
 * and wrapping it in an InterfaceCommentBrowsable keyed by the attribute name. The wrapper
 * resolves the declaration linked to the comments part, builds a member view from it and finds the
 * member with that id. It caches all three until the declaration is no longer alive. Property
 * adapters for a comment are then served from the member's project texts container, except the
 * category, which comes from the base browsable.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.MemberBasedService
{
    internal sealed class InterfaceCommentBLObject : IBusinessLogicObject, IServiceProvider, ITextBrowsableFactory
    {
        public InterfaceCommentBLObject(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        #region IBusinessLogic

        public ICoreObject CoreObject { get; set; }

        #endregion

        #region IBrowsableFactory

        /// <summary>
        /// Returns null when the underlying factory yields no browsable; otherwise the attribute
        /// name becomes the member id of the wrapper.
        /// </summary>
        public IBrowsable CreateTextBrowsable(ICoreObject referenceObject, AttributeSetId attributeSetId, string attributeName, string[] hierarchyLayers)
        {
            if (referenceObject == null)
            {
                throw new System.ArgumentNullException("referenceObject");
            }
            var factory = (ITextBrowsableFactory)referenceObject.GetCoreService(typeof(ITextBrowsableFactory));
            IBrowsable baseBrowsable = factory.CreateTextBrowsable(referenceObject, attributeSetId, attributeName, hierarchyLayers);
            if (baseBrowsable == null)
            {
                return null;
            }

            return new InterfaceCommentBrowsable(baseBrowsable, referenceObject, attributeName);
        }

        #endregion

        #region IServiceProvider

        /// <summary>
        /// Only the text browsable factory is offered; every other service type gives null.
        /// </summary>
        public object GetService(System.Type serviceType)
        {
            if (serviceType == typeof(ITextBrowsableFactory))
            {
                return this;
            }
            return null;
        }

        #endregion
    }

    internal sealed class InterfaceCommentBrowsable : CommentBrowsableBase
    {
        /// <summary>
        /// Member id string taken from the attribute name; it is parsed into a MemberID each time
        /// the member is looked up again.
        /// </summary>
        private readonly string m_MemberId;
        private Member m_Member;
        private MemberView m_MemberView;
        private IDeclaration m_Declaration;

        public InterfaceCommentBrowsable(IBrowsable baseBrowsable, ICoreObject hostObject, string memberId)
            : base(baseBrowsable, hostObject)
        {
            m_MemberId = memberId;
        }

        /// <summary>
        /// True before the first lookup and whenever the cached declaration is no longer alive; in
        /// either case Declaration, MemberView and Member rebuild their caches.
        /// </summary>
        private bool IsNotAlive { get { return (null == m_Declaration) || !m_Declaration.IsAlive; } }

        private IDeclaration Declaration { get { return IsNotAlive ? (m_Declaration = GetDeclaration()) : m_Declaration; } }

        private MemberView MemberView
        {
            get
            {
                // The view keeps the internal technological filter, positions and comment paths;
                // it is rebuilt when the declaration has died or no view was built yet.
                return (IsNotAlive || ((MemberContainer)m_MemberView == null))
                    ? (m_MemberView = Utilities.CreateDataView(this.Declaration, ViewElements.Filter_Internal_Technological | ViewElements.Position | ViewElements.CommentPath)) : m_MemberView;
            }
        }

        private Member Member
        {
            get
            {
                if (IsNotAlive || ((MemberContainer)m_Member == null))
                {
                    MemberID memberID = new MemberID(m_MemberId);
                    m_Member = this.MemberView.FindPrivate(memberID);
                    // A miss on an id without indices gets one more try against a freshly built
                    // structural view, which then replaces the cached view; ids with indices get
                    // no retry, so the member can stay null.
                    if (memberID.IndicesNoClone == null && ((MemberContainer)m_Member == null))
                    {
                        m_MemberView = (MemberView)this.Declaration.CreateStructuralView(ViewElements.Filter_Internal_Technological | ViewElements.Position | ViewElements.CommentPath);
                        m_Member = this.MemberView.FindPrivate(memberID);
                    }
                }
                return m_Member;
            }
        }

        protected override CoreTextAttribute Value
        {
            get
            {
                // The comment text is the attribute named by the member id in the host's comments
                // expando attribute set.
                var interfaceComments = (IGenericAttributeSet)InterfaceCommentsPartData.GetAttributeSet(typeof(ICommentsExpandoAttributeSet));
                return (CoreTextAttribute)interfaceComments.GetAttribute(m_MemberId);
            }
        }

        protected override Automation.Basics.DataBinding.IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            // The category is checked first because its name also starts with the ICoreText prefix
            // handled below; it is answered by the base text browsable rather than by the member.
            if (name == "Siemens.Automation.ObjectFrame.ICoreText.Category")
            {
                var propertyContainer = this.GetServiceFromBaseTextBrowsable<IPropertyContainer>();
                return propertyContainer[name];
            }

            var member = this.Member;
            // Without a resolvable member, no other property is offered.
            if ((MemberContainer)member == null)
            {
                return null;
            }
            var projectTexts = member.GetProjectTextsPropertyContainer() as ProjectTextsPropertyContainer;
            if (projectTexts == null)
            {
                return null;
            }

            // Any other ICoreText property name, and ReferenceName, are created or reused in the
            // member's project texts container; all other names give null.
            if (name.StartsWith("Siemens.Automation.ObjectFrame.ICoreText"))
            {
                return projectTexts.GetOrCreatePropertyAdapter(name);
            }

            if (name == "ReferenceName")
            {
                return projectTexts.GetOrCreatePropertyAdapter("ReferenceName");
            }

            return null;
        }

        protected override object GetService(Type serviceType)
        {
            if (typeof(IMember) == serviceType)
            {
                // Served from the cached member lookup, so it can be null when the id matches no
                // member.
                return this.Member;
            }
            return base.GetService(serviceType);
        }

        private IDeclaration GetDeclaration()
        {
            // The declaration comes from the interface object reached through the inverse link of
            // the comments part.
            ICoreObject referenceInterface = InterfaceCommentsPartData.GetLinkedObject(Siemens.Welrator.Lang.Model.Structures.InterfaceCommentsPartData.InverseInterfaceComments);
            IDeclaration declaration = Utilities.GetDeclaration(referenceInterface);
            return declaration;
        }
    }
}
