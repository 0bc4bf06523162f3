/*
 * Abstract base for builders that turn a core object into a failsafe object by filling in the two
 * hooks of the generic builder base. CanHandleObject rejects null and then defers to
 * CanHandleCoreObject. CreateFailsafeObject forwards to CreateFailsafeCoreObject. Subclasses
 * implement both hooks and can use the two validated factories, the CPU wrapper helpers and the
 * data block type test.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Services;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal abstract class FailsafeCoreObjectBuilder : FailsafeObjectBuilder<ICoreObject>
    {
        protected Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory FailsafeObjectFactory { get; }

        protected IFomTechnicalCoreObjectsBlFactory FomTechnicalCoreObjectsBlFactory
        {
            get;
        }

        /// <summary>
        /// Both factories must be non-null. A null throws ArgumentNullException before either
        /// property is set, so subclasses can use the properties without checking them.
        /// </summary>
        protected FailsafeCoreObjectBuilder(Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }
            if (fomTechnicalCoreObjectsBlFactory == null)
            {
                throw new ArgumentNullException("fomTechnicalCoreObjectsBlFactory");
            }
            FailsafeObjectFactory = failsafeObjectFactory;
            FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
        }

        /// <summary>
        /// A null object throws instead of returning false, so the subclass hook never receives
        /// null.
        /// </summary>
        protected override bool CanHandleObject(ICoreObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            return CanHandleCoreObject(obj);
        }

        protected abstract bool CanHandleCoreObject(ICoreObject coreObject);

        /// <summary>
        /// The call is passed on unchanged; subclasses supply the result through the abstract hook.
        /// </summary>
        protected override Siemens.Welrator.Safety.Interface.FOM.IFObject CreateFailsafeObject(ICoreObject coreObject)
        {
            return CreateFailsafeCoreObject(coreObject);
        }

        protected abstract Siemens.Welrator.Safety.Interface.FOM.IFObject CreateFailsafeCoreObject(ICoreObject coreObject);

        /// <summary>
        /// Thin delegation to the business-logic factory; the wrapper comes back as the factory
        /// builds it.
        /// </summary>
        protected IHasUnspecificCpu CreateCpuWrapper(ICoreObject coreObject)
        {
            return FomTechnicalCoreObjectsBlFactory.CreateCpuWrapper(coreObject);
        }

        protected IHasFcpu CreateFCpuWrapper(ICoreObject coreObject)
        {
            return FomTechnicalCoreObjectsBlFactory.CreateFCpuWrapper(coreObject);
        }

        /// <summary>
        /// Returns true only when the facade resolves the object to an IDataBlock whose type equals
        /// datablockType or is None. For example, asking for any type against a block typed None
        /// gives true. A non-data block, or a null result, fails the pattern match and gives false.
        /// </summary>
        protected bool DbIsTypeOf(IIecplInfoPublicFacade facade, ICoreObject coreObject, Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType datablockType)
        {
            if (facade.GetBusinessLogicBlock(coreObject) is IDataBlock dataBlock && (dataBlock.DatablockType.Type == datablockType || dataBlock.DatablockType.Type == DatablockType.None))
            {
                return true;
            }
            return false;
        }
    }
}
