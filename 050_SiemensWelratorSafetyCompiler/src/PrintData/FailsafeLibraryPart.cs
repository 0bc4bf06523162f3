using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Welrator.Safety.Compiler.Classic.BlockCreation;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
	/// <summary>
	/// Implementation of the failsafe library part (for GDB file).
	/// </summary>
	internal class FailsafeLibraryPart : IFailsafeLibraryPart
	{

		/// <summary>
		/// The core.
		/// </summary>
		private readonly ICoreObject m_Core;
		/// <summary>
		/// The block.
		/// </summary>
		private readonly IBlock m_Block;

		/// <summary>
		/// Gets the used compile factory.
		/// </summary>
		/// <value>
		/// Returns the used compile factory.
		/// </value>
		private IClassicCompileFactory CompileFactory { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeLibraryPart"/> class.
		/// </summary>
		/// <param name="core">The core.</param>
		/// <param name="compileFactory">The compile factory.</param>
		internal FailsafeLibraryPart(ICoreObject core, IClassicCompileFactory compileFactory)
		{
			CompileFactory = compileFactory;
			m_Core = core;

			if (core != null)
			{
				// The block stays null when core is null or the business logic object is not an
				// IBlock; the properties below fall back for that case.
				m_Block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(m_Core) as IBlock;
			}
		}

		/// <summary>
		/// Gets the name of the part.
		/// </summary>
		/// <value>
		/// The name of the part.
		/// </value>
		public string Name
		{
			get
			{
				if (m_Block != null)
				{
					return m_Block.Name;
				}

				// Falls back to the core attribute name, and to an empty string when neither
				// source gives one.
				return m_Core?.GetCoreAttributes(true)?.Name ?? String.Empty;
			}
		}

		/// <summary>
		/// Gets the checksum.
		/// </summary>
		/// <value>
		/// The checksum of the block.
		/// </value>
		public string Checksum
		{
			get
			{
				if (m_Block != null)
				{
					// Two binary kinds carry a checksum; any other kind or a missing block yields
					// an empty string.
					if (m_Block.LoadableBinary is ILoadableBinary loadableBinary)
					{
						return loadableBinary.Checksum;
					}

					if (m_Block.LoadableBinary is IPlusLoadableBinary plusLoadableBinary)
					{
						return plusLoadableBinary.Checksum;
					}
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Gets the initial value checksum.
		/// </summary>
		/// <value>
		/// The initial value checksum.
		/// </value>
		public string InitialValueChecksum
		{
			get
			{
				// The block may be null here; the signature is passed on as obtained.
				string startValSignature = CompileFactory.CreateClassicBlockHelper().GetStartValSignature(m_Block);

				// A leading "0x" is removed, e.g. "0x1A2B" becomes "1A2B"; null or empty values
				// are returned unchanged.
				if (!String.IsNullOrEmpty(startValSignature) && startValSignature.StartsWith("0x"))
				{
					startValSignature = startValSignature.Substring(2);
				}

				return startValSignature;
			}
		}
	}
}
