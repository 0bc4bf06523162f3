/*
 * Checks that a block's make level agrees with the make levels of the blocks it depends on, and
 * can repair the block by setting its own level to Interface. The block ID becomes a domain entity
 * ID, which is used to look up the block's make dependency and make state through two providers
 * taken from the working context. A block passes if it has no make state, already has Interface or
 * Externals, or is system defined. Otherwise it passes only if no structural or reference
 * dependency, followed recursively, has Interface or Externals without SkipByMake. After a repair
 * the check runs again, and the outcome is logged.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Make.DOL.CheckAndRepair
{
	class MakeLevelPropagatorCheckAndRepair : IMakeCheckAndRepair
	{
		public MakeLevelPropagatorCheckAndRepair()
		{
		}

		public bool CheckAndRepair ( ICoreObject blockCoreObject, bool isRepairRequired,
			IMakeCheckAndRepairLogger makeCheckAndRepairLogger )
		{
			if ( blockCoreObject is null )
			{
				throw new ArgumentNullException ( nameof(blockCoreObject) );
			}

			if ( makeCheckAndRepairLogger is null )
			{
				throw new ArgumentNullException ( nameof(makeCheckAndRepairLogger) );
			}

			var workingContext = blockCoreObject.GetWorkingContext();
			var domainEntityId = GetDomainEntityId ( blockCoreObject, workingContext );
			// The dependency comes from an as-cast and is null when the provider returns nothing
			// of that type.
			var splMakeDependency = GetSplMakeDependency ( workingContext, domainEntityId );
			var splMakeStateProvider = workingContext.DlcResolver.Get<IDomainObjectProvider>(
				"Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc" );
			// May give null for a block without make state; such a block is skipped, as its
			// dependents are.
			var splMakeState = (ISplMakeState)splMakeStateProvider.TryGet(
				typeof(ISplMakeState), domainEntityId );

			if ( splMakeState is null )
			{
				return true;
			}

			// A first-time pass logs nothing and leaves the make state unchanged.
			if ( Check ( splMakeState, splMakeDependency, splMakeStateProvider ) )
			{
				return true;
			}

			if ( isRepairRequired )
			{
				Repair ( splMakeState );

				// The re-check uses the same dependency; a pass at this point is logged as a
				// successful repair.
				if ( Check ( splMakeState, splMakeDependency, splMakeStateProvider ) )
				{
					makeCheckAndRepairLogger.LogSuccessForMakeLevelPropagationRepair ( blockCoreObject.GetName () );
					return true;
				}
			}

			// Reached when the check fails and repair is off, or when the check still fails after
			// the repair.
			makeCheckAndRepairLogger.LogErrorForMakeLevelPropagationCheck ( blockCoreObject.GetName () );
			return false;
		}

		private bool Check ( ISplMakeState splMakeState, ISplMakeDependency splMakeDependency,
			IDomainObjectProvider splMakeStateProvider )
		{
			var makeLevel = splMakeState.MakeLevel;

			if ( makeLevel.HasFlag ( SplMakeLevel.Interface )
				|| makeLevel.HasFlag ( SplMakeLevel.Externals ) || splMakeDependency.IsSystemDefined )
			{
				return true;
			}

			return CheckMakeLevelPropagation ( splMakeDependency, splMakeStateProvider );
		}

		private void Repair ( ISplMakeState splMakeState )
		{
			// Assigns instead of OR-ing, so every other flag is cleared, SkipByMake included;
			// Interface alone makes the next Check pass.
			splMakeState.MakeLevel = SplMakeLevel.Interface;
		}

		private bool CheckMakeLevelPropagation ( ISplMakeDependency splMakeDependency,
			IDomainObjectProvider splMakeStateProvider )
		{
			// Depth-first; returns false at the first child that breaks the rule.
			foreach ( var childMakeDependency in splMakeDependency.DependencyTo )
			{
				if ( childMakeDependency.IsSystemDefined )
				{
					continue;
				}

				var childDomainEntityId = childMakeDependency.EntityId;
				var childMakeState = (ISplMakeState)splMakeStateProvider.TryGet(
					typeof( ISplMakeState ), childDomainEntityId );

				// Children without make state are skipped, and their own dependencies are not
				// visited.
				if ( childMakeState is null )
				{
					continue;
				}

				var childMakeLevel = childMakeState.MakeLevel;

				// A child reached through neither a structural nor a reference dependency is
				// skipped and not descended into.
				if ( ( childMakeDependency.DependencyType & ( SplMakeDependencyType.Structural
					| SplMakeDependencyType.Reference ) ) == 0 )
				{
					continue;
				}

				// Example: a child with Interface|SkipByMake passes and is searched further, while
				// a child with Externals alone fails the parent.
				if ( ( childMakeLevel.HasFlag( SplMakeLevel.Interface )
					|| childMakeLevel.HasFlag( SplMakeLevel.Externals ) )
					&& !childMakeLevel.HasFlag( SplMakeLevel.SkipByMake ) )
				{
					return false;
				}

				// Descends into the child's dependencies, so a violation anywhere down the chain
				// fails the original block.
				if ( !CheckMakeLevelPropagation( childMakeDependency, splMakeStateProvider ) )
				{
					return false;
				}
			}

			return true;
		}

		private ISplMakeDependency GetSplMakeDependency ( IWorkingContext workingContext,
			DomainEntityId domainEntityId )
		{
			var splMakeDependencyProvider = workingContext.DlcResolver.
				Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyProviderDlc");

			return splMakeDependencyProvider.TryGet(typeof(ISplMakeDependency),
				domainEntityId) as ISplMakeDependency;
		}

		private static DomainEntityId GetDomainEntityId ( ICoreObject blockCoreObject,
			IWorkingContext workingContext )
		{
			var domainEntityIdFactory = workingContext.DlcResolver.Get<IDomainEntityIdFactory>();
			// The ID is built from the make state provider name and the block's ID bytes; the
			// dependency lookup uses the same ID.
			var domainEntityId = domainEntityIdFactory.Create( workingContext,
				"Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", blockCoreObject.Id.ToByteArray() );
			return domainEntityId;
		}
	}
}
