using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
	/// <summary>
	/// CompileEventArguments contains the parameters passed as arguments when the in Make service
	/// defined events Starting and Finished are raised.
	/// </summary>
	[PublicUse]
	public class CompileEventArguments
	{
		/// <summary>
		/// Gets the reference to the PLCInfo object.
		/// </summary>
		public  VELVOTROInfo PLC
		{
			// Read through the make context on every access.
			get { return MakeContext.PLC; }
		}

		/// <summary>
		/// Gets the reference to the MakeContext object.
		/// </summary>
		public  IMakeContext MakeContext { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CompileEventArguments"/> class.
		/// </summary>
		public CompileEventArguments(IMakeContext makeContext)
		{
			if (makeContext == null)
			{
				throw new ArgumentNullException("makeContext");
			}

			this.MakeContext = makeContext;

		}
	}

	[PublicUse]
	public sealed class StartingCompileArguments : CompileEventArguments
	{
		/// <summary>
		/// Single-phase compiles also count as the first phase.
		/// </summary>
		public bool IsFirstPhase
		{
			get
			{
				return MakeContext.CompilePhase == IecplCompilePhase.Single ||
					   MakeContext.CompilePhase == IecplCompilePhase.First;
			}
		}

		public StartingCompileArguments(IMakeContext makeContext) : base(makeContext)
		{
		}
	}

	[PublicUse]
	public class FinishedCompileArguments : CompileEventArguments
	{
		/// <summary>
		/// Gets or sets the value indicating the overall compile result.
		/// </summary>
		public MakeState OverallCompileResult { get; internal set; }

		/// <summary>
		/// Gets the compiled blocks.
		/// </summary>
		/// <value>The compiled blocks.</value>
		public System.Collections.Generic.ICollection<ICoreObject> CompiledBlocks { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this is the final phase.
		/// </summary>
		/// <value><c>true</c> if this is the final phase; otherwise, <c>false</c>.</value>
		public bool IsFinalPhase { get; private set; }

		/// <summary>
		/// Null compiled blocks throw; the collection is kept as given, not copied.
		/// </summary>
		public FinishedCompileArguments(IMakeContext makeContext, MakeState overallCompileResult, System.Collections.Generic.ICollection<ICoreObject> compiledBlocks, bool isFinalPhase) : base(makeContext)
		{
			if(compiledBlocks == null)
			{
				throw new ArgumentNullException("compiledBlocks");
			}

			this.OverallCompileResult = overallCompileResult;
			this.CompiledBlocks = compiledBlocks;
			IsFinalPhase = isFinalPhase;
		}
	}

}
