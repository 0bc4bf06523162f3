/*
 * Builds the v06 lists of loadable transformers: five for content descriptions and five for
 * blocks. Most of them wrap a fresh v06 transform object.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
	{
		// inject all description transformers here
		public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
		{
			// A new list with new transformer instances is built on every call, so no transformer
			// instance is reused between calls.
			return new List<ILoadableTransformer<ILoadableContentDescription>>
			{
				new HeaderLoadableTransformer(),
				new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
				new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
				new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
				new TypeInfoLoadableTransformer()
			};
		}

		// inject all block transformers here
		public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
		{
			// Wraps the v06 ProgramCycleOB, ProgramCycle, FC, FB and DB transforms. The DB entry
			// is the one that adds the access-blocked mask.
			return new List<ILoadableTransformer<IIECPLObject>>
			{
				new ProgramCycleObLoadableTransformer(new ProgramCycleOB()),
				new ProgramCycleLoadableTransformer(new ProgramCycle()),
				new FcLoadableTransformer(new FC()),
				new FbLoadableTransformer(new FB()),
				new DbLoadableTransformer(new DB())
			};
		}
	}
}
