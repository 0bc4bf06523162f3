using System;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
    /// <summary>
    /// This class represents a builder able to handle objects and build
    /// failsafe objects out of them.
    /// </summary>
    internal abstract class FailsafeObjectBuilder : IFObjectBuilder<object>
    {
        /// <summary>
        /// Builds an IFObject from the given input object.
        /// Is called only if CanHandle has returned true for obj.
        /// </summary>
        /// <param name="baseObject"></param>
        /// <returns>Built IFObject</returns>
        public abstract IFObject Build(object baseObject);

        /// <summary>
        /// Tells if the given input object can be handled from this builder.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>Can or can't be handled</returns>
        public abstract bool CanHandle(object obj);
    }

    /// <summary>
    /// Bridges the untyped and the typed builder interfaces, so subclasses only implement the
    /// checks and the creation for T.
    /// </summary>
    internal abstract class FailsafeObjectBuilder<T> : FailsafeObjectBuilder, IFObjectBuilder<T> where T : class
    {
        protected abstract bool CanHandleObject([ValidatedNotNull] T obj);
        protected abstract IFObject CreateFailsafeObject(T failsafeObject);


        #region IFObjectBuilder<T> implementation

        public bool CanHandle(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return CanHandleObject(obj);
        }

        #endregion

        protected FailsafeObjectBuilder()
        {
        }

        #region IFObjectBuilder implementation

        /// <summary>
        /// Objects of another type are declined with false rather than an exception, which lets a
        /// manager try other builders.
        /// </summary>
        public override bool CanHandle(object obj)
        {
            var asTObj = obj as T;
            return asTObj != null && CanHandle(asTObj);
        }

        /// <summary>
        /// An object of the wrong type is reported as ArgumentNullException too, because the cast
        /// yields null.
        /// </summary>
        public override IFObject Build(object baseObject)
        {
            var asTObj = baseObject as T;
            if (asTObj == null)
            {
                throw new ArgumentNullException(nameof(baseObject));
            }
            return Build(asTObj);
        }

        #endregion

        #region IFObjectBuilder<T> implementation

        public IFObject Build(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            return CreateFailsafeObject(obj);
        }

        #endregion
    }
}
