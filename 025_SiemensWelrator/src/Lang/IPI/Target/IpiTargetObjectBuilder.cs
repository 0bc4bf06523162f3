using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.IPI.Target.Model;

namespace Siemens.Welrator.Lang.IPI.Target
{
    /// <summary>
    /// Factory responsible for creating LANG dataffw core objects.
    /// </summary>
    internal class IpiTargetObjectBuilder
    {
        /// <summary>
        /// Parent of the core object to be created
        /// </summary>
        private readonly ICoreObject m_Parent;

        /// <summary>
        /// Name of the core object to be created
        /// </summary>
        private string m_Name;

        /// <summary>
        /// Comment of the core object to be created
        /// </summary>
        private string m_Comment;

        /// <summary>
        /// Number of the core object to be created
        /// </summary>
        private int m_Number;

        /// <summary>
        /// Sent to instances both as the RId create attribute and through the tag service in
        /// Create. Type objects get it only through the tag service. It defaults to 0 if SetRid is
        /// never called.
        /// </summary>
        private uint m_Rid;

        private string m_InstanceType;

        /// <summary>
        /// Guid fields that are never set are passed on as Guid.Empty, and DateTime fields as
        /// DateTime.MinValue with Unspecified kind; no setter checks its value.
        /// </summary>
        private Guid m_IpiTypeId;

        private Guid m_IpiInstanceId;

        private DateTime m_InterfaceModified;

        private DateTime m_Modified;

        /// <summary>
        /// Stores the CommentModified times of the Type Instance
        /// </summary>
        private CoreArrayByte m_CommentModified;
      


        /// <summary>
        /// Creates a builder for core objects below the given parent.
        /// </summary>
        /// <param name="parent">parent core object of the objects to be created</param>
        internal IpiTargetObjectBuilder(ICoreObject parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// Creates a new instances of a specific IpiObjectType
        /// </summary>
        /// <param name="type">Specifies the object type to be created</param>
        /// <returns>Core object of the created IpiObjectType</returns>
        public ICoreObject Create(IpiTargetObjectType type)
        {
            // The object is created below the builder's parent. Name, comment and attributes are
            // passed as create parameters, and the runtime identifier is then written through the
            // tag service.
            ICoreObject parent = this.m_Parent;
            ICoreObject coreInstance;

            switch (type)
            {
                case IpiTargetObjectType.Instance:
                    // The Instance and Type branches must stay matched with the same switch in
                    // GetCreateParams; any other value throws in both places.
                    coreInstance = IpiTargetInstance.CreateInstance(parent.Context, parent, GetCreateParams(type));
                    break;
                case IpiTargetObjectType.Type:
                    coreInstance = IpiTargetType.CreateInstance(parent.Context, parent, GetCreateParams(type));
                    break;
                default:
                    throw new InvalidOperationException("unknown object type");
            }

            // set rid, because we want to preassign an RID here
            var tagService = (IBLTag)((IBusinessLogicConnector)coreInstance).GetBusinessLogic("Siemens.Automation.DomainServices.TagService");
            var targetAdapter = TargetAdapter.Factory.Create(parent);

            // On a classic PLC the runtime identifier is forced to 0 whatever SetRid supplied.
            // Otherwise the RId create parameter is repeated through the tag service.
            tagService.RuntimeIdentifier = (targetAdapter.IsClassicPlc) ? (uint)0 : m_Rid;

            return coreInstance;
        }

        /// <summary>
        /// Sets the name of the core object to be created
        /// </summary>
        /// <param name="name">name of tag instance or tag type</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetName(string name)
        {
            m_Name = name;
            return this;
        }

        /// <summary>
        /// Sets the comment of the core object to be created
        /// </summary>
        /// <param name="comment">comment of tag instance or tag type</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetComment(string comment)
        {
            m_Comment = comment;
            return this;
        }

        /// <summary>
        /// Sets the instance type of the target instance
        /// </summary>
        /// <param name="instanceType">instance type of the target instance</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetInstanceType(string instanceType)
        {
            m_InstanceType = instanceType;
            return this;
        }

        /// <summary>
        /// Sets the interface modification time. This time is set if an new instance is created with the last modified time of the ipi tag type. Which has been inserted into the tag instance
        /// </summary>
        /// <param name="interfaceModified">the IpiType interface modified timestamp</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetInterfaceModified(DateTime interfaceModified)
        {
            m_InterfaceModified = interfaceModified;
            return this;
        }

        /// <summary>
        /// Sets the interface instance id that is a reference to the IpiType from the symbolic level - does not provide refencial integrity yet
        /// </summary>
        /// <param name="ipiInstanceId">Id of the tag instance object</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetIpiInstanceId(Guid ipiInstanceId)
        {
            m_IpiInstanceId = ipiInstanceId;
            return this;
        }

        /// <summary>
        /// Sets the interface type id that is a reference to the IpiType from the symbolic level - does not provide refencial integrity yet
        /// </summary>
        /// <param name="ipiTypeId">Id of the tag type object</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetIpiTypeId(Guid ipiTypeId)
        {
            m_IpiTypeId = ipiTypeId;
            return this;
        }

        /// <summary>
        /// Sets the last modification time
        /// </summary>
        /// <param name="modified">last modification time stamp</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetModified(DateTime modified)
        {
            m_Modified = modified;
            return this;
        }

        /// <summary>
        /// Sets the number of the core object to be created.
        /// </summary>
        /// <param name="number">number of the tag instance or tag type</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetNumber(int number)
        {
            m_Number = number;
            return this;
        }

        /// <summary>
        /// Sets the runtime identifier of the core object to be created.
        /// </summary>
        /// <param name="rid">runtime identifier to preassign</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetRid(uint rid)
        {
            m_Rid = rid;
            return this;
        }


        /// <summary>
        /// Sets the comment modified timestamps
        /// </summary>
        /// <param name="commentModified">comment modified timestamps</param>
        /// <returns>the current builder object</returns>
        public IpiTargetObjectBuilder SetCommentModified(CoreArrayByte commentModified)
        {
            m_CommentModified = commentModified;
            return this;
        }

        /// <summary>
        ///  Delegation method for creation parameter of LANG 
        /// </summary>
        /// <param name="type">object type to be created</param>
        /// <returns>a filled data structure with all required parameters to create ICoreObject with LANG native methods</returns>
        private ICreateParams GetCreateParams(IpiTargetObjectType type)
        {
            var createParams = new CreateParams();
            var initializer = new PEDictionary<Type, PEDictionary<string, object>>();

            // add common attribute set
            AddAttributeSetICoreAttributes(initializer);

            switch (type)
            {
                case IpiTargetObjectType.Instance:
                    AddttributeSetIIpiTargetInstance(initializer);
                    break;
                case IpiTargetObjectType.Type:
                    AddAttributeSetIIpiTargetType(initializer);
                    break;
                default:
                    throw new InvalidOperationException("unknown object type");
            }

            createParams.Initializer = initializer;
            // MakeUnique is false, so the given name is kept as it is; a name that clashes is not
            // renamed here.
            createParams.MakeUnique = false;

            return createParams;
        }

        /// <summary>
        /// A new parameter set will be added with this method. The data shows the common attributes name and comment
        /// </summary>
        /// <param name="initializer">referenced list with preinitialized parameter</param>
        private void AddAttributeSetICoreAttributes(PEDictionary<Type, PEDictionary<string, object>> initializer) {
            
            var coreAttributeSet = new PEDictionary<string, object>
                                       {
                                           {"Name", m_Name},
                                           {"Comment", m_Comment}
                                       };

            // Add throws if the same attribute set type is added twice, so each attribute set must
            // be added only once per initializer.
            initializer.Add(typeof(ICoreAttributes), coreAttributeSet);
        }

        /// <summary>
        /// A new parameter set will be added with this method. The data shows the known attributes of the target instance and tag instance
        /// </summary>
        /// <param name="initializer">referenced list with preinitialized parameter</param>
        private void AddttributeSetIIpiTargetInstance(PEDictionary<Type, PEDictionary<string, object>> initializer)
        {
            // append type specific attributes to the list
            var ipiTargetInstanceAttrs = new PEDictionary<string, object>
                                               {
                                                   {"Number", m_Number},
                                                   {"RId", m_Rid},
                                                   {"InstanceType", m_InstanceType},
                                                   {"IpiTypeId", m_IpiTypeId},
                                                   {"IpiInstanceId", m_IpiInstanceId},
                                                   {"InterfaceModified", m_InterfaceModified},
                                                   {"Modified", m_Modified},
                                                   {"CommentModified", m_CommentModified}
                                               };

            initializer.Add(typeof(IIpiTargetInstance), ipiTargetInstanceAttrs);
        }

        /// <summary>
        /// A new parameter set will be added with this method. The data shows the known attributes of the target type
        /// </summary>
        /// <param name="initializer">referenced list with preinitialized parameter</param>
        private void AddAttributeSetIIpiTargetType(PEDictionary<Type, PEDictionary<string, object>> initializer)
        {
            // append type specific attributes to the list
            var ipiTargetTypeAttrs = new PEDictionary<string, object>
                                               {
                                                   {"Number", m_Number},
                                                   {"IpiTypeId", m_IpiTypeId},
                                                   {"InterfaceModified", m_InterfaceModified},
                                                   {"Modified", m_Modified},
                                                   {"CommentModified", m_CommentModified}
                                               };

            initializer.Add(typeof(IIpiTargetType), ipiTargetTypeAttrs);
        }

    }
}
