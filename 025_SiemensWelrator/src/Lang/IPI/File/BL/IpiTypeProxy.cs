namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.IPI.BL;
    using Siemens.Welrator.Lang.IPI.Common;
    using Siemens.Welrator.Lang.IPI.File.Model;
    using Siemens.Welrator.Lang.IPI.Target;
    using Siemens.Welrator.Lang.IPI.Target.BL;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

    /// <summary>
    /// The business logic of an IPI type of the interface file, beside <see cref="IpiInstanceProxy"/>:
    /// its attributes read through the type adapter, its member view and its target counterpart.
    /// </summary>
    public class IpiTypeProxy : IIpiTypeProxy, IIpiBusinessLogicObject
    {
        private const string s_IpiLookupServiceDlcId = "Siemens.Welrator.Lang.IPI.File.BL.IIpiTargetLookupService";

        private readonly IWorkingContext m_WorkingContext;
        private readonly ICoreObject m_CoreObject;
        private readonly WeakReference<IpiMemberView> m_WeakMemberView = new WeakReference<IpiMemberView>(null);
        private IpiTypeAdapter m_TypeAdapter;
        private ICoreObject m_TargetRoot;
        private ICultureManager m_CultureManager;

        internal IpiTypeProxy(IWorkingContext workingContext, ICoreObject coreObject)
        {
            m_WorkingContext = workingContext;
            m_CoreObject = coreObject;
        }

        /// <summary>The type proxy a core object's business logic is; null for a null object.</summary>
        public static IpiTypeProxy GetBusinessLogic(ICoreObject coreObject)
        {
            return (IpiTypeProxy)((IBusinessLogicConnector)coreObject)?.GetBusinessLogic("Siemens.Welrator.Lang.IPI.File.BL.BusinessLogicObjectFactory");
        }

        private IpiTypeAdapter TypeAdapter => m_TypeAdapter ?? (m_TypeAdapter = IpiTypeAdapter.Factory.Create(m_CoreObject ?? throw new InvalidOperationException("CoreObject not set.")));

        private IIpiType IpiType => TypeAdapter.As<IIpiType>();

        public ICoreObject CoreObject
        {
            get { return m_CoreObject; }
            set { throw new InvalidOperationException("A CoreObject setter is not allowed."); }
        }

        public IWorkingContext WorkingContext => m_WorkingContext;

        public ICultureManager CultureManager => m_CultureManager ?? (m_CultureManager = IpiTargetLookupUtilities.Instance.GetTargetRootEnvironmentRootCultureManager(m_WorkingContext));

        public ICoreObject TargetRoot => m_TargetRoot ?? (m_TargetRoot = IpiTargetLookupUtilities.Instance.GetTargetRoot(m_WorkingContext));

        public string Name => TypeAdapter.As<ICoreAttributes>().Name;

        public int Number => IpiType.Number;

        public Guid IpiTypeId => IpiType.IpiTypeId;

        public Guid TypeId => IpiType.TypeId;

        public Guid VersionId => IpiType.VersionId;

        /// <summary>The stored block type name; None when it is missing or names no block type.</summary>
        public IpiBlockType BlockType => Enum.TryParse(IpiType.BlockType, out IpiBlockType blockType) ? blockType : IpiBlockType.None;

        /// <summary>The language the type builder keeps as a number in the expando attributes.</summary>
        public ProgrammingLanguageEnum ProgrammingLanguage => TypeAdapter.GetExpandoAttributes()?.GetAttribute("ProgrammingLanguage") is int language ? (ProgrammingLanguageEnum)language : ProgrammingLanguageEnum.None;

        public bool IsOptimized => IpiType.IsOptimizedBlock;

        public bool IsBelowClassicTarget => TargetAdapter.Factory.Create(TargetRoot).IsClassicPlc;

        public DateTime InterfaceModified => IpiType.InterfaceModified;

        public CoreArrayByte CommentModified => IpiType.CommentModified;

        public CoreXmlBlob Interface => IpiType.Interface;

        public IEnumerable<IIpiTypeProxy> UsedTypes
        {
            get
            {
                var usedTypes = new List<IIpiTypeProxy>();
                foreach (ICoreObject usedType in TypeAdapter.UsedTypes)
                {
                    usedTypes.Add(GetBusinessLogic(usedType));
                }

                return usedTypes.Count == 0 ? null : usedTypes;
            }
        }

        public CoreXmlBlob SerializedComment => TypeAdapter.GetExpandoLinkAttributes()?.GetAttribute("SerializedComment") as CoreXmlBlob;

        public CoreXmlBlob SerializedInterfaceComments => TypeAdapter.GetExpandoLinkAttributes()?.GetAttribute("SerializedInterfaceComments") as CoreXmlBlob;

        /// <summary>
        /// Whether data blocks are multiplexed over this type: an instance of it names the type's
        /// IPI id as its instance type (the rule the target's muxable object collector reads back).
        /// </summary>
        public bool IsMuxable()
        {
            using (ICoreObjectCollection instances = m_CoreObject.GetLinkedObjects(Model.IpiType.Instances))
            {
                foreach (ICoreObject instance in instances)
                {
                    if (Guid.TryParse(instance.GetAttributeSet<IIpiInstance>().InstanceType, out Guid instanceType) && instanceType == IpiTypeId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>The member view of the type; kept weakly and built again once collected.</summary>
        public IIpiMemberView GetMemberView()
        {
            if (m_WeakMemberView.TryGetTarget(out IpiMemberView memberView))
            {
                return memberView;
            }

            memberView = IpiMemberView.CreateFromProxy(this);
            m_WeakMemberView.SetTarget(memberView);
            return memberView;
        }

        /// <summary>
        /// The type's counterpart in the target project; created there when asked and missing.
        /// </summary>
        public IIpiBusinessLogicObject GetCoPersistenceInstance(bool createNew)
        {
            var lookupService = (IIpiTargetLookupService)m_WorkingContext.DlcManager.Load(s_IpiLookupServiceDlcId);
            ICoreObject ipiTargetType = lookupService.GetType(IpiTypeId);

            if (createNew && ipiTargetType == null)
            {
                ipiTargetType = new IpiTargetObjectBuilder(TargetRoot).
                                    SetName(Name).
                                    SetNumber(Number).
                                    SetIpiTypeId(IpiTypeId).
                                    SetInterfaceModified(InterfaceModified).
                                    SetCommentModified(CommentModified).
                                    Create(IpiTargetObjectType.Type);
            }

            return ipiTargetType?.GetBusinessLogic<IIpiBusinessLogicObject>();
        }
    }
}
