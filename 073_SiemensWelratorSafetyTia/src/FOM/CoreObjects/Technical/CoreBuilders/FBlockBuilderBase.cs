/*
 * Abstract base for builders that turn block core objects into failsafe objects.
 * CanHandleCoreObject runs three checks in a fixed order: the subclass's IsTypeSupported, then
 * CommonUtilities.IsSafetySubtype, then the subclass's CanHandleSafetyBlock. The first check that
 * fails returns false. CreateFailsafeCoreObject builds a BlockData from the failsafe object
 * factory, the stored business logic factory and the IECPL facade, and passes it with the core
 * object to the subclass's CreateBlockObject. GetBlockType lets subclasses read a block's class
 * through the same facade.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
	abstract class FBlockBuilderBase : FailsafeCoreObjectBuilder
    {
        #region fields
        private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        #endregion
        #region ctor
        protected FBlockBuilderBase(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IIecplInfoPublicFacade iecplFacade)
           : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
			// Both dependencies are required, so a null one throws ArgumentNullException before
			// this class stores anything.
			if (fomTechnicalCoreObjectsBlFactory == null)
			{
				throw new ArgumentNullException("fomTechnicalCoreObjectsBlFactory");
			}
            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }
	        m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
			IecplFacade = iecplFacade;
        }
        #endregion

        #region properties
        /// <summary>
        /// The IECPL facade is shared by block data creation, GetBlockType and any subclass that
        /// needs business logic block information.
        /// </summary>
        protected IIecplInfoPublicFacade IecplFacade { get; }
        #endregion

        #region override FailsafeCoreObjectBuilder
        /// <seealso cref="FailsafeCoreObjectBuilder.CanHandleCoreObject(ICoreObject)"/>
        protected sealed override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The type check comes first, so the safety-subtype and subclass checks only run for
            // types this builder supports.
            if (!IsTypeSupported(coreObject))
            {
                return false;
            }
            if (!CommonUtilities.IsSafetySubtype(coreObject))
            {
                return false;
            }
            // Only objects that pass both earlier checks reach the subclass's safety-block check,
            // and its result is returned unchanged.
            return CanHandleSafetyBlock(coreObject);
        }
        /// <seealso cref="FailsafeCoreObjectBuilder.CreateFailsafeCoreObject(ICoreObject)"/>
        protected sealed override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Block data is built on every creation call from the factories and facade held by
            // this builder, and is handed to the subclass together with the core object.
            var blockData = CreateBlockData();
            return CreateBlockObject(blockData, coreObject);
        }

        private BlockData CreateBlockData()
        {
            return BlockData.CreateBlockData(FailsafeObjectFactory, m_FomTechnicalCoreObjectsBlFactory, IecplFacade);
        }
        #endregion
         #region abstract members
        /// <summary>
        /// Determines of the builder is able to handle the passed <paramref name="coreObject" />
        /// </summary>
        /// <returns><c>true</c> if the object is supported by the builder, otherwise <c>false</c> </returns>
        protected abstract bool IsTypeSupported(ICoreObject coreObject);
        /// <summary>
        /// Creates a new instance of <see cref="IFObject"/>
        /// </summary>
        protected abstract IFObject CreateBlockObject(BlockData blockData, ICoreObject coreObject);
        /// <summary>
        /// Determines whether the supported safety block can be handled
        /// </summary>
        /// <param name="coreObject">
        /// The core object.
        /// </param>
        /// <returns>
        /// True or false
        /// </returns>
        protected abstract bool CanHandleSafetyBlock(ICoreObject coreObject);
        #endregion
	    #region helper
	    protected BlockClass GetBlockType(ICoreObject coreObject)
	    {
	        // If the facade returns nothing, or an object that is not an IIECPLObject, the as-cast
	        // yields null and BlockClass.NotSpecified is returned instead of an exception.
	        var iecplObject = IecplFacade.GetBusinessLogicBlock(coreObject) as IIECPLObject;
	        return iecplObject != null ? iecplObject.Blocktype : BlockClass.NotSpecified;
	    }
	    #endregion
	}
}
