/*
 * Recognizes core objects of the FBlockInfo model type and wraps each accepted one as a
 * FailsafeBlockInfo failsafe object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
	internal class FailsafeBlockInfoBuilder : FailsafeCoreObjectBuilder
	{
		/// <summary>
		/// The constructor is internal, unlike the public ones of the bare and card reader
		/// builders, so only code in the same assembly can create this builder.
		/// </summary>
		internal FailsafeBlockInfoBuilder(IFailsafeObjectFactory failsafeObjectFactory, 
			IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory) : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
		{
		}

		protected override bool CanHandleCoreObject(ICoreObject coreObject)
		{
            return coreObject.IsTypeOf(typeof(FBlockInfo));
		}

		protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
		{
			return new FailsafeBlockInfo(coreObject, FailsafeObjectFactory);
		}
	}
}
