/*
 * Carries the seven dependencies that each block-extension builder in the functional package
 * receives, so one instance can be handed to every builder constructor. All seven are checked for
 * null before any is stored, and the private setters keep the values fixed after construction.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal class FBlockExtensionBuilderData
	{
		public IBlockCandidateFinder BlockCandidateFinder { get; private set; }

		public IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

		public IFomCoreObjectsBlFactory FomCoreObjectsBlFactory { get; private set; }

		public IFailsafeBlockIdentityStorage FailsafeBlockIdentityStorage { get; private set; }

		public IAdditionalsFactory AdditionalsFactory { get; private set; }

		public IFomFunctionalObjectsBlFactory FomFunctionalObjectsBlFactory { get; private set; }

		public IPlainCodedLinkLogic PlainCodedLinkLogic { get; private set; }

		public FBlockExtensionBuilderData(IFailsafeObjectFactory failsafeObjectFactory, IFomFunctionalObjectsBlFactory fomFunctionalObjectsBlFactory, IFomCoreObjectsBlFactory fomCoreObjectsBlFactory, IFailsafeBlockIdentityStorage blockIdentityStorage, IAdditionalsFactory additionalsFactory, IBlockCandidateFinder blockCandidateFinder, IPlainCodedLinkLogic plainCodedLinkLogic)
		{
			// Checks run in parameter order and stop at the first null, so the exception names the
			// earliest missing argument; for example, with both additionalsFactory and
			// plainCodedLinkLogic null, the message names additionalsFactory. Assignments come
			// only after every check has passed, so a throwing call never hands back an instance.
			if (failsafeObjectFactory == null)
			{
				throw new ArgumentNullException("failsafeObjectFactory");
			}
			if (fomFunctionalObjectsBlFactory == null)
			{
				throw new ArgumentNullException("fomFunctionalObjectsBlFactory");
			}
			if (fomCoreObjectsBlFactory == null)
			{
				throw new ArgumentNullException("fomCoreObjectsBlFactory");
			}
			if (blockIdentityStorage == null)
			{
				throw new ArgumentNullException("blockIdentityStorage");
			}
			if (additionalsFactory == null)
			{
				throw new ArgumentNullException("additionalsFactory");
			}
			if (blockCandidateFinder == null)
			{
				throw new ArgumentNullException("blockCandidateFinder");
			}
			if (plainCodedLinkLogic == null)
			{
				throw new ArgumentNullException("plainCodedLinkLogic");
			}
			FailsafeObjectFactory = failsafeObjectFactory;
			FomFunctionalObjectsBlFactory = fomFunctionalObjectsBlFactory;
			FomCoreObjectsBlFactory = fomCoreObjectsBlFactory;
			FailsafeBlockIdentityStorage = blockIdentityStorage;
			AdditionalsFactory = additionalsFactory;
			BlockCandidateFinder = blockCandidateFinder;
			PlainCodedLinkLogic = plainCodedLinkLogic;
		}
	}
}
