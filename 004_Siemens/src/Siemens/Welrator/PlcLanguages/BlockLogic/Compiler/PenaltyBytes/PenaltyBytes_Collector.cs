using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.InstructionSubstitution;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ids;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using PlusOperator = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PenaltyBytes
{
	/// <summary>
	/// Helper class that find the penalty bytes of a statement list
	/// </summary>
	class Collector
	{
		private IProvider m_Provider;
		private HashSet<uint> m_RIDs;
		/// <summary>
		/// Fixed cost added once for each statement that carries a type id.
		/// </summary>
		const uint c_INSTRUCTION_PENALTY = 8;

		public Collector(IProvider provider)
		{
			if (provider == null)
			{
				throw new ArgumentNullException("provider");
			}
			m_Provider = provider;
			m_RIDs = new HashSet<uint>();
		}

		public uint PenaltyBytes { get; private set; }

		public void Read(IEnumerable<IBaseStatement> stmts)
		{
			if (stmts == null)
			{
				throw new ArgumentNullException("stmts");
			}
			foreach (IBaseStatement bs in stmts)
			{
				IPlusStatement ps = bs as IPlusStatement;
				if (ps == null)
				{
					throw new BlockLogicException("Expect only plus statements");
				}
				Read(ps);
			}
		}

		/// <summary>
		/// Only FormatString and the dynamic-offset string set take part. Each adds the instruction
		/// cost, and each distinct id adds its own bytes only once.
		/// </summary>
		private void Read(IPlusStatement pstmt)
		{
			IConstant ridConstant = null;
			switch (pstmt.Operation)
			{
				case PlusOperator.FormatString:
					ridConstant = pstmt.Operands[1].Operand as IConstant;
					break;
				case PlusOperator.SetStringAndWStringStringWStringDynOff:
					ridConstant = pstmt.Operands[0].Operand as IConstant;
					break;
				default:
					return; // Not a statement with ridConstant
			}

			// Increment penalty bytes for instruction
			PenaltyBytes += c_INSTRUCTION_PENALTY;

			if (ridConstant == null)
			{
				if (pstmt.Operation != PlusOperator.FormatString)
				{
					throw new BlockLogicException("Expect only constants as id operand");
				}

				// A FormatString whose id is not a constant counts only the instruction cost; any
				// other operation needs a constant id.
				return; // We do not want count format string twice as penalty bytes include pointer to format string which is part of MC7p
			}
			uint rid = ridConstant.ConstantValue.DwordVal;
			// Ids already counted add nothing more; for example, two FormatStrings with the same
			// id give 8 + 8 + the id's bytes.
			if (m_RIDs.Contains(rid))
			{
				return;
			}
			m_RIDs.Add(rid);
			uint bytes = m_Provider.GetFor(rid);
			PenaltyBytes += bytes;
		}
	}

	/// <summary>
	/// Provides the penalty bytes (of a BRIVOBEX variable) for a RID's id.
	/// </summary>
	class Provider : IProvider
	{
		private readonly IIdentManagerExternal m_IM;
		private IDictionary<uint, uint> m_Cache;

		public Provider(IIdentManagerExternal im)
		{
			if (im == null)
			{
				throw new ArgumentNullException("im");
			}
			m_IM = im;
		}

		private void AddPenaltyBytes(IIdent ident, uint rid)
		{
			uint bytes = 0;

			if (ident is ITypeOperand)
			{
				IMemberDataView mdv = (ident as ITypeOperand).GetMemberDataView();
				if (mdv == null)
				{
					return;
				}
				bytes = mdv.BlockMemoryLayout.PenaltyBytes;
			}
			else if (ident is ISimaticStorage)
			{
				IMember root = (ident as ISimaticStorage).GetMember();
				IMemoryLayout mlay = root == null ? null : root.MemoryLayout;
				if (mlay == null || mlay.Member == null)
				{
					return;
				}

				bytes = mlay.Member.PenaltyBytes;
			}

			// If an id maps to several idents, the largest penalty is kept.
			if (!m_Cache.ContainsKey(rid))
			{
				m_Cache.Add(rid, bytes);
			}
			else if (m_Cache[rid] <= bytes)
			{
				m_Cache[rid] = bytes;
			}
		}
        
		private void FillCacheForSimple()
		{
			Array array = Enum.GetValues(typeof(TypeClass));
			foreach (TypeClass typeClass in array)
			{
				if (typeClass.IsStruct())
				{
					continue;
				}

				// Simple types get fixed costs: 8 bytes for the id from GetRId(false) and 16 for
				// the id from GetRId(true).
				int id = typeClass.GetRId(false);
				if (RId2.Undef != (RId2)id)
				{
					m_Cache.Add((uint)id, 8);
				}
				int jd = typeClass.GetRId(true);
				if (RId2.Undef != (RId2)jd)
				{
					m_Cache.Add((uint)jd, 16);
				}
			}
		}

		private void CreateCache()
		{
			// Built lazily on the first GetFor call; simple-type entries go in first so interface
			// idents can only raise them, never lower them.
			m_Cache = new Automation.Basics.Collections.Generic.PEDictionary<uint, uint>();

			// RIDs of simple types are not stored in the interface, so fill them manually
			FillCacheForSimple();

			// Get all RIDs defined in the code component.
			IEnumerable<IIdent> rids =
				m_IM.GetIdentsByType(typeof(IOperand), true, IdentSearchMode.Existing);
			foreach (IIdent ident in rids)
			{
				uint rid = (ident as IOperand).Type.Rid;
				AddPenaltyBytes(ident, rid);
			}
		}

		/// <summary>
		/// Gets the penalty byte count for the data identified by a RID.
		/// </summary>
		/// <param name="rid">The runtime ID</param>
		/// <returns>The number of penalty bytes</returns>
		/// <exception cref="BlockLogicException">Thrown if penalty bytes cannot be found for the RID</exception>
		public uint GetFor(uint rid)
		{
			if (m_Cache == null)
			{
				CreateCache();
			}
			uint result;
			if (m_Cache.TryGetValue(rid, out result))
			{
				return result;
			}
			// An id that neither simple types nor the code component's operands produced causes a
			// throw instead of a zero penalty.
			throw new BlockLogicException("Penalty bytes for RID(" + rid.ToString() + ") not found");
		}
	}
}
