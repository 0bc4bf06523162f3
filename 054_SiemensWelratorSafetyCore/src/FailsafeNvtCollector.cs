/*
 * Collects records of named value types used by failsafe blocks, either for one block or for every
 * used block of a CPU. Only blocks whose extension is an IFPlainBlock are examined; any other
 * block yields an empty list. For such a block an ident manager is registered and shared by four
 * lazy queries: constants that resolve to named values, named value type idents, and global-access
 * and interface-access wrappers whose member is an NVT with a string value. Each query goes
 * through GetIdentWrappers, and the CPU overload simply concatenates the per-block lists, so
 * repeats across blocks are kept.
 */
namespace Siemens.Welrator.Safety.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.Common.Idents;
	using Siemens.Welrator.Safety.Interface.Extensions;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
	using IUnknownIdentWrapper = global::Siemens.Welrator.Safety.Interface.Common.Idents.IUnknownIdentWrapper;

	public class FailsafeNvtCollector : IFailsafeNvtCollector
	{
		#region IFailsafeNvtCollector Members

		public IList<FailsafeNvtData> GetAllUsedNvts(IFBlock fBlock)
		{
			if (fBlock == null) throw new ArgumentNullException(nameof(fBlock));

			IList<FailsafeNvtData> nvts = new List<FailsafeNvtData>();

			var fBlockExtension = fBlock.GetFBlockExtension<IFBlockExtension>();
			if (fBlockExtension is IFPlainBlock)
			{
				// The private helpers are lazy iterators, so each AddRange must enumerate them
				// here, before the using block disposes the manager they query.
				using(IFailsafeIdentManager failsafeIdentManager = fBlock.RegisterIdentManager(false))
				{
					nvts.AddRange(GetLocallyUsedNamedValues(fBlock, failsafeIdentManager));
					nvts.AddRange(GetLocallyUsedNamedValueTypes(fBlock, failsafeIdentManager));

					// Get NamedValueTypes used by UcDBs
					nvts.AddRange(GetUsedNamedValueTypesFrom<IGlobalAccessWrapper>(typeof(IGlobalAccess), fBlock, failsafeIdentManager));

					// Get NamedValueTypes used by UcUDTs
					nvts.AddRange(GetUsedNamedValueTypesFrom<IInterfaceAccessWrapper>(typeof(IInterfaceAccess), fBlock, failsafeIdentManager));
				}
			}

			return nvts;
		}

		/// <summary>
		/// Results are appended in the order the CPU's FailsafeProgram lists its used blocks, with
		/// no merging of equal types.
		/// </summary>
		public IList<FailsafeNvtData> GetAllUsedNvts(IFCpu cpu)
		{
			if (cpu == null) throw new ArgumentNullException(nameof(cpu));

			IList<FailsafeNvtData> nvts = new List<FailsafeNvtData>();

			IEnumerable<IFBlock> fBlocks = cpu.FailsafeProgram.UsedFBlocks;
			foreach (IFBlock fBlock in fBlocks)
			{
				var fBlockExtension = fBlock.GetFBlockExtension<IFBlockExtension>();

				// Non-plain blocks are skipped, so they add nothing to the list.
				if (fBlockExtension is IFPlainBlock)
					nvts.AddRange(GetAllUsedNvts(fBlock));
			}

			return nvts;
		}

		#endregion

		#region Private Methods

		private IEnumerable<FailsafeNvtData> GetLocallyUsedNamedValues(IFBlock fBlock, IFailsafeIdentManager failsafeIdentManager)
		{
			var constants = GetIdentWrappers<IConstantWrapper>(typeof(IConstant), failsafeIdentManager);
			foreach (IConstantWrapper cw in constants)
			{
				// Constants whose ident is not a named value ident, or whose named value is null,
				// are left out.
				if (cw.IecplIdent is INamedValueIdent namedValueIdent && namedValueIdent.GetNamedValue() != null)
					yield return new FailsafeNvtData(namedValueIdent.GetNamedValue(), fBlock);
			}
		}

		private IEnumerable<FailsafeNvtData> GetLocallyUsedNamedValueTypes(IFBlock fBlock, IFailsafeIdentManager failsafeIdentManager)
		{
			var unknownIdentWrappers = GetIdentWrappers<IUnknownIdentWrapper>(typeof(INamedValueTypeIdent), failsafeIdentManager);
			foreach (IUnknownIdentWrapper uiw in unknownIdentWrappers)
			{
				// Idents that are not named value type idents, or that have no named value type,
				// are left out.
				if (uiw.IecplIdent is INamedValueTypeIdent namedValueTypeIdent && namedValueTypeIdent.GetNamedValueType() != null)
					yield return new FailsafeNvtData(namedValueTypeIdent.GetNamedValueType(), fBlock);
			}
		}

		/// <summary>
		/// Yields the type together with the member's string value, so these records always have
		/// HasValue set but never HasValueName.
		/// </summary>
		private IEnumerable<FailsafeNvtData> GetUsedNamedValueTypesFrom<TIdentWrapper>(Type identType, IFBlock fBlock, IFailsafeIdentManager failsafeIdentManager) where TIdentWrapper : IIdentWrapper
		{
			var usedIdentWrappersWithNvtMembers = GetIdentWrappers<TIdentWrapper>(identType, failsafeIdentManager)
				.Where(identWrapper => identWrapper.Member.IsNvt);

			foreach (TIdentWrapper identWrapper in usedIdentWrappersWithNvtMembers)
			{
				INamedValueType namedValueType = identWrapper.Member?.TypeData?.TryGetNamedValueType();
				// Members whose type data gives no named value type, or whose TryGetValue fails,
				// produce no record.
				if (namedValueType != null && identWrapper.Member.TryGetValue(out string faultInjection))
					yield return new FailsafeNvtData(namedValueType, faultInjection, fBlock);
			}
		}

		private IEnumerable<TIdentWrapper> GetIdentWrappers<TIdentWrapper>(Type identType, IFailsafeIdentManager failsafeIdentManager)
			where TIdentWrapper : IIdentWrapper
		{
			// OfType drops every ident returned for identType that is not of the requested wrapper
			// type.
			return failsafeIdentManager.GetIdentsByType(identType, true, IdentManagerConstants.DefaultIdentSearchMode).OfType<TIdentWrapper>();
		}

		#endregion
	}
}
