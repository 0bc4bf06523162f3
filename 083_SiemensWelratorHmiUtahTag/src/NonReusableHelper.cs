using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// This base object helps handling non reusable items during exchange operations.
    /// </summary>
    public abstract class NonReusableHelper : INonReusabeHelper
    {
        /// <summary>
        /// The context to work with.
        /// </summary>
        private IContext context;

        /// <summary>
        /// The parent element the objects will appear in.
        /// </summary>
        private HmiObjectHandle parent;
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="context">The context to work with.</param>
        /// <param name="parent">The parent element the objects will appear in.</param>
        public NonReusableHelper(IContext context, HmiObjectHandle parent)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this.context = context;
            this.parent = parent;
        }
        #endregion Constructor

        #region Properties
        
        /// <summary>
        /// Get the current context.
        /// </summary>
        protected IContext Context
        {
            get { return this.context; }
        }

        /// <summary>
        /// Get the parent.
        /// </summary>
        protected HmiObjectHandle Parent
        {
            get { return this.parent; }
        }
        #endregion Properties

        #region INonReusabeHelper
        /// <summary>
        /// Get a non reusable object for an exchange operation.
        /// </summary>
        /// <param name="oldHandle">If this is an empty handle new object must be created.</param>
        /// <param name="newHandle"> The object which must be copied.</param>
        public virtual HmiObjectHandle CreateUniqueObject(HmiObjectHandle oldHandle, HmiObjectHandle newHandle)
        {
            HmiObjectHandle resultHandle = newHandle;
            // Both flags are true when the object carries NonReusableAttribute, and an empty
            // handle counts as reusable. If the new object is non-reusable, a copy is returned in
            // place of the shared original.
            bool oldIsReusable = !NonReusableHelper.IsReusableObject(oldHandle);
            bool newIsReusable = !NonReusableHelper.IsReusableObject(newHandle);

            if (null == oldHandle.HmiType)
            {
                // No old object, so only a non-reusable new object needs its own copy.
                if (newIsReusable)
                {
                    resultHandle = this.CopyNonReusable(newHandle);
                }
            }
            else if (oldIsReusable)
            {
                if (newIsReusable)
                {
                    // Same type: the old object is updated in place and kept, so existing
                    // references stay valid.
                    if (oldHandle.HmiType == newHandle.HmiType)
                    {
                        this.ModifyNonReusable(oldHandle, newHandle);
                        resultHandle = oldHandle;
                    }
                    else
                    {
                        // The copy is made before the old object is deleted.
                        resultHandle = this.CopyNonReusable(newHandle);
                        this.DeleteNonReusable(oldHandle);
                    }
                }
                else
                {
                    // A reusable new object replaces the non-reusable old one, which would
                    // otherwise be left orphaned.
                    this.DeleteNonReusable(oldHandle);
                }
            }
            else if (newIsReusable)
            {
                resultHandle = this.CopyNonReusable(newHandle);
            }

            return resultHandle;
        }

        /// <summary>
        /// Modify an existent non-reusable object.
        /// </summary>
        /// <param name="oldHandle">The existent object.</param>
        /// <param name="newHandle">The object to copy from.</param>
        protected abstract void ModifyNonReusable(HmiObjectHandle oldHandle, HmiObjectHandle newHandle);
        
        /// <summary>
        /// Copy a given non reusable object.
        /// </summary>
        /// <param name="handle">The object to copy.</param>
        /// <returns>The copy.</returns>
        protected virtual HmiObjectHandle CopyNonReusable(HmiObjectHandle handle)
        {
            // Falls back to the original handle when the object, the manager host or the type
            // manager is unavailable, or when the copy fails.
            HmiObjectHandle toReturn = handle;
            IHmiObject hmiObj = handle.GetHmiBaseObject(this.context);
            if (hmiObj != null)
            {
                IManagerHost host = this.context.GetService(typeof(IManagerHost)) as IManagerHost;
                if (host != null)
                {
                    IHmiObjects manager = host[handle.HmiType];
                    if (manager != null)
                    {
                        // Root objects, those with no parent, stay at the root. Others are copied
                        // into this helper's parent.
                        HmiObjectHandle parentObj = hmiObj.Parent.IsEmpty ? HmiObjectHandle.Empty : this.parent;
                        IHmiObject newObj = manager.CopyHmiObject(hmiObj, parentObj);
                        if (newObj != null)
                        {
                            toReturn = newObj.Handle;
                        }
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Delete a non reusable object.
        /// </summary>
        /// <param name="handle">The object to delete.</param>
        protected virtual void DeleteNonReusable(HmiObjectHandle handle)
        {
            IHmiObject objectToDelete = handle.GetHmiObject(this.context);
            if (objectToDelete != null)
            {
                // Undeletable is cleared first, because otherwise Delete may be refused.
                objectToDelete.Undeletable = false;
                objectToDelete.Delete();
            }
        }

        /// <summary>
        /// Get if a object is reusable or not.
        /// </summary>
        /// <param name="handle">The object to check.</param>
        /// <returns>True if the object is reusable, otherwise false.</returns>
        private static bool IsReusableObject(HmiObjectHandle handle)
        {
            if (null != handle.HmiType)
            {
                object[] vals = handle.HmiType.GetCustomAttributes(typeof(NonReusableAttribute), true);
                // Reusable means the type, including inherited attributes, has no
                // NonReusableAttribute. A handle without a type counts as reusable.
                return (null == vals) || (vals.Length == 0);
            }
            return true;
        }
        #endregion INonReusabeHelper
    }
}
