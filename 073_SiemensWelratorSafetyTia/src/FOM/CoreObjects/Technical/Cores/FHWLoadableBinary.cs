/*
 * Wraps a core object as a failsafe hardware-loadable binary and adds no behaviour beyond
 * FailsafeObjectBase. The constructor is the only member.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.DataModel.FrameObjectRelations;
using Siemens.Automation.ObjectFrame.FrameObjects;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.HwHandling.DOLWarehouse;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.SpecificError;
using Siemens.Welrator.Safety.Tia.FailsafeObjectFactoryWithErrorCollection;
using Siemens.Welrator.Safety.Interface.FOM.Exceptions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FHWLoadableBinary: FailsafeObjectBase, IFHWLoadableBinary
    {
        /// <summary>
        /// Takes the factory first, but FailsafeObjectBase expects the core object first, so the
        /// order is swapped when calling the base.
        /// </summary>
        public FHWLoadableBinary(IFailsafeObjectFactory failsafeObjectFactory, ICoreObject coreObject): base(coreObject, failsafeObjectFactory)
        { }
    }
}
