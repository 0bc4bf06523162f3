using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
    /// <summary>
    /// This class is responsible for creating the requested kind of Failsafe object based on an TIA object that is send.
    /// </summary>
    internal abstract class FailsafeObjectBuilderManager<T> where T : class
    {
        #region Member Variables

        /// <summary>
        /// Order matters: the first added builder that can handle an object wins.
        /// </summary>
        private readonly IList<IFObjectBuilder<T>> m_FObjectBuilders = new List<IFObjectBuilder<T>>();

        #endregion

        #region Service Methods

        /// <summary>
        /// Creates the <see cref="IFObject"/> related to the given <see cref="T"/>.
        /// </summary>
        /// <param name="obj">The requested <see cref="T"/> that is converted.</param>
        /// <returns>The corresponding <see cref="IFObject"/> or null if no builder can handle it.</returns>
        public IFObject CreateFailsafeObject(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // Returns null when the subclass rejects the object or when no builder accepts it.
            return GetBuilder(obj)?.Build(obj);
        }

        /// <summary>
        /// This method can be used to add an <see cref="IFObjectBuilder{T}"/> at this location. Might be a separation needed due to the inheritance.
        /// </summary>
        /// <param name="builder">An <see cref="IFObjectBuilder{T}"/> that is added. <b>null</b> not allowd.</param>
        protected void AddBuilder(IFObjectBuilder<T> builder)
        {
            // A null builder is not rejected here, and it would throw later inside GetBuilder.
            m_FObjectBuilders.Add(builder);
        }

        private IFObjectBuilder<T> GetBuilder(T obj)
        {
            if (!IsObjectValid(obj))
            {
                return null;
            }

            // Every builder is asked in turn until one accepts, so builders with broad conditions
            // should be added last.
            return m_FObjectBuilders.FirstOrDefault(failsafeObjectBuilder => failsafeObjectBuilder.CanHandle(obj));
        }
        
        protected abstract bool IsObjectValid(T obj);
        
        #endregion
    }
}
