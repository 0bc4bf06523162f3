using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    /// <summary>
    /// Attribute which handles object content by PropertyAccess (not necessary Hmi object)
    /// </summary>
    public class PropertyAttribute : ObjectAttribute 
    {
        /// <summary>
        /// Constructs a content attribute
        /// </summary>
        /// <param name="obj">referring Hmi object</param>
        /// <param name="name">property name of referring Hmi object</param>
        public PropertyAttribute(object obj, string name)
            : base(obj, name)
        {
        }

        #region implementation of ObjectAttribut

        /// <summary>
        /// Retrieves value
        /// </summary>
        /// <returns>Content of referred object's property</returns>
        public override object ReadAttribute()
        {
            // A failed GetProperty result yields null, so a null return cannot tell "not found"
            // apart from a stored null.
            object returnObject = null;

            // An empty or null member name reads as null without touching the referring object.
            if ((this.MemberName != null) && (0 < this.MemberName.Length))
            {
                IPropertyAccess referringObject = ReferringObject as IPropertyAccess;
                if (referringObject != null)
                {
                    PropertyResults result = PropertyResults.PropertiesNotFound;
                    returnObject = referringObject.GetProperty(this.MemberName, out result);
                    if (PropertyResults.Success != result)
                    {
                        returnObject = null;
                    }
                }
                else
                {
                    // A referring object that does not support IPropertyAccess is reported as an
                    // error, not read as null.
                    throw new DataBindingException("Referring object is null or not of the expected type (IPropertyAccess)",
                        DataBindingException.ReasonID.NullReferenceOrInappropriateType);
                }
            }
            return returnObject;
        }

        /// <summary>
        /// Writes value
        /// </summary>
        /// <param name="obj">Content</param>
        public override void WriteAttribute(object obj)
        {
            // Like ReadAttribute, a missing member name makes the write a silent no-op.
            if ((this.MemberName != null) && (0 < this.MemberName.Length))
            {
                IPropertyAccess referringObject = ReferringObject as IPropertyAccess;
                if (referringObject != null)
                {
                    // The result of SetProperty is not checked, so a rejected write raises no
                    // error here.
                    referringObject.SetProperty(this.MemberName, obj);
                }
                else
                {
                    // The type mismatch is reported the same way as in ReadAttribute.
                    throw new DataBindingException("Referring object is null or not of the expected type (IPropertyAccess)",
                        DataBindingException.ReasonID.NullReferenceOrInappropriateType);
                }
            }
        }

        #endregion
    }
}
