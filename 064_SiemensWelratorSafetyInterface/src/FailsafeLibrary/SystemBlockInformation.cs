/*
 * Describes a system block by CPU, selector string and block number, created only through static
 * factories that fix the selector. Identity and equality chain through the named base and add the
 * selector; the compiler type is carried but never compared or hashed.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class SystemBlockInformation : NamedBlockInformationBase
	{
		/// <summary>
		/// The constructor is private, so each instance comes from a factory; a factory that passes
		/// no compiler name gets the FEngine default.
		/// </summary>
		private SystemBlockInformation(IFCpu fCpu, string selectorString, int blockNumber,
			string typeOfCompiler = "Siemens.Welrator.FPlus.FEngine")
		{
			FCpu = fCpu;
			SelectorString = selectorString;
			BlockNumber = blockNumber;
			TypeOfCompiler = typeOfCompiler;
		}

		public static SystemBlockInformation CreateCtrl1SystemBlockInformation(IFCpu fCpu, int blockNumber) =>
			new SystemBlockInformation(fCpu, "F_CTRL_1", blockNumber);

		public static SystemBlockInformation CreateCtrl2SystemBlockInformation(IFCpu fCpu, int blockNumber) =>
			new SystemBlockInformation(fCpu, "F_CTRL_2", blockNumber);

		public static SystemBlockInformation CreateCtrlDSystemBlockInformation(IFCpu fCpu, int blockNumber) =>
			new SystemBlockInformation(fCpu, "F_CTRL_D", blockNumber);

		public static SystemBlockInformation CreateCtrlRtSystemBlockInformation(IFCpu fCpu, int blockNumber ) =>
			new SystemBlockInformation(fCpu, "F_CTRL_RT", blockNumber);

		public static SystemBlockInformation CreateFEtLiSystemBlockInformation(IFCpu fCpu, int blockNumber) =>
			new SystemBlockInformation(fCpu, "F_ET_LI", blockNumber);

		public static SystemBlockInformation CreateCtrlSmSystemBlockInformation(IFCpu fCpu, int blockNumber) =>
			new SystemBlockInformation(fCpu, "F_CTRL_SM", blockNumber);

		public static SystemBlockInformation CreateCtrlBaseIdSystemBlockInformation(IFCpu fCpu, int blockNumber ) =>
			new SystemBlockInformation(fCpu, "F_CTRL_BASEID", blockNumber);

		/// <summary>
		/// The only fixed factory that names another compiler type; its selector hashes and
		/// compares like any other.
		/// </summary>
		public static SystemBlockInformation CreateGlobalContextAdaptionBlockInformation(IFCpu fCpu, int blockNumber ) =>
			new SystemBlockInformation(fCpu, "F_JL_CORR", blockNumber, "Siemens.Welrator.IECPL");

		/// <summary>
		/// Open factory for selectors not covered above. The selector is not checked here, so a
		/// null or empty one shows up only through HasAllRequiredData.
		/// </summary>
		public static SystemBlockInformation CreateSystemBlockInformation(IFCpu fCpu, 
			string blockIdentifer, int blockNumber, string typeOfCompiler = "Siemens.Welrator.FPlus.FEngine") =>
			new SystemBlockInformation(fCpu, blockIdentifer, blockNumber, typeOfCompiler);

		/// <summary>
		/// Replaces the base chain instead of extending it: the block number is not checked, so a
		/// negative number still counts as complete.
		/// </summary>
		public override bool HasAllRequiredData() =>
			this.FCpu != null && !string.IsNullOrEmpty(this.SelectorString);

		public string SelectorString { get; }
		public string TypeOfCompiler { get; }

		internal override int GetIdentificator() => base.GetIdentificator()  ^ SelectorString.GetHashCode();

		protected override bool ObjectEquals(LibElementInformationBase other) =>
			base.ObjectEquals(other) && this.GetToCompare<SystemBlockInformation>(other).SelectorString.Equals(this.SelectorString);
	}
}
