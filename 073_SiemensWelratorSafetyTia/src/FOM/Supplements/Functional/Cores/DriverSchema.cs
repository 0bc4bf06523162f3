/*
 * Represents the schema block of an F-I/O driver as a cover schema and gives access to its driver
 * concept schemas. Each lookup is delegated to the caching supplement factory with this schema as
 * the source object.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	internal class DriverSchema : CoverSchemaBase, IDriverSchema, ICoverSchema, IFFrameBlock, IFBlockExtension, IBlockExtension, IFSupplementObject, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IFIoBlock
	{
		private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

		public DriverSchema(FunctionalBlockData functionalBlockData, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
			: base(functionalBlockData)
		{
			m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
		}

		/// <summary>
		/// DriverLibrarySchema inherits this, so library driver schemas resolve concepts the same
		/// way.
		/// </summary>
		public T GetDriverConceptSchema<T>() where T : class, IDriverConceptSchema
		{
			return m_SupplementCachingFailsafeObjectFactory.Create<T>(this);
		}
	}
}
