using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Base for objects that create business logic objects. Derived classes only implement creation
    /// for objects that are live.
    /// </summary>
    public abstract class BusinessLogicDlc : DlcBase, IBusinessLogicObjectFactory
    {
        protected abstract IBusinessLogicObject CreateBusinessLogicObject(
            ICoreObject coreObject,
            int serviceCookie);

        /// <summary>
        /// Default Implementation of <see cref="IBusinessLogicObjectFactory"/>.
        /// 
        /// <para>If the object is a trefobject or a deleted object dont create businneslogicobject.</para>
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="serviceCookie"></param>
        /// <returns></returns>
        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(
            ICoreObject coreObject,
            int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // TRef and deleted objects get no business logic object, and callers receive null for
            // them.
            if (coreObject.IsTRef || coreObject.IsDeleted)
            {
                return null;
            }

            return CreateBusinessLogicObject(coreObject, serviceCookie);
        }
    }
}
