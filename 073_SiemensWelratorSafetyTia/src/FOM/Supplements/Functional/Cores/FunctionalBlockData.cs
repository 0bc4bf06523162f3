/*
 * Bundles the identity, the fail-safe block and the additionals factory that a functional block
 * extension is built from; all three are required, set once and read-only afterwards.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	using System;

	using Additionals;

	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	internal class FunctionalBlockData
	{
		public FunctionalBlockData(FBlockIdentity identity, IFBlock fBlock, IAdditionalsFactory additionalsFactory)
		{
			if (identity == null)
			{
				throw new ArgumentNullException("identity");
			}

			if (fBlock == null)
			{
				throw new ArgumentNullException("fBlock");
			}

			if (additionalsFactory == null)
			{
				throw new ArgumentNullException("additionalsFactory");
			}

			FBlockIdentity = identity;
			FBlock = fBlock;
			AdditionalsFactory = additionalsFactory;
		}

		/// <summary>
		/// Its role decides which extension class accepts this data, since the coded, plain and
		/// frame logic constructors each reject any other role.
		/// </summary>
		public FBlockIdentity FBlockIdentity { get; }

		public IFBlock FBlock { get; }

		public IAdditionalsFactory AdditionalsFactory { get; }
	}
}
