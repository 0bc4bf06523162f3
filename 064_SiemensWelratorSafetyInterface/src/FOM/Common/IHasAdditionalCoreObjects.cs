/*
 * Lets an object hand out an extra core object of the object frame, chosen by an
 * AdditionalCoreObjects value.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Interface.FOM.Common
{
    public interface IHasAdditionalCoreObjects
    {
        ICoreObject GetAdditionalCoreObject(AdditionalCoreObjects additionalCoreObjects);
    }
}
