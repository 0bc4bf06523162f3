/*
 * Forwards the timestamp check's needs, finding an instance declaration's source declaration and
 * reading or writing a target's next build level, to the static Utilities and ProgramInformation
 * helpers, rejecting null arguments first.
 */
using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
	internal class CheckRepairInstanceDbTimestampsServiceProvider : ICheckRepairInstanceDbTimestampsServiceProvider
	{
		/// <summary>
		/// One shared provider; the constructor is public, so further instances can also be
		/// created.
		/// </summary>
		public static ICheckRepairInstanceDbTimestampsServiceProvider Instance { get; } =
			new CheckRepairInstanceDbTimestampsServiceProvider();



		/// <summary>
		/// Initializes a new instance of the <see cref="CheckRepairInstanceDbTimestampsServiceProvider"/> class.
		/// </summary>
		public CheckRepairInstanceDbTimestampsServiceProvider()
		{
		}



		/// <summary>
		/// Throws ArgumentNullException for null before delegating.
		/// </summary>
		public IDeclaration GetSourceDeclaration( IDeclaration declaration )
		{
			if( declaration == null )
			{
				throw new ArgumentNullException( "declaration" );
			}

			return Utilities.GetSourceDeclaration( declaration );
		}

		public NextBuildLevel GetNextBuildLevel( VELVOTROInfo target )
		{
			if( target == null )
			{
				throw new ArgumentNullException( "target" );
			}

			return ProgramInformation.GetNextBuildLevel( target );
		}

		public void SetNextBuildLevel( VELVOTROInfo target, NextBuildLevel nextBuildLevel )
		{
			if( target == null )
			{
				throw new ArgumentNullException( "target" );
			}

			ProgramInformation.SetNextBuildLevel( target, nextBuildLevel );
		}
	}
}
