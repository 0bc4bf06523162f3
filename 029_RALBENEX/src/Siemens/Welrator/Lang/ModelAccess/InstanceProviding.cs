/*
 * Supplies the lazily resolved object behind each model accessor. The IInstanceProvider
 * implementations compose as decorators. ExistingInstanceProvider wraps a known object,
 * AttributeSetAwareInstanceProvider narrows existence to objects that carry given attribute sets,
 * and RelationAwareInstanceProvider steps from a parent provider along one relation, optionally
 * creating the target. ModelAccessImpl sits on top: it asks InstanceExists before handing out the
 * accessor and builds that accessor once from the provider's Instance, then caches it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.ModelAccess
{
    internal class AttributeSetAwareInstanceProvider : IInstanceProvider
    {
        private readonly IInstanceProvider m_InstanceProvider;
        /// <summary>
        /// Computed on first query and then cached, so attribute sets added or removed later do not
        /// change the answer.
        /// </summary>
        private readonly Lazy<bool> m_InstaceExists;
        #region IInstanceProvider Members

        public ICoreObject Instance
        {
            get
            {
                // Passes the inner instance through without checking attribute sets; only
                // InstanceExists applies them.
                return m_InstanceProvider.Instance;
            }
        }

        public bool InstanceExists
        {
            get
            {
                return m_InstaceExists.Value;
            }
        }
        #endregion

        private AttributeSetAwareInstanceProvider(IInstanceProvider instanceProvider, params Type[] attrSets)
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }
            // An empty list would make All return true for any existing instance, so it is
            // rejected.
            if (attrSets.Length == 0)
            {
                throw new ArgumentException("Expect at least one AttributeSet", "attrSets");
            }

            m_InstanceProvider = instanceProvider;
            m_InstaceExists = new Lazy<bool>(() =>
            {
                if (!m_InstanceProvider.InstanceExists)
                {
                    return false;
                }
                var instance = Instance;
                // Every listed set must give a non-null result from GetAttributeSet(t, false). For
                // example, Implementing<IExpandoInformationData, ICodeBlockData> reports false if
                // either set is missing.
                return attrSets.All(t => instance.GetAttributeSet(t, false) != null);
            });
        }

        public static IInstanceProvider Implementing<TAttributeSet>(IInstanceProvider instanceProvider) where TAttributeSet : IAttributeSet
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }

            return new AttributeSetAwareInstanceProvider(instanceProvider, typeof(TAttributeSet));
        }

        public static IInstanceProvider Implementing<TAttributeSet1, TAttributeSet2, TAttributeSet3>(IInstanceProvider instanceProvider)
            where TAttributeSet1 : IAttributeSet
            where TAttributeSet2 : IAttributeSet
            where TAttributeSet3 : IAttributeSet
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }

            return new AttributeSetAwareInstanceProvider(instanceProvider, typeof(TAttributeSet1), typeof(TAttributeSet2), typeof(TAttributeSet3));
        }

        public static IInstanceProvider Implementing<TAttributeSet1, TAttributeSet2>(IInstanceProvider instanceProvider)
            where TAttributeSet1 : IAttributeSet
            where TAttributeSet2 : IAttributeSet
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }

            return new AttributeSetAwareInstanceProvider(instanceProvider, typeof(TAttributeSet1), typeof(TAttributeSet2));
        }

        public static IInstanceProvider Implementing(IInstanceProvider instanceProvider, params Type[] attributeSets)
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }

            return new AttributeSetAwareInstanceProvider(instanceProvider, attributeSets);
        }
    }

    internal class ExistingInstanceProvider : IInstanceProvider
    {
        #region IInstanceProvider Members

        public ICoreObject Instance
        {
            get;
            private set;
        }

        public bool InstanceExists
        {
            // The constructor rejects null, so the wrapped object always counts as present.
            get { return true; }
        }
        #endregion

        public ExistingInstanceProvider(ICoreObject instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            Instance = instance;
        }
    }

    internal class ModelAccessImpl<TAccess> : IModelAccess<TAccess>
    {
        private readonly IInstanceProvider m_Provider;
        private readonly Lazy<TAccess> m_ModelAccess;

        #region IModelAccess<TAccess> Members

        public bool InstanceExists
        {
            get
            {
                return m_Provider.InstanceExists;
            }
        }

        public TAccess ModelAccess
        {
            get
            {
                // Checked on every access, not just the first, so a caller that never created the
                // instance keeps getting InvalidOperationException.
                if (!m_Provider.InstanceExists)
                {
                    throw new InvalidOperationException("Instance does not exists");
                }
                return m_ModelAccess.Value;
            }
        }
        #endregion

        /// <summary>
        /// Skips the existence check. The provider's Instance may find or create the object,
        /// depending on the chain, and the result is cached for ModelAccess as well.
        /// </summary>
        public TAccess CreateIfNecessary()
        {
            return m_ModelAccess.Value;
        }

        public ModelAccessImpl(IInstanceProvider provider, Func<ICoreObject, TAccess> modelAccessCreator)
        {
            m_Provider = provider;
            // Deferred, so nothing is looked up or created until the accessor is first requested.
            m_ModelAccess = new Lazy<TAccess>(() => modelAccessCreator.Invoke(m_Provider.Instance));
        }
    }

    internal class RelationAwareInstanceProvider : IInstanceProvider
    {
        public delegate ICoreObject CreateInstanceFunc(ICoreContext context, ICoreObject parent, CreateParams createParams);

        private readonly IInstanceProvider m_ParentInstanceProvider;
        private readonly RelationId m_RelationId;
        private readonly CreateInstanceFunc m_CreateInstanceFunc;
        /// <summary>
        /// Cache of the found or created target. It is never cleared once set, so later changes to
        /// the relation are not seen.
        /// </summary>
        private ICoreObject m_Instance;

        #region IInstanceProvider Members

        public ICoreObject Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = GetInstance();
                }
                return m_Instance;
            }
        }
        public bool InstanceExists
        {
            get
            {
                if (m_Instance != null)
                {
                    return true;
                }

                // Asking the parent first avoids reading its Instance, which for a relation-aware
                // parent could create the parent object.
                if (!m_ParentInstanceProvider.InstanceExists)
                {
                    return false;
                }

                // A found object is cached here, so a later Instance call reuses it without
                // another lookup.
                m_Instance = GetExisting();
                return m_Instance != null;
            }

        }
        #endregion

        public RelationAwareInstanceProvider(IInstanceProvider instanceProvider, RelationId relationId, CreateInstanceFunc createInstanceFunc)
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }
            if (createInstanceFunc == null)
            {
                throw new ArgumentNullException("createInstanceFunc");
            }

            m_RelationId = relationId;
            m_CreateInstanceFunc = createInstanceFunc;
            m_ParentInstanceProvider = instanceProvider;
        }

        private ICoreObject GetInstance()
        {
            // An existing target wins; creation happens only when the relation yields nothing.
            ICoreObject existing = GetExisting();
            if (existing != null)
            {
                return existing;
            }

            return CreateInstance();
        }

        private ICoreObject CreateInstance()
        {
            var createParams = new CreateParams();
            // The new object takes the parent's transient state, and its ChildRelationId is set to
            // the same relation used for lookup.
            createParams.Transient = m_ParentInstanceProvider.Instance.IsTransient;
            createParams.ChildRelationId = m_RelationId;
            return m_CreateInstanceFunc(m_ParentInstanceProvider.Instance.Context, m_ParentInstanceProvider.Instance, createParams);
        }

        private ICoreObject GetExisting()
        {
            // Reads the parent's Instance, so a relation-aware parent resolves or creates its own
            // target first.
            return m_ParentInstanceProvider.Instance.GetLinkedObject(m_RelationId, GetLinkedObjectsFlags.GetDestObjects);
        }

        /// <summary>
        /// Passed as the creation function where the target must already exist. Instance then
        /// throws instead of creating, while InstanceExists still just reports false.
        /// </summary>
        public static ICoreObject InstanceCreationNotAllowed(ICoreContext context, ICoreObject parent, CreateParams createparams)
        {
            throw new InvalidOperationException("Creation of instance not allowed");
        }
    }
}
