/*
 * Builds and caches the parts used to hand out failsafe B signatures: the accessing service (an
 * allocator over a signature cache factory plus a calculator over the configured ranges), range
 * objects parsed from a static range table, per-range pools of candidate values, seeded random
 * generators, fixed-signature determiners, name conventions and a driver-block signature
 * repository read from an XML file. Several getters create their object on the first call and
 * return that same instance afterwards. Random templates are built once per range type and handed
 * out as copies. Dispose empties the signature cache and drops the accessing service, so the next
 * request builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory
{
	internal class FailsafeBSignatureFactory : AbstractFactory, IFailsafeBSignatureFactory, IDisposable
	{
		/// <summary>
		/// Last seed handed out; zero means no seed has been drawn yet, so the first request seeds
		/// from the clock.
		/// </summary>
		private int m_Seed;

		private IFailsafeBSignatureCacheFactory m_FailsafeBSignatureCacheFactory;

		private IIdentifierMappingNameConventions m_IdentifierMappingNameConventions;

		private ILibraryIdentifierMappingNameConventions m_LibraryIdentifierMappingNameConventions;

		private IBSignatureAccessingService m_BSignatureAccessingService;

		/// <summary>
		/// Holds a deferred LINQ query rather than a materialised list, so each enumeration parses
		/// the table keys again and yields new range objects.
		/// </summary>
		private IEnumerable<FailsafeBSignatureRange> m_BSignatureRanges;

		/// <summary>
		/// Pools of every value in a range, keyed by range type; CreateRangeValues fills an entry
		/// on first request, and the cached sets themselves are never handed out.
		/// </summary>
		private readonly Dictionary<FailsafeBSignatureRangeType, HashSet<short>> m_RandomTemplateCache;

		private IDriverXpBlocksBSignatureRepository m_DriverXpBlocksBSignatureRepository;

		public FailsafeBSignatureFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
			m_RandomTemplateCache = new Dictionary<FailsafeBSignatureRangeType, HashSet<short>>();
		}

		protected override void RegisterServices()
		{
		}

		/// <summary>
		/// Only the cache contents and the accessing service are reset; the cache factory instance,
		/// the ranges, the random templates and the seed are kept, so a later
		/// CreateFailsafeBSignatureAccessingService reuses the same cache factory.
		/// </summary>
		public void Dispose()
		{
			if (m_FailsafeBSignatureCacheFactory != null)
			{
				m_FailsafeBSignatureCacheFactory.CleanCache();
			}
			m_BSignatureAccessingService = null;
		}

		public IBSignatureAccessingService CreateFailsafeBSignatureAccessingService()
		{
			if (m_BSignatureAccessingService == null)
			{
				IEnumerable<IFailsafeBSignatureRange> bSignatureRanges = CreateOrGetFailsafeBSignatureRanges();
				// The allocator and calculator are wired once; later calls return this same
				// service until Dispose clears it.
				m_BSignatureAccessingService = new BSignatureAccessingService(new FailsafeBSignatureAllocator(GetFailsafeBSignatureCacheFactory()), new FailsafeBSignatureCalculator(bSignatureRanges));
			}
			return m_BSignatureAccessingService;
		}

		public IFailsafeBSignatureCacheFactory GetFailsafeBSignatureCacheFactory()
		{
			return m_FailsafeBSignatureCacheFactory ?? (m_FailsafeBSignatureCacheFactory = new FailsafeBSignatureCacheFactory(this));
		}

		public IFailsafeRandomTemplate CreateFailsafeRandomTemplate(IBSignatureGenerator bSignatureGenerator, FailsafeBSignatureRangeType failsafeBSignatureRangeType)
		{
			return new FailsafeRandomTemplate(bSignatureGenerator, this, failsafeBSignatureRangeType);
		}

		public IEnumerable<IFailsafeBSignatureRange> CreateOrGetFailsafeBSignatureRanges()
		{
			if (m_BSignatureRanges == null)
			{
				// Each table key must be a FailsafeBSignatureRangeType name, otherwise Enum.Parse
				// throws; the first and last elements of the entry's value become the inclusive
				// lower and upper bounds.
				m_BSignatureRanges = from f in Siemens.Welrator.Safety.Flx.Compiler.Plus.CodedProtection.BSignature.FailsafeBSignatureRangeArea.Ranges
					let rangeType = (FailsafeBSignatureRangeType)Enum.Parse(typeof(FailsafeBSignatureRangeType), f.Key)
					select new FailsafeBSignatureRange(f.Value.First(), f.Value.Last(), rangeType);
			}
			return m_BSignatureRanges;
		}

		public IFailsafeBSignatureRange GetFailsafeBSignatureRange(FailsafeBSignatureRangeType failsafeBSignatureRangeType)
		{
			// SingleOrDefault throws if two ranges share the requested type; a type with no range
			// gives null and the exception below.
			IFailsafeBSignatureRange failsafeBSignatureRange = CreateOrGetFailsafeBSignatureRanges().SingleOrDefault((IFailsafeBSignatureRange f) => f.FailsafeBSignatureRangeType == failsafeBSignatureRangeType);
			if (failsafeBSignatureRange == null)
			{
				throw new InvalidOperationException($"The given failsafe bsignature range type is not supported: {failsafeBSignatureRangeType}");
			}
			return failsafeBSignatureRange;
		}

		public HashSet<short> GetRandomTemplate(FailsafeBSignatureRangeType failsafeBSignatureRangeType)
		{
			if (!m_RandomTemplateCache.ContainsKey(failsafeBSignatureRangeType))
			{
				CreateRangeValues(failsafeBSignatureRangeType);
			}
			// A copy is returned so callers can remove used values without shrinking the cached
			// pool.
			return new HashSet<short>(m_RandomTemplateCache[failsafeBSignatureRangeType]);
		}

		private void CreateRangeValues(FailsafeBSignatureRangeType failsafeBSignatureRangeType)
		{
			IFailsafeBSignatureRange failsafeBSignatureRange = GetFailsafeBSignatureRange(failsafeBSignatureRangeType);
			HashSet<short> hashSet = new HashSet<short>();
			// Adds every value from the lower to the upper bound inclusive, e.g. bounds 10 and 12
			// give {10, 11, 12}.
			for (short bSignature = failsafeBSignatureRange.LowerBoundIncluded; bSignature <= failsafeBSignatureRange.UpperBoundIncluded; bSignature = (short)(bSignature + 1))
			{
				hashSet.Add(bSignature);
			}
			m_RandomTemplateCache.Add(failsafeBSignatureRangeType, hashSet);
		}

		public IBSignatureGenerator CreateBSignatureGenerator()
		{
			// Each call draws a new seed, so generators created one after another start from
			// different states.
			return new RandomBSignatureGenerator(GetRandomSeed());
		}

		public IFixedBSignatureDeterminer CreateBSignatureDeterminer(IOfflineBlockBase block, ICodedTree codedTree)
		{
			// F-blocks take their interface guideline from the coded tree's instruction block for
			// that block; any other block gets the plain determiner.
			if (block is IFBlock)
			{
				ICodedInterfaceGuideline interfaceGuideline = codedTree.GetInstructionBlock(block).InterfaceGuideline;
				return new FixedBSignatureDeterminerGuideline(block, interfaceGuideline);
			}
			return new FixedBSignatureDeterminer(block);
		}

		public IIdentifierMappingNameConventions CreateIdentifierMappingNameConventions()
		{
			if (m_IdentifierMappingNameConventions == null)
			{
				m_IdentifierMappingNameConventions = new IdentifierMappingNameConventions();
			}
			return m_IdentifierMappingNameConventions;
		}

		public ILibraryIdentifierMappingNameConventions CreateLibraryIdentifierMappingNameConventions()
		{
			if (m_LibraryIdentifierMappingNameConventions == null)
			{
				m_LibraryIdentifierMappingNameConventions = new LibraryIdentifierMappingNameConventions();
			}
			return m_LibraryIdentifierMappingNameConventions;
		}

		public IDriverXpBlocksBSignatureRepository GetDriverXpBlocksBSignatureRepository(ILibraryKnowHowPlus libraryKnowHowPlus)
		{
			// The repository is built on the first call only, so the libraryKnowHowPlus passed on
			// any later call is ignored; the data folder is given as a relative path.
			if (m_DriverXpBlocksBSignatureRepository == null)
			{
				m_DriverXpBlocksBSignatureRepository = new DriverXpBlocksBSignatureRepository(new DriverBlocksBSignatureRepositoryReader("data\\S7FP\\Compiler\\CodedProtection", "DriverXpBlocksBSignatureRepository.xml"), libraryKnowHowPlus);
			}
			return m_DriverXpBlocksBSignatureRepository;
		}

		private int GetRandomSeed()
		{
			if (m_Seed == 0)
			{
				// The int cast keeps only the low 32 bits of the tick count.
				m_Seed = (int)DateTime.UtcNow.Ticks;
			}
			// A linear step whose product wraps on overflow in the default unchecked context; e.g.
			// a seed of 1 becomes 1 * 10711 + 45054 = 55765.
			m_Seed = m_Seed * 10711 + 45054;
			return m_Seed;
		}
	}
}
