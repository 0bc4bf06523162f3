/*
 * Chooses the business-logic object for a core object by its object type. Code blocks, data
 * blocks, user data types and class data each get their own data-bag host or container, built from
 * the same core object and service cookie. The checks run in order and the first match returns, so
 * a type that matches more than one check gets the earlier one. Any other type yields null.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Specialized.OOP;
using Siemens.Welrator.Lang.Model.OOP;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
    internal sealed class BlockAndDataTypeDataBagHostBusinessLogicFactory : BusinessLogicDlc
    {
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null) throw new ArgumentNullException(nameof(coreObject));
            var objectType = coreObject.GetObjectType();
            if (objectType.IsTypeOf(typeof(CodeBlockData)))
            {
                return new CodeBlockDataBagContainer(coreObject, serviceCookie);
            }

            if (objectType.IsTypeOf(typeof(DataBlockData)))
            {
                return new DataBlockDataBagHost(coreObject, serviceCookie);
            }

            if (objectType.IsTypeOf(typeof(UserTypeData)))
            {
                return new UserDataTypeDataBagHost(coreObject, serviceCookie);
            }

            if (coreObject.IsTypeOf(typeof(ClassData)))
            {
                return new ClassBlockDataBagContainer(coreObject, serviceCookie);
            }

            // Types outside the four checked kinds get no business-logic object from this factory.
            return null;
        }
    }
}
