/*
 * A variant of the plain functional signature factory that is used for conversion. It forwards
 * every dependency to the base constructor unchanged and adds its own propagation information
 * cache factory, which builds caches from the library know-how of failsafeKnowHowFactory. It also
 * overrides the hardware signature accessor so that signatures are recalculated from the module
 * calculator.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  internal class PlainFunctionalSignatureBlFactoryForConvert : PlainFunctionalSignatureBlFactory
  {
    /// <summary>
    /// The lambda passed to the base is a factory, not a cache. Each time it is invoked with a CPU
    /// it builds a new PropagationInformationCacheFromKlb. Because failsafeKnowHowFactory is
    /// captured, LibraryKnowHowPlus is read only when the lambda runs, and a null factory would
    /// fail at that point rather than here.
    /// </summary>
    public PlainFunctionalSignatureBlFactoryForConvert(IFCpu cpu, IFSignatureFactory signatureFactory, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDevSetting failsafeDevSetting, Automation.CommonServices.ICommandProcessor commandProcessor, ITreeBuilder treeBuilder, IFProgramFETreeSerializer fProgramFeTreeSerializer, IBlockInterfaceFactory blockInterfaceFactory, IInterfaceCommonFactory interfaceCommonFactory, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider, IFSignatureValueFactory functionalSignatureValueFactory, IFPluginMockFactory fPluginMockFactory, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IFSignatureCompensationService fSignatureCompensationService, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
      : base(cpu, signatureFactory, failsafeKnowHowFactory, failsafeDevSetting, commandProcessor, treeBuilder, fProgramFeTreeSerializer, blockInterfaceFactory, interfaceCommonFactory, functionalSignatureElementViewProvider, functionalSignatureValueFactory, fPluginMockFactory, fcpu => (IPropagationInformationCache) new PropagationInformationCacheFromKlb(failsafeKnowHowFactory.LibraryKnowHowPlus, fcpu), supplementCachingFailsafeObjectFactory, fSignatureCompensationService, extensionPlugins)
    {
    }

    /// <summary>
    /// Whatever fhwsCalculationSource is passed, the module calculator is requested with
    /// PriorityOnIdb and paired with this.FCpu. A new
    /// PlainFunctionalHardwareSignatureRecalculateAccessor is built on every call.
    /// </summary>
    public override IFunctionalHardwareSignatureAccessor GetFunctionalHardwareSignatureAccessor(FhwsCalculationSource fhwsCalculationSource = FhwsCalculationSource.PriorityOnIdb)
    {
      return (IFunctionalHardwareSignatureAccessor) new PlainFunctionalHardwareSignatureRecalculateAccessor(this.FCpu, this.GetModuleFunctionalHardwareSignatureCalculator(FhwsCalculationSource.PriorityOnIdb));
    }
  }
}
