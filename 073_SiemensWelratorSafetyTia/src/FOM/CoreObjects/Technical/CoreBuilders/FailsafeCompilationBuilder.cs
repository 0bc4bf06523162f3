/*
 * Recognizes core objects of the FailsafeCompilationInfo model type and wraps each accepted one as
 * a FailsafeCompilation failsafe object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
	internal class FailsafeCompilationBuilder : FailsafeCoreObjectBuilder
	{
		internal FailsafeCompilationBuilder(IFailsafeObjectFactory failsafeObjectFactory, 
			IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory) : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
		{
		}

		protected override bool CanHandleCoreObject(ICoreObject coreObject)
		{
			// The type test alone decides acceptance, and a core object of any other type is
			// declined here.
			return coreObject.IsTypeOf(typeof(FailsafeCompilationInfo));
		}

		protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
		{
			// Only the failsafe object factory goes to the new object, and the BL factory given to
			// the constructor is not passed to it.
			return new FailsafeCompilation(coreObject, FailsafeObjectFactory);
		}
	}
}
