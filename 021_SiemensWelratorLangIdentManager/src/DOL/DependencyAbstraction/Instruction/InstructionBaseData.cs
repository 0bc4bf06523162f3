/*
 * Holds an instruction's generic interface data and its name, and exposes the interface's library
 * object id and version as type and version GUIDs.
 */
using System;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction
{
	internal class InstructionBaseData
	{
		/// <summary>
		/// Both GUIDs are read through GenericInterface on each access, so a null interface makes
		/// them throw.
		/// </summary>
		internal Guid TypeGuid => GenericInterface.LibraryObjId;

		internal Guid VersionGuid => GenericInterface.Version;

		internal IGenericInterfaceData GenericInterface { get; }

		internal string Name { get; private set; }

		/// <summary>
		/// True only when both the type GUID and the version GUID are non-empty.
		/// </summary>
		internal bool ContainsInstructionGuids
		{
			get
			{
				if (TypeGuid != Guid.Empty)
				{
					return VersionGuid != Guid.Empty;
				}
				return false;
			}
		}

		internal InstructionBaseData(IGenericInterfaceData genericInterfaceData, string name)
		{
			GenericInterface = genericInterfaceData;
			Name = name;
		}
	}
}
