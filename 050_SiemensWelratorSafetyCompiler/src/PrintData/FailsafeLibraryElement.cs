using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Compiler.Classic;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
	/// <summary>
	/// Failsafe library element implementation (Project as Library).
	/// </summary>
	internal class FailsafeLibraryElement : IFailsafeLibraryElement
	{

		/// <summary>
		/// The failsafe library instruction.
		/// </summary>
		private readonly IFailsafeLibraryInstruction m_FailsafeLibraryInstruction;

		/// <summary>
		/// The failsafe library parts by object id.
		/// </summary>
		private Dictionary<ObjectId, IFailsafeLibraryPart> m_Parts;

		/// <summary>
		/// Gets the used compile factory.
		/// </summary>
		/// <value>
		/// Returns the used compile factory.
		/// </value>
		private IClassicCompileFactory CompileFactory { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeLibraryElement" /> class.
		/// </summary>
		/// <param name="core">The core.</param>
		/// <param name="compileFactory">The compile factory.</param>
		/// <param name="failsafeObjectFactory">The failsafe object factory.</param>
		internal FailsafeLibraryElement(ICoreObject core, IClassicCompileFactory compileFactory, IFailsafeObjectFactory failsafeObjectFactory)
		{
			CompileFactory = compileFactory;
			// The element's name and version are read from this instruction object, not from the
			// parts.
			m_FailsafeLibraryInstruction = failsafeObjectFactory.Create<IFailsafeLibraryInstruction>(core);
			m_Parts = new Dictionary<ObjectId, IFailsafeLibraryPart>();
		}

		/// <summary>
		/// Gets the name of the part element.
		/// </summary>
		/// <value>
		/// The name of the part element.
		/// </value>
		public string ElementName
		{
			get { return m_FailsafeLibraryInstruction.OriginalName; }
		}

		/// <summary>
		/// Gets the part element used version.
		/// </summary>
		/// <value>
		/// The part element used version.
		/// </value>
		public string UsedVersion
		{
			get { return m_FailsafeLibraryInstruction.UsedVersion; }
		}

		/// <summary>
		/// Gets the failsafe library part collection.
		/// </summary>
		/// <value>
		/// The failsafe library part collection.
		/// </value>
		public List<IFailsafeLibraryPart> Parts
		{
			// Returns a new list on each call, so changes to it do not affect the stored parts.
			get { return m_Parts.Values.ToList(); }
		}

		/// <summary>
		/// Adds a new failsafe library part.
		/// </summary>
		/// <param name="core">The core object.</param>
		/// <returns> the added part</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if core parameter is Null.</exception>
		public IFailsafeLibraryPart AddPart(ICoreObject core)
		{
			if (core == null)
			{
				throw new ArgumentNullException("core");
			}
			// Keyed by core object id: adding the same core twice returns the existing part
			// instead of creating a duplicate.
			if (!m_Parts.TryGetValue(core.Id, out IFailsafeLibraryPart part))
			{
				// Each part receives this element's compile factory for computing its initial
				// value checksum.
				part = new FailsafeLibraryPart(core, CompileFactory);
				m_Parts.Add(core.Id, part);
			}
			return part;
		}
	}
}
