/*
 * Represents the instance block of an F-I/O driver as a frame logic block that always reports
 * itself as a cover block. It hands driver concept lookups to the caching supplement factory,
 * passing itself as the source, and keeps a migration flag in the block's F block info.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	internal class DriverInstance : FFrameLogicBlock, IDriverInstance, ICoverInstance, IFFrameBlock, IFBlockExtension, IBlockExtension, IFSupplementObject, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IFIoBlock
	{
		private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

		public override bool IsCoverBlock
		{
			get
			{
				return true;
			}
		}

		public DriverInstance(FunctionalBlockData functionalBlockData, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
			: base(functionalBlockData)
		{
			m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
		}

		/// <summary>
		/// The factory receives this object, so the concept it returns is tied to this driver
		/// instance.
		/// </summary>
		public T GetDriverConceptInstance<T>() where T : class, IDriverConceptInstance
		{
			return m_SupplementCachingFailsafeObjectFactory.Create<T>(this);
		}

		/// <summary>
		/// Kept in the block info of the instance data block; read without block info it is false.
		/// </summary>
		public bool IsMigrated
		{
			get
			{
				CheckForDisposed();
				return FBlock.HasBlockInfo && DriverInstanceBlockInfo.ComesFromMigration;
			}
			set
			{
				CheckForDisposed();
				DriverInstanceBlockInfo.ComesFromMigration = value;
			}
		}

		/// <summary>
		/// Reaches the IFBlockInfo attribute set through the block info's core object; it assumes
		/// FBlock has block info, which the IsMigrated getter checks first.
		/// </summary>
		private IFBlockInfo DriverInstanceBlockInfo => FBlock.BlockInfo.ExtractEncapsulatedCoreObject().GetAttributeSet<IFBlockInfo>();
	}
}
