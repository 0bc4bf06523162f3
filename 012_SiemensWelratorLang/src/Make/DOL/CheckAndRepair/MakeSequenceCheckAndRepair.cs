/*
 * Checks whether a block's make sequence is ordered correctly against the objects it depends on,
 * logs each offending object, and on repair forces the make sequence of the block's whole target
 * to be recreated. The interface dependency checker comes from the make internal service and is
 * cached per PLC across calls. It is dropped when the controller target's make sequence count is
 * negative, and the block then passes. Instance DBs are checked only against their source FB;
 * other blocks are checked against all their dependencies unless they sit in a library
 * environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.TargetConfiguration;

namespace Siemens.Welrator.Lang.Make.DOL.CheckAndRepair
{
	class MakeSequenceCheckAndRepair : IMakeCheckAndRepair
	{
		internal interface IService
		{
			IMakeInternal MakeInternal
			{ get; }
		}

		public MakeSequenceCheckAndRepair ( IService service )
		{
			// A null service throws NullReferenceException here; only a null MakeInternal produces
			// ArgumentNullException.
			m_MakeInternal = service.MakeInternal ?? throw new ArgumentNullException ( nameof(service) );
		}

		bool IMakeCheckAndRepair.CheckAndRepair ( ICoreObject blockCoreObject,
			bool isRepairRequired, IMakeCheckAndRepairLogger makeCheckAndRepairLogger )
		{
			if ( blockCoreObject is null )
			{
				throw new ArgumentNullException ( nameof ( blockCoreObject ) );
			}

			if ( makeCheckAndRepairLogger is null )
			{
				throw new ArgumentNullException ( nameof ( makeCheckAndRepairLogger ) );
			}

			var externalItemsWithWrongMakeSequence = GetExternalItemsWithWrongMakeSequences( blockCoreObject );

			if ( !externalItemsWithWrongMakeSequence.Any () )
			{
				return true;
			}

			foreach ( var externalItem in externalItemsWithWrongMakeSequence )
			{
				makeCheckAndRepairLogger.LogWrongMakeSequence ( blockCoreObject, externalItem );
			}

			if ( isRepairRequired )
			{
				RepairMakeSequenceOnTarget ( blockCoreObject );
			}

			// Returns true even when wrong sequences were found, so this step never turns the
			// manager's result false; its findings appear only in the log.
			return true;
		}

		private IInterfaceDependencies GetInterfaceDependencyChecker ( IIECPLObject iecplObject )
		{
			if ( iecplObject is null )
			{
				return null;
			}

			var plc = iecplObject.PLC;

			// Fetched again only when nothing is cached or the block's PLC differs from the last
			// PLC seen.
			if ( m_InterfaceDependencyChecker is null || m_LastTarget != plc )
			{
				m_LastTarget = plc;
				m_InterfaceDependencyChecker = m_MakeInternal.GetInterfaceDependencies ( m_LastTarget );
			}

			// A negative sequence count discards the checker; because the field is then null, the
			// next call fetches it again.
			if ( m_InterfaceDependencyChecker?.PLC.ControllerTarget is not null &&
				MakeUtilities.GetMakeSequenceCount ( m_InterfaceDependencyChecker.PLC.ControllerTarget ) < 0 )
			{
				m_InterfaceDependencyChecker = null;
			}

			return m_InterfaceDependencyChecker;
		}

		private IList<ICoreObject> GetExternalItemsWithWrongMakeSequences ( ICoreObject blockCoreObject )
		{
			var result = new List<ICoreObject> ();
			var iecplObject = blockCoreObject.GetIECPLObject();

			var interfaceDependencyChecker = GetInterfaceDependencyChecker ( iecplObject );

			if ( interfaceDependencyChecker is null )
			{
				return result;
			}

			if ( iecplObject is IDataBlock dataBlock && dataBlock.IsIDB )
			{
				var sourceObject = dataBlock.SourceObject;

				// An instance DB with no source FB core object is treated as correct.
				if ( sourceObject is null || sourceObject.CoreObject is not ICoreObject fbObject )
				{
					return result;
				}

				if ( !interfaceDependencyChecker.IsIDBSequenceCorrect ( blockCoreObject, fbObject ) )
				{
					return new List<ICoreObject>() { fbObject };
				}
			}
			else
			{
				if ( !blockCoreObject.IsInsideLibaryEnvironment () )
				{
					// The checker's returned list is passed on directly as the offending
					// dependencies.
					return interfaceDependencyChecker.IsSequenceOfDependenciesCorrect ( blockCoreObject );
				}
			}

			return result;
		}

		private static void RepairMakeSequenceOnTarget ( ICoreObject blockCoreObject )
		{
			var target = blockCoreObject.GetTarget();
			// The repair acts on the whole target, not just the block, so one bad block rebuilds
			// the sequence for every block on that target.
			MakeUtilities.ForceRecreateMakeSequenceOnTarget ( target );
		}

		private IInterfaceDependencies m_InterfaceDependencyChecker;
		private VELVOTROInfo m_LastTarget;
		private readonly IMakeInternal m_MakeInternal;
	}
}
