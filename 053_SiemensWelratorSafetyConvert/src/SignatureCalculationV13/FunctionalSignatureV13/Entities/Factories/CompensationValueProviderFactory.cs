/*
 * Hands out compensation value providers for F-signature and interface signature calculation. The
 * constructor rejects a null argument for each of its four parameters, and it keeps the failsafe
 * development setting for the interface provider. The F-signature provider is one dummy instance
 * created with the factory, while the interface provider is built on first request and cached.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories
{
	internal class CompensationValueProviderFactory : ICompensationValueProviderFactory
	{
		private readonly IFailsafeDevSetting m_FailsafeDevSetting;
		/// <summary>
		/// Created once with the factory, so every call to GetFSignatureCompensationValueProvider
		/// returns this same instance.
		/// </summary>
		private readonly IFSignatureCompensationValueProvider m_DefaultProvider = new FSignatureCompensationValueProviderDummy();
		/// <summary>
		/// Stays null until the first request for an interface provider.
		/// </summary>
		private IInterfaceCompensationValueProvider m_InterfaceCompensationValueProvider;

		public CompensationValueProviderFactory(IFCpu cpu, 
		                                        IFailsafeDevSetting failsafeDevSetting, 
		                                        IFailsafeKnowHowFactory failsafeKnowHowFactory,
												IFSignatureValueFactory signatureValueFactory)
		{
			// Each argument is checked on its own, so the exception names the first null parameter
			// in declaration order.
			if (cpu == null)
				throw new ArgumentNullException("cpu");

			if (failsafeDevSetting == null)
				throw new ArgumentNullException("failsafeDevSetting");
			
			if (failsafeKnowHowFactory == null)
				throw new ArgumentNullException("failsafeKnowHowFactory");

			if (signatureValueFactory == null)
				throw new ArgumentNullException("signatureValueFactory");
			m_FailsafeDevSetting = failsafeDevSetting;
		}

		#region ICompensationValueProviderFactory

		public IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider()
		{
			return m_DefaultProvider;
		}

		public IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider()
		{
			// Built from the stored failsafe development setting on the first call; later calls
			// return the cached instance.
			return m_InterfaceCompensationValueProvider ?? (m_InterfaceCompensationValueProvider = new InterfaceCompensationValueProviderKLB(m_FailsafeDevSetting));
		} 
		#endregion
	}
}
