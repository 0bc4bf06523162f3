/*
 * Builds supervision fingerprint data sources after checking that the configuration's root and sub
 * level pair is one this factory accepts. CreateDataSource first requires the raw object to be an
 * ICoreObject. It then checks the levels against the constants below. Only then does it pass the
 * core object and the inherited WorkingContext to a new SupervisionFingerprintDataSource. A
 * rejected input surfaces as an InvalidOperationException, not as a not-supported result.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Supervision
{
	public class SupervisionFingerprintDataSourceFactory : DlcBase, IFingerprintDataSourceFactory
	{
		// PPJ 4.5 Supervision features
		internal const string s_CodeBlockRootLevel = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData";
		internal const string s_DataBlockRootLevel = "Siemens.Welrator.Lang.Model.Blocks.DataBlockData";
		internal const string s_TagTableRootLevel = "Siemens.Automation.DomainModel.EAMTZTagTableData";
		internal const string s_UdtRootLevel = "Siemens.Welrator.Lang.Model.Blocks.UserTypeData";

		/// <summary>
		/// Sub levels accepted under the code block root. Contains compares strings exactly and
		/// case-sensitively, so "fb" or a null sub level is rejected.
		/// </summary>
		private static readonly string[] s_CodeBlockSubLevels = { "FB", "FB.Safety" };
		private static readonly string[] s_UdtSubLevels = { "UDT" };

		public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData,
			IFingerprintComputationContext computationContext)
		{
			ICoreObject coreObject = CheckAndReturnBlockCoreObjectFromRawObject(configurationData.RawObject);
			CheckIfConfigurationDataIsValid(configurationData, coreObject);
			return new SupervisionFingerprintDataSource(coreObject, WorkingContext);
		}

		private ICoreObject CheckAndReturnBlockCoreObjectFromRawObject(object rawObject)
		{
			return (rawObject as ICoreObject) ??
			       throw new InvalidOperationException("rawObject is no ICoreObject");
		}

		private void CheckIfConfigurationDataIsValid(ConfigurationData configurationData, ICoreObject coreObject)
		{
			// Code block and UDT roots also need a listed sub level, and data block and tag table
			// roots accept any sub level. Other roots fall to the default branch, which passes
			// only data block objects. Example: root CodeBlockData with sub level "FB.Safety"
			// returns, while the same root with "FC" throws.
			switch (configurationData.Levels.Root)
			{
				case s_CodeBlockRootLevel:
					if (!s_CodeBlockSubLevels.Contains(configurationData.Levels.SubLevel))
					{
						throw new InvalidOperationException(
							"ProDiagBlockFingerprintDataSourceFactory must not be used for root level 'CodeBlock' and the passed subLevel. Passed subLevel is: " +
							configurationData.Levels.SubLevel);
					}
					return; // configationData is Ok
				case s_UdtRootLevel:
					if (!s_UdtSubLevels.Contains(configurationData.Levels.SubLevel))
					{
						throw new InvalidOperationException(
							"ProDiagBlockFingerprintDataSourceFactory must not be used for root level 'UDT' and the passed subLevel. Passed subLevel is: " +
							configurationData.Levels.SubLevel);
					}
					return; // configationData is Ok
				case s_DataBlockRootLevel:
				case s_TagTableRootLevel:
					return; // configationData is Ok
				default:
				{
					if (coreObject.IsTypeOf(typeof(DataBlockData)))
					{
						return;
					}

					throw new InvalidOperationException(
						"ProDiagBlockFingerprintDataSourceFactory must not be used for the passed root level: " +
						$"{configurationData.Levels.Root} ");
				}
			}
		}
	}
}
