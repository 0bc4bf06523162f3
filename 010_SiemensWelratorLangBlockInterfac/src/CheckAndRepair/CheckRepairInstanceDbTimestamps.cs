using System;

using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
	internal class CheckRepairInstanceDbTimestamps
	{
		/// <summary>
		/// Gets the service provider.
		/// </summary>
		public ICheckRepairInstanceDbTimestampsServiceProvider ServiceProvider { get; }



		/// <summary>
		/// Initializes a new instance of the <see cref="CheckRepairInstanceDbTimestamps"/> class.
		/// <br/>Precondition: Argument <paramref name="serviceProvider"/> is not <c>null</c>.
		/// </summary>
		/// <param name="serviceProvider">The service provider that provides access to third-party subsystems.</param>
		/// <exception cref="ArgumentNullException"><c>null</c> is passed as <paramref name="serviceProvider"/>.</exception>
		public CheckRepairInstanceDbTimestamps( ICheckRepairInstanceDbTimestampsServiceProvider serviceProvider )
		{
			ServiceProvider = serviceProvider ?? throw new ArgumentNullException( "serviceProvider" );
		}



		/// <summary>
		/// Returns false only when the instance DB's structure timestamp differs from its own
		/// interface data but matches the source, meaning a rebuild is needed; every other case
		/// returns true.
		/// </summary>
		public bool Check( IDeclaration instanceDeclaration )
		{
			if( instanceDeclaration == null )
			{
				throw new ArgumentNullException( "instanceDeclaration" );
			}

			// skip checking non-static types not inside a master copy as well as
			// entire program because its timestamps are always saved correctly.
			if( instanceDeclaration.IsInstanceDB == false )
			{
				return true;
			}
			// We need to check CPInfo because the target of EC Manager
			// may not be same as the one in this object.
			VELVOTROInfo instanceTarget = instanceDeclaration.PLC;
			if( instanceTarget.Environment == TargetEnvironment.MasterCopy )
			{
				// we cannot repair next-build-level outside of a device, see also SW-1544
				return true;
			}

			// entire program always save the timestamps correctly, just get out
			NextBuildLevel nextBuildLevel = ServiceProvider.GetNextBuildLevel( instanceTarget );
			// At Offline or above, a rebuild is already pending, so nothing more is needed.
			if( nextBuildLevel >= NextBuildLevel.Offline )
			{
				return true;
			}

			IInterfaceVersionData instanceData = instanceDeclaration.RootPart?.VersionData;
			if( instanceData == null )
			{
				return true;
			}

			IDeclaration sourceDeclaration = ServiceProvider.GetSourceDeclaration( instanceDeclaration );
			if( sourceDeclaration == null )
			{
				return true;
			}

			bool dbOfType = instanceDeclaration.BlockTypeFamily == BlockTypeFamily.DBOfType;

			IIECPLTimeStamps instanceTimeStamp = instanceDeclaration.BlockTimestamps;
			// Matching its own interface data means the instance DB is consistent regardless of
			// the source.
			if( StructureModifiedTimestampEquals( instanceTimeStamp.StructureModified, instanceData.StructureModified, dbOfType ) )
			{
				return true;
			}

			IIECPLTimeStamps sourceTimeStamp = sourceDeclaration.BlockTimestamps;

			// damaged, so far we need to repair it, because now it does not compile
			if( StructureModifiedTimestampEquals( instanceTimeStamp.StructureModified, sourceTimeStamp.StructureModified, dbOfType ) )
			{
				// The block timestamp follows the source while the stored interface lags behind,
				// so the DB no longer compiles.
				return false;
			}

			// there may still be some cases where instanceDB timestamps are invalid, but sourceDB timestamps are valid
			// e.g. missing mutual dependencies of some softwares in million lines size projects
			// in this case we deliberately decide to "not touch timestamps"
			return true;
		}

		/// <summary>
		/// Does not touch timestamps; it only forces an offline rebuild of the whole program.
		/// Throws for master copies.
		/// </summary>
		public void Repair( IDeclaration declaration )
		{
			if( declaration == null )
			{
				throw new ArgumentNullException( "declaration" );
			}

			VELVOTROInfo target = declaration.PLC;
			if( target.Environment == TargetEnvironment.MasterCopy )
			{
				// we cannot repair timestamps inside master copies, because there is no "config" extension available there!
				throw new InvalidOperationException( "can not repair InstanceDB timestamps inside master copies" );
			}

			ServiceProvider.SetNextBuildLevel( target, NextBuildLevel.Offline );
		}



		/// <summary>
		/// Timestamps also count as equal for DBs of a type when the instance value is 1 to 3 ticks
		/// below the source, e.g. source 1000 and instance 997.
		/// </summary>
		private bool StructureModifiedTimestampEquals(
			DateTime instanceStructureModified,
			DateTime sourceStructureModified,
			bool dbOfType )
		{
			// first: check for equality - we are fine
			if( instanceStructureModified == sourceStructureModified )
			{
				return true;
			}

			// second: compare with one type of known and well understand difference
			if( dbOfType )
			{
				// structureModified can differ by a few ticks because of rounding
				// the values to a valid iec61131 timestamps in FillCPLTimestamps
				// note that the interface timestamps do not exhibit this problem, because
				// IRoundToSystemTimeInfo is only used by structureModified and networkModified
				long difference = instanceStructureModified.Ticks - sourceStructureModified.Ticks;
				// Only negative differences are accepted: rounding makes the instance value lower,
				// never higher.
				if( difference >= -3 && difference <= -1 )
				{
					// instanceTimeStamp.StructureModified == sourceTimeStamp.StructureModified - 3L ticks
					// instanceTimeStamp.StructureModified == sourceTimeStamp.StructureModified - 2L ticks
					// instanceTimeStamp.StructureModified == sourceTimeStamp.StructureModified - 1L ticks
					return true;
				}
			}

			return false;
		}
	}
}
