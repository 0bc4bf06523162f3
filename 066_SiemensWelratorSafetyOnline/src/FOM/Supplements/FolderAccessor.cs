using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;


namespace Siemens.Welrator.Safety.Online.FOM.Supplements
{
    /// <summary>
    /// This class represents a supplement object which gives access to a folder core object.
    /// </summary>
    internal class FolderAccessor : FailsafeSupplementObjectBase<IFolder>, IFolderAccessor
    {
        private readonly IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;
        private readonly string m_FolderName;

        /// <summary>
        /// Creates a new instance of the <see cref="FolderAccessor"/> class.
        /// </summary>
        /// <param name="fObject">The failsafe object the supplement is based on.</param>
        /// <param name="failsafeCoreObjectFactory">The failsafe core object factory.</param>
        public FolderAccessor(IFolder fObject, IFailsafeCoreObjectFactory failsafeCoreObjectFactory) : base(fObject)
        {
            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory ?? throw new ArgumentNullException("failsafeCoreObjectFactory");
            // The name is copied once here. If the folder is renamed later, GetFolderByName still
            // searches for the old name.
            m_FolderName = fObject.Name;
        }

        #region IFolderAccessor implementation

        /// <inheritdoc/>
        public IFObject ParentObject 
        {
            get 
            {
                // The parent is taken from the core object's direct parent, not through a link as
                // in FailsafeInfoAccessor.
                var foldercoreObject = CoreObject.GetParent();

                IFObject parentObject;
                if (m_FailsafeCoreObjectFactory.TryCreate(foldercoreObject, out parentObject))
                {
                    return parentObject;
                }

                // The getter never returns null. It throws when the parent has no failsafe form.
                throw new InvalidOperationException("Invalid data: Detected a failsafeinfo object without a related plc!");
            }
        }

        /// <inheritdoc/>
        public ICoreObject GetFolderByName(ICoreObject parentObject)
        {
            // Disposing the link collection is tied to this block, so the children are copied into
            // an array before it closes.
            using(var children = parentObject.GetLinkedObjects(FolderParentData.Folders))
            {
                // Null children are skipped. With duplicate names the first match in link order
                // wins, and with no match the result is null.
                return children.ToArray().FirstOrDefault(x => x?.GetName() == m_FolderName);
            }
        }
        #endregion
    }
}
