using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Shared;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Printing.Resources;
using static Siemens.Welrator.Safety.Printing.BasicPrintContent;

namespace Siemens.Welrator.Safety.Printing
{
	/// <summary>
	/// Represents the general information print structure.
	/// </summary>
	internal class StructureGeneralInfo : Structure
	{
		/// <inheritdoc />
		protected override String GetContentPrefix()
		{
			// This prefix scopes the content item ids and routing keys of this chapter, so that
			// they stay apart from those of other chapters.
			return "_1_GeneralInfo";
		}

		/// <inheritdoc />
		protected override void InitStructure()
		{
			// The order in which child nodes are added to RootNode fixes their routing indexes:
			// identification is 0, current compilation 1, used versions 2, protection 3 and safety
			// notes 4. The layout keys such as "1 3" and "4 0" depend on that order, so reordering
			// these calls breaks the layout.
			this.RootNode = this.CreatePrintNode("Root");
			this.RootNode.Add(this.CreatePrintElementWithKey(Master.SectionHeader_GeneralInfo));

			IPrintNode printNodeSafetyProgramIdentification = this.CreatePrintNode("SafetyProgramIdentification");
			this.RootNode.AddPrintNode(printNodeSafetyProgramIdentification);
			printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKey(Master.GeneralInfo_SafetyProgramIdentification));

			IFailsafePrintDataEngine failsafePrintDataEngine = ComponentProvider.FailsafePrintDataEngine;
			IFailsafePrintDataGeneral printDataGeneral = failsafePrintDataEngine.GeneralData;

			// The signature rows must be added right after the identification header, because the
			// layout reads them as "0 1" to "0 4".
			this.GetSignaturesOfClassicOrPlusPlcAndPrintNodeSafetyProgramIdentification(printNodeSafetyProgramIdentification, printDataGeneral);

			IPrintNode printNodeCurrentCompilation = this.CreatePrintNode("CurrentCompilation");
			this.RootNode.AddPrintNode(printNodeCurrentCompilation);
			printNodeCurrentCompilation.Add(this.CreatePrintElementWithKey(Master.GeneralInfo_CurrentCompilation));
			printNodeCurrentCompilation.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_SafetyProgramState, this.GetSafetyProgramStatus()));
			printNodeCurrentCompilation.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_CompilationTime, this.GetCompilationTime(printDataGeneral)));

			// Only a classic CPU gets the extra "1 3" row. The description and value writers test
			// the same flag, so the table keeps the same number of cells.
			if (this.IsClassicCpu)
			{
				String safetyBlocksWithFAttribute = GetSignatureOverAllBlocksInBlockFolder(printDataGeneral);
				printNodeCurrentCompilation.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_SafetyBlocksWithFAttribute, safetyBlocksWithFAttribute));
			}

			String versionStep7 = failsafePrintDataEngine.Step7VersionOfLastCompile;
			String safetyVersion = ComponentProvider.SafetyVersionOfProgramString;
			// When this developer setting is active, both version strings print as a fixed
			// placeholder and the compile time prints as a fixed date (see GetCompilationTime).
			// This keeps the printout the same across builds.
			var developerSetting = WorkingContext.DlcManager.Load(Dlcs.DevSettingDispatch) as IFailsafeDevSetting;
			if (developerSetting != null)
			{
				if (developerSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintSafetyVersionStep7))
				{
					// safetyVersion is overwritten too, so the prototype safety note added later
					// shows the placeholder as well.
					versionStep7 = safetyVersion = "VXX";
				}
			}

			IPrintNode failsafeProgramHardwarePrintNode = ComponentProvider.FailsafeHwcnPrintNode;

			this.AddUsedVersionNode(versionStep7, safetyVersion);
			this.AddProtectionNode(failsafeProgramHardwarePrintNode, printDataGeneral);
			// The safety notes node must exist before any SafetyNodesAddEntry call. Every entry is
			// added under routing key "4 0", which only resolves once this node has been added as
			// the fifth root child.
			this.AddSafetyNode();

			// An inconsistent program gets its note before the module checks, so that it is listed
			// first in the table.
			if (!printDataGeneral.IsProgramConsistent)
			{
				this.SafetyNodesAddEntry(Master.SafetyNotes_GeneralInformation, Master.SafetyNotes_NotConsistent, String.Empty);
			}

			// Module notes come before the hardware error note and the general hints, and the
			// table keeps the order in which entries were added.
			this.CheckModuleForClassicOrPlusCpu(failsafePrintDataEngine);
			this.PrintHardwareError(failsafeProgramHardwarePrintNode);

			this.AddSafetyNodesEntry(printDataGeneral, safetyVersion);
			this.ProductExtensionAddSafetyNotes();
		}

		/// <summary>
		/// Adds the safety notes provided by the product extensions to the safety notes node.
		/// </summary>
		private void ProductExtensionAddSafetyNotes()
		{
		    // The extension table may be absent or empty, and then no extension notes are added.
		    if (ComponentProvider?.ExtensionDataTable == null || !ComponentProvider.ExtensionDataTable.Any())
		    {
		        return;
		    }

		    foreach (var extension in ComponentProvider.ExtensionDataTable)
		    {
		        // Entries that are not a string-to-object dictionary, or that have no
		        // "SafetyNotes" key, are skipped silently.
		        if (!(extension.Value is Dictionary<String, Object> extensionInformation) || !extensionInformation.ContainsKey("SafetyNotes"))
		        {
		            continue;
		        }

		        // The value must be exactly a List of string dictionaries. Any other collection
		        // type is skipped.
		        if (!(extensionInformation["SafetyNotes"] is List<Dictionary<String, String>> safetyNotes))
		        {
		            continue;
		        }

		        foreach (var safetyNote in safetyNotes)
		        {
		            // "Info" is optional and defaults to empty. "Location" and "Note" are read
		            // with the indexer, so a note missing either key throws KeyNotFoundException.
		            var info = safetyNote.TryGetValue("Info", out var infoText) ? infoText : "";
		            this.SafetyNodesAddEntry(safetyNote["Location"], safetyNote["Note"], info);
		        }
		    }
		}

		/// <inheritdoc />
		protected override void LayoutStructure(IClientContentDocument clientContentDocument)
		{
		    // With no target document, nothing is written.
		    if (clientContentDocument == null)
		    {
		        return;
		    }

		    ClientContentItem headerContent = GetHeader1(this.GetKey("0"));

		    clientContentDocument.AddClientContentItem(headerContent);

		    var xwGeneralInfo = clientContentDocument.CreateClientContentItem(this.GetContentItemId("GeneralInfo"));

		    // The general info is one key/value table. Its column descriptions and its single
		    // value row must list the same routing keys in the same order.
		    WriteSingleFragmentTable(xwGeneralInfo, IntendedLayout.KeyValue);
		    this.WriteGeneralInfoTableDescriptions(xwGeneralInfo);
		    this.WriteGeneralInfoTableValues(xwGeneralInfo);

		    xwGeneralInfo.WriteEndElement();
		    clientContentDocument.AddClientContentItem(xwGeneralInfo);

		    // The safety notes table is written only when at least one note exists besides its
		    // header row.
		    this.WriteSafetyNotesTable(clientContentDocument);
		}

	    /// <summary>
		/// Gets the conversion of time to FailSAfe format.
		/// </summary>
		///<param name="time">The time for conversion. </param>
		/// <returns>The string in failsafe format.</returns>
		public static String GetTimeInFailsafeFormat(DateTime time)
		{
		    // A time with unspecified kind is treated as local time, so ToLocalTime leaves it as
		    // it is and ToUniversalTime shifts it by the local offset.
		    if (time.Kind == DateTimeKind.Unspecified)
		    {
		        time = DateTime.SpecifyKind(time, DateTimeKind.Local);
		    }

		    DateTime utcTime = time.ToUniversalTime();
		    DateTime localTime = time.ToLocalTime();

		    // The offset is local minus UTC. For example, in UTC+05:30 it is 5 h 30 min.
		    TimeSpan offset = localTime - utcTime;
		    String timeZone = String.Empty;
		    // Hours and minutes are shown as absolute values after an explicit sign. An offset of
		    // -3 h 30 min gives "(UTC -3:30)" and zero gives "(UTC +0:00)".
		    if (offset.Ticks >= 0)
		    {
		        timeZone = String.Format("(UTC +{0}:{1:00})", Math.Abs(offset.Hours), Math.Abs(offset.Minutes));
		    }
		    else if (offset.Ticks < 0)
		    {
		        timeZone = String.Format("(UTC -{0}:{1:00})", Math.Abs(offset.Hours), Math.Abs(offset.Minutes));
		    }

		    // The date part uses the current culture's default DateTime format, followed by the
		    // zone, for example "<date time> (UTC +1:00)".
		    return String.Format("{0} {1}", localTime, timeZone);
		}

		/// <summary>
		/// Gets the signature from the last compile
		/// </summary>
		/// <param name="failsafePrintDataGeneral">The documentation data to get the signature from. </param>
		/// <returns>Returns Signature as string</returns>
		public static String GetSignatureFromLastCompile(IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
		    // Without print data the engine is taken as not initialised, and "??" is printed.
		    if (failsafePrintDataGeneral == null)
		    {
		        return "??";
		    }

		    return GetPrintSignatureFromInt(failsafePrintDataGeneral.SignatureFromLastCompile);
		}

		/// <summary>
		/// Gets the signature over all blocks in the block folder.
		/// </summary>
		/// <param name="failsafePrintDataGeneral">The documentation data to get the signature from.</param>
		/// <returns>Returns Signature as string</returns>
		public static String GetSignatureOverAllBlocksInBlockFolder(IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
		    if (failsafePrintDataGeneral == null)
		    {
		        return "??";
		    }

		    return GetPrintSignatureFromInt(failsafePrintDataGeneral.SignatureOverAllBlocksInBlockFolder);
		}

		/// <summary>
		/// Gets the plain functional overall signature.
		/// </summary>
		/// <param name="failsafePrintDataGeneral">
		/// The documentation data to get the plain functional signature from.
		/// </param>
		/// <returns>The plain functional signature.</returns>
		public static String GetPlainFunctionalOverallSignature(IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
			// The delegate reads the captured parameter rather than its own argument. A null
			// argument still yields "??" through the null check in
			// PlainFunctionalOverallSignature.
			return StructureGeneralInfo.PlainFunctionalOverallSignature(failsafePrintDataGeneral, failSafePrintData => failsafePrintDataGeneral.PlainFunctionalOverallSignature);
		}

		/// <summary>
		/// Determines whether the version a is greater than the version b.
		/// </summary>
		/// <param name="versionA">The version string the is used to compare a version with the b.</param>
		/// <param name="versionB">The version string the is used to compare a version with the a.</param>
		/// <returns>True if version string a is greater than b. False if version string b is greater than a.</returns>
		public static Boolean IsVersionGreaterThan(String versionA, String versionB)
		{
			return String.Compare(versionA, versionB, true, System.Globalization.CultureInfo.InvariantCulture) == 1;
		}

		/// <summary>
		/// Gets the FIO access version string of the F-CPU.
		/// </summary>
		/// <param name="fCpu">The F-CPU to check for.</param>
		/// <returns>The safety system version of the program settings, or <see cref="System.String.Empty"/> if there is no failsafe program.</returns>
		public static String GetFioAccessVersionString(IFCpu fCpu)
		{
			// A null CPU throws, but a CPU without a failsafe program returns an empty string.
			if (fCpu == null)
			{
				throw new ArgumentNullException("fCpu");
			}

			var fioAccessVersion = String.Empty;
			if (fCpu.FailsafeProgram != null)
			{
				fioAccessVersion = fCpu.FProgramSettings.SafetySystemVersion;
			}

			return fioAccessVersion;
		}

		/// <summary>
		/// Checks is module allows behavior after channelfault configuration and has the required hardware and software version.
		/// </summary>
		public static Boolean CanCheckBehaviourAfterChannelFaultPlus(IFModule fModule, IPrintNode modulePrintNode)
		{
		    // Modules from other vendors (DeviceOrigin not 0) are never checked for behavior after
		    // channel fault.
		    if (IsNoSiemensDevice(modulePrintNode))
		    {
		        return false;
		    }

		    var coverModule = fModule?.ModuleInformationExtension;
		    if (coverModule == null)
		    {
		        return false;
		    }

		    var fCoverModule = fModule.GetDriverConceptModule<ICoverModule>();
		    // This check applies only to modules with a driver instance block whose CRC seed is 0
		    // and not supported. CanCheckFPassivationPlus covers the other case, where the seed is
		    // 1 or supported.
		    return fCoverModule.HasUserRelevantInstance
		           && fCoverModule.UserRelevantInstance.Block != null
		           && fModule.ModuleInformationExtension.F_CRC_Seed == 0
		           && !fModule.ModuleInformationExtension.F_CRC_Seed_Supported;
		}

		/// <summary>
		/// Checks is module allows fpassivation and the required hardware and software version.
		/// </summary>
		public static Boolean CanCheckFPassivationPlus(IFModule fModule)
		{
		    if (fModule?.ModuleInformationExtension == null)
		    {
		        return false;
		    }

		    var fCover = fModule.GetDriverConceptModule<ICoverModule>();
		    // F-passivation is checked only when the driver instance block exists and the module
		    // uses CRC seed 1 or supports the seed.
		    return fCover.HasUserRelevantInstance
		           && fCover.UserRelevantInstance.Block != null
		           && (fModule.ModuleInformationExtension.F_CRC_Seed == 1
		           ||
		           fModule.ModuleInformationExtension.F_CRC_Seed_Supported);
		}

		/// <summary>
		/// Writes general table description.
		/// </summary>
		/// <param name="xwGeneralInfo">writer where xml should be generated to.</param>
		private void WriteGeneralInfoTableDescriptions(System.Xml.XmlWriter xwGeneralInfo)
		{
			xwGeneralInfo.WriteStartElement("RootColumns");

			// Each group opens with a column group element and closes with WriteEndElement. The
			// four groups must match the value cells in WriteGeneralInfoTableValues one for one.
			WriteColumnGroupDescription(xwGeneralInfo, this.GetKey("0 0"), true, true);
			WriteLeafColumnDescription(xwGeneralInfo, this.GetKey("0 1"), "10", "left", "mm", "true");
			// The three extra signature columns exist only for a Plus CPU, matching the four
			// signature rows added for it.
			if (this.IsPlusCpu)
			{
				this.WriteLeafColumnDescription(xwGeneralInfo, new[] { "0 2", "0 3", "0 4" }, "10", "left", "mm", "true");
			}

			xwGeneralInfo.WriteEndElement();

			WriteColumnGroupDescription(xwGeneralInfo, this.GetKey("1 0"), true, true);
			this.WriteLeafColumnDescription(xwGeneralInfo, new[] { "1 1", "1 2" }, "10", "left", "mm", "true");
			if (this.IsClassicCpu)
			{
				WriteLeafColumnDescription(xwGeneralInfo, this.GetKey("1 3"), "10", "left", "mm", "true");
			}

			xwGeneralInfo.WriteEndElement();

			WriteColumnGroupDescription(xwGeneralInfo, this.GetKey("2 0"), true, true);
			this.WriteLeafColumnDescription(xwGeneralInfo, new[] { "2 1", "2 2" }, "10", "left", "mm", "true");
			xwGeneralInfo.WriteEndElement();

			WriteColumnGroupDescription(xwGeneralInfo, this.GetKey("3 0"), true, true);
			// A Plus CPU has the extra access protection row "3 3", added in AddProtectionNode.
			String[] routingStrings = this.IsPlusCpu ? new[] { "3 1", "3 2", "3 3" } : new[] { "3 1", "3 2" };
			this.WriteLeafColumnDescription(xwGeneralInfo, routingStrings, "10", "left", "mm", "true");
			xwGeneralInfo.WriteEndElement();

			// This closes the RootColumns element opened at the top.
			xwGeneralInfo.WriteEndElement();
		}

		/// <summary>
		/// Writes general table values.
		/// </summary>
		/// <param name="xwGeneralInfo">writer where xml should be generated to.</param>
		private void WriteGeneralInfoTableValues(System.Xml.XmlWriter xwGeneralInfo)
		{
			xwGeneralInfo.WriteStartElement("LeafRow");

			// The value cells follow exactly the column order and conditions of
			// WriteGeneralInfoTableDescriptions. If the two get out of step, values land under the
			// wrong headings.
			WriteTextCellSimpleTextLine(xwGeneralInfo, this.GetValue("0 1"));
			if (this.IsPlusCpu)
			{
				this.WriteTextCellSimpleTextLine(xwGeneralInfo, new[] { "0 2", "0 3", "0 4" });
			}

			this.WriteTextCellSimpleTextLine(xwGeneralInfo, new[] { "1 1", "1 2" });
			if (this.IsClassicCpu)
			{
				WriteTextCellSimpleTextLine(xwGeneralInfo, this.GetValue("1 3"));
			}

			this.WriteTextCellSimpleTextLine(xwGeneralInfo, new[] { "2 1", "2 2" });
			String[] routingStrings = this.IsPlusCpu ? new[] { "3 1", "3 2", "3 3" } : new[] { "3 1", "3 2" };

			this.WriteTextCellSimpleTextLine(xwGeneralInfo, routingStrings);

			xwGeneralInfo.WriteEndElement();
		}

		/// <summary>
		/// Creates Safety notes for local data exceeding.
		/// </summary>
		private void CheckLocalDataMinimumClassic()
		{
			// Each runtime group with missing local data gets one note, labelled with its 1-based
			// position. The first group is shown as group 1.
			var runtimegroups = ComponentProvider.FailsafeData.GetRuntimegroupInfos(this.FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget));

			// Count and ElementAt enumerate the sequence again on each pass, so it is read several
			// times.
			for (Int32 index = 0; index < runtimegroups.Count(); index++)
			{
				Int32 localDataExceeding = runtimegroups.ElementAt(index).LocaldataMissing;
				if (localDataExceeding > 0)
				{
					this.SafetyNodesAddEntry(String.Format(Master.Global_RuntimegroupShortname, index + 1), Master.SafetyNotes_LocalDataExceed, localDataExceeding.ToString());
				}
			}
		}

		/// <summary>
		/// Check module in hardware but not in software.
		/// </summary>
		private Boolean CheckModuleInHardwareButNotInSoftwareClassic(List<IPrintNode> modulePrintNodes, IFailsafePrintDataEngine failsafePrintDataEngine)
		{
			// The method returns false if any assigned module has no driver in any runtime group.
			// The parameter check is then skipped.
			Boolean isCheckOkay = true;

			modulePrintNodes.ForEach(modulePrintNode =>
			{
				// Only modules regularly assigned to this CPU are checked, and other modules never
				// produce a note here.
				if (StructureHardwareConfiguration.IsModuleRegularlyAssignedToCpu(modulePrintNode))
				{
					var isFound = false;

					foreach (var runtimeGroup in failsafePrintDataEngine.Runtimegroups)
					{
						var usedDrivers = runtimeGroup.UsedDrivers;
						if (!usedDrivers.Any())
						{
							continue;
						}

						// Matching compares the module's F start address text with the driver's
						// logical address text. The loop stops at the first runtime group that
						// contains it.
						isFound = this.IsFoundPrintDataDriver(usedDrivers, modulePrintNode["FStartAddress"].Value);
						if (isFound)
						{
							break;
						}
					}

					if (!isFound)
					{
						isCheckOkay = false;
						this.AddEntryForNodes(modulePrintNode, Master.SafetyNotes_ModuleInHardwareButNotInSoftware);
					}
				}
			});
			return isCheckOkay;
		}

		/// <summary>
		/// Check module in software but not in hardware.
		/// </summary>
		private Boolean CheckModuleInSoftwareButNotInHardwareClassic()
		{
			Boolean isCheckOkay = true;
			IEnumerable<IFModule> failsafeModules = ComponentProvider.FailsafeData.GetModuleInfos(ComponentProvider.ControllerTarget);
			foreach (IFModule module in failsafeModules)
			{
				var isFound = false;
				// The logical address is compared as a string with each hardware node's F start
				// address. Invalid modules are never searched, so they are always reported as
				// missing from hardware.
				var logicalAddress = module.ModuleInformation.LogicalAdr.ToString();
				if (module.IsValid)
				{
					List<IPrintNode> modulePrintNodes = new List<IPrintNode>();
					// The hardware module list is rebuilt for every software module.
					StructureHardwareConfiguration.GetModulesDeep(ComponentProvider.FailsafeHwcnPrintNode, modulePrintNodes);
					foreach (IPrintNode modulePrintNode in modulePrintNodes)
					{
						var inputPeripheryLogicalAddress = this.GetValue(modulePrintNode["FStartAddress"]);
						if (logicalAddress == inputPeripheryLogicalAddress)
						{
							isFound = true;
							break;
						}
					}
				}

				if (!isFound)
				{
					isCheckOkay = false;
					this.SafetyNodesAddEntry(Master.SafetyNotes_HardwareConfiguration, String.Format(Master.SafetyNotes_ModuleInSoftwareButNotInHardware, logicalAddress), String.Empty);
				}
			}

			return isCheckOkay;
		}

		/// <summary>
		/// Check module parameter.
		/// </summary>
		private void CheckModuleParametersClassic(List<IPrintNode> modulePrintNodes, IFailsafePrintDataEngine failsafePrintDataEngine)
		{
			foreach (var modulePrintNode in modulePrintNodes)
			{
				if (!StructureHardwareConfiguration.IsModuleRegularlyAssignedToCpu(modulePrintNode))
				{
					continue;
				}

				// Without a matching driver, both the channel fault note and the monitoring time
				// note are added for the module.
				var hasPrintDataDriver = TryGetPrintDataDriverOfModulePrintNodeClassic(modulePrintNode, failsafePrintDataEngine, out var printDataDriver);
				if (!hasPrintDataDriver || !CheckBehaviorAfterChannelFaultClassic(modulePrintNode, printDataDriver))
				{
					// Modules from other vendors get no channel fault note but still get the
					// monitoring time check.
					if (!IsNoSiemensDevice(modulePrintNode))
					{
						this.AddEntryForNodes(modulePrintNode, Master.SafetyNotes_FModuleDriverIdbHasNotReceivedBehaviorAfterChannelFault);
					}
				}

				if (hasPrintDataDriver && CheckMonitoringTimeClassic(modulePrintNode, printDataDriver))
				{
					continue;
				}

				this.AddEntryForNodes(modulePrintNode, Master.Settings_FModuleDriverIdbHasNotReceivedMonitoringTime);
			}
		}

		/// <summary>
		/// Tries to get printdata driver of module printnode classic.
		/// </summary>
		/// <param name="printNode">The FHWCN printnode of the module.</param>
		/// <param name="failsafePrintDataEngine">The documentation engine for failsafe relevant data.</param>
		/// <param name="failsafePrintDataDriver">Out parameter for failsafe driver data.</param>
		/// <returns>True if found otherwise false.</returns>
		/// <exception cref="ArgumentNullException">Is thrown if the parameter 'failsafePrintDataEngine' is null.</exception>
		public static Boolean TryGetPrintDataDriverOfModulePrintNodeClassic(IPrintNode printNode, IFailsafePrintDataEngine failsafePrintDataEngine, out IFailsafePrintDataDriver failsafePrintDataDriver)
		{
			// A null engine throws, while a null node only yields false with a null driver.
			if (failsafePrintDataEngine == null)
			{
				throw new ArgumentNullException(nameof(failsafePrintDataEngine));
			}

			failsafePrintDataDriver = null;

			if (printNode == null)
			{
				return false;
			}

			foreach (var runtimeGroup in failsafePrintDataEngine.Runtimegroups)
			{
				foreach (var driver in runtimeGroup.UsedDrivers)
				{
					// The first driver in any runtime group whose logical address equals the F
					// start address wins.
					if (printNode["FStartAddress"].Value == driver.LogAddress)
					{
						failsafePrintDataDriver = driver;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks the behavior after channel fault for classic.
		/// </summary>
		/// <param name="printNode">The print node.</param>
		/// <param name="printDataDriver">The print data driver.</param>
		/// <returns>True if behavior after channel fault is the same, else false.</returns>
		public static Boolean CheckBehaviorAfterChannelFaultClassic(IPrintNode printNode, IFailsafePrintDataDriver printDataDriver)
		{
		    if (printNode == null || printDataDriver == null)
		    {
		        return false;
		    }

		    var hasBehaviorAfterChannelFault = printNode["BehaviorAfterChannelFault"] != null && printNode["BehaviorAfterChannelFault"].Object != null;
		    if (!hasBehaviorAfterChannelFault)
		    {
		        return false;
		    }

		    // The node value must parse as an integer, otherwise FormatException is thrown. A
		    // value of 1 must go with channel passivation and 0 with its absence.
		    var driverMBehaviorAfterChannelFault = Int32.Parse(printNode["BehaviorAfterChannelFault"].Object.ToString());
		    if ((printDataDriver.ChannelPassivation && driverMBehaviorAfterChannelFault == 1) ||
		        (!printDataDriver.ChannelPassivation && driverMBehaviorAfterChannelFault == 0))
		    {
		        return true;
		    }

		    return false;
		}

		/// <summary>
		/// Check monitoring time classic.
		/// </summary>
		/// <param name="printNode">Fhwcn printnode of the module</param>
		/// <param name="printDataDriver">The failsafe print data driver.</param>
		/// <returns>True if monitoring time is the same, else false.</returns>
		public static Boolean CheckMonitoringTimeClassic(IPrintNode printNode, IFailsafePrintDataDriver printDataDriver)
		{
		    if (printNode == null)
		    {
		        return false;
		    }

		    if (printDataDriver == null)
		    {
		        return false;
		    }

		    // The addresses must match before the times are compared. A driver for another address
		    // counts as a mismatch.
		    if (printNode["FStartAddress"].Value == printDataDriver.LogAddress)
		    {
		        String monitoringTime = StructureHardwareConfigurationClassic.TransformDriverMonitoringTimeToString_ForClassic(printDataDriver.MonitoringTime);
		        // "--" from the transform means the driver has no usable time, and it never
		        // matches, even if the node also shows "--".
		        if (monitoringTime != "--" && (monitoringTime == printNode["FMonitoringTime"].Value))
		        {
		            return true;
		        }
		    }

		    return false;
		}

		/// <summary>
		/// Try to get idb of module through printnode.
		/// </summary>
		/// <param name="printNodeModuleFhwcn">The FHWCN printnode of the module.</param>
		/// <param name="failsafeData">The failsafe data.</param>
		/// <param name="coController">The co controller.</param>
		/// <param name="idb">The idb of the module.</param>
		/// <returns>True if idb found, else false</returns>
		/// <exception cref="ArgumentNullException">The failsafeData is null.</exception>
		public static Boolean TryGetIdbOfModulePrintNodeClassic(IPrintNode printNodeModuleFhwcn, IFailsafeData failsafeData, ICoreObject coController, out IOfflineBlockBase idb)
		{
			// Null failsafe data throws, while a null node returns false.
			if (failsafeData == null)
			{
				throw new ArgumentNullException(nameof(failsafeData));
			}

			if (printNodeModuleFhwcn == null)
			{
				idb = null;
				return false;
			}

			var failsafeModules = failsafeData.GetModuleInfos(coController);
			var fhwcnStartAdress = printNodeModuleFhwcn["FStartAddress"];

			if (fhwcnStartAdress != null && fhwcnStartAdress.Value != null)
			{
				var startAdressFhmcn = fhwcnStartAdress.Value;
				foreach (var failsafeInfo in failsafeModules)
				{
					// The module must match by logical address text and be valid, and its instance
					// block must exist and be valid. The first such module is returned.
					if (failsafeInfo.ModuleInformation.LogicalAdr.ToString() != startAdressFhmcn
					    || !failsafeInfo.IsValid
					    || !failsafeInfo.HasIdb
					    || !failsafeInfo.Idb.IsValid)
					{
						continue;
					}

					idb = failsafeInfo.Idb;
					return true;
				}
			}

			idb = null;
			return false;
		}

		/// <summary>
		/// Check if idb of module is used in fprogram.
		/// </summary>
		/// <param name="printNodeModuleFhwcn">The FHWCN printnode of the module.</param>
		/// <param name="failsafeData">The failsafe data.</param>
		/// <param name="failsafeDataInternal">The failsafe data internal.</param>
		/// <param name="coController">The co controller.</param>
		/// <returns>True if idb of module is used in fprogram.</returns>
		/// <exception cref="ArgumentNullException">The failsafeDataInternal is null.</exception>
		public static Boolean IsIdbOfModuleUsedInFProgram(IPrintNode printNodeModuleFhwcn, IFailsafeData failsafeData, IFailsafeDataInternal failsafeDataInternal, ICoreObject coController)
		{
			if (failsafeDataInternal == null)
			{
				throw new ArgumentNullException(nameof(failsafeDataInternal));
			}

			IOfflineBlockBase idb;
			if (TryGetIdbOfModulePrintNodeClassic(printNodeModuleFhwcn, failsafeData, coController, out idb))
			{
				var blocksUsedInRuntimegroups = failsafeDataInternal.BlockUsedInRuntimegroups(idb);

				// Any non-empty list of runtime groups counts as use in the F-program.
				if (!String.IsNullOrEmpty(blocksUsedInRuntimegroups) && blocksUsedInRuntimegroups.Split(',').Length > 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Check module in hardware but not in software.
		/// </summary>
		/// <param name="modulePrintNodes">The module print nodes of the CPU.</param>
		/// <returns>True if all modules were found, else false.</returns>
		private Boolean CheckModuleInHardwareButNotInSoftwarePlus(List<IPrintNode> modulePrintNodes)
		{
			Boolean isCheckOkay = true;

			foreach (var modulePrintNode in modulePrintNodes)
			{
				// The name is read for every node, so each node must carry a "Name" element.
				var moduleName = modulePrintNode["Name"].Value;
				var isFoundModuleAndNeedAFdriverIdb = StructureHardwareConfiguration.IsHardwareModuleIdbCapable(modulePrintNode);
				// Only modules that need a driver instance and are regularly assigned to the CPU
				// are checked.
				if (isFoundModuleAndNeedAFdriverIdb && StructureHardwareConfiguration.IsModuleRegularlyAssignedToCpu(modulePrintNode))
				{
					// The module passes only when the CPU object can be created, the module is
					// found for the node, and its instance block is used in the F-program. Failing
					// any of these gives a note.
					if (this.FailsafeObjectFactory.TryCreate<IFCpu>(ComponentProvider.ControllerTarget, out var fCpu)
					    && StructureHardwareConfiguration.TryFindModuleForPrintNode(modulePrintNode, fCpu, out var fModule)
					    && this.FindDriverConceptModuleByFModule(fModule))
					{
						continue;
					}

					isCheckOkay = false;
					this.SafetyNodesAddEntry(Master.SafetyNotes_HardwareConfiguration,
						String.Format(Master.SafetyNotes_ModuleInHardwareButNotInSoftware, moduleName), String.Empty);
				}
			}

			return isCheckOkay;
		}

		/// <summary>
		/// Check module in software but not in hardware.
		/// </summary>
		private Boolean CheckModuleInSoftwareButNotInHardwarePlus()
		{
			Boolean isCheckOkay = true;
			// An invalid or missing CPU yields true with no notes, so the parameter check still
			// runs.
			var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);
			if (fCpu != null && fCpu.IsValid)
			{
				var modules = fCpu.FModules;
				foreach (var module in modules)
				{
					var isFound = false;
					// The start address of the first address range is used only for the note text.
					var startAdress = module.AddressLogic.GetStartAddress(0).ByteAdr;
					// A module counts as present when a valid hardware print node is found for it.
					if (StructureHardwareConfiguration.FindValidPrintNodeForModule(module, ComponentProvider.FailsafeHwcnPrintNode) != null)
					{
						isFound = true;
					}

					if (!isFound)
					{
						isCheckOkay = false;
						this.SafetyNodesAddEntry(Master.SafetyNotes_HardwareConfiguration,
							String.Format(Master.SafetyNotes_ModuleInSoftwareButNotInHardware, startAdress), String.Empty);
					}
				}
			}

			return isCheckOkay;
		}

		/// <summary>
		/// Check module parameter.
		/// </summary>
		private void CheckModuleParametersPlus()
		{
			// Modules without a driver instance block or without a matching hardware node are
			// skipped. Only the presence checks report those.
			var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);
			if (fCpu != null && fCpu.IsValid)
			{
				var modules = fCpu.FModules;
				foreach (var module in modules)
				{
					var fCover = module.GetDriverConceptModule<ICoverModule>();
					if (fCover.HasUserRelevantInstance)
					{
						var fdriverIdb = fCover.UserRelevantInstance.Block;
						var modulePrintNode = StructureHardwareConfiguration.FindValidPrintNodeForModule(module, ComponentProvider.FailsafeHwcnPrintNode);
						if (fdriverIdb != null && modulePrintNode != null)
						{
							this.AddSafetyHardwareConfigNotes(modulePrintNode, fdriverIdb, module, fCpu);
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks behaviour after channelfault of failsafe module.
		/// </summary>
		public static Boolean CheckBehaviourAfterChannelFaultPlusForModule(IPrintNode printNode, IFModule fModule, String fioAccessVersionString)
		{
			if (fModule == null || fModule.ModuleInformationExtension == null)
			{
				return false;
			}

			var fModuleCoverModule = fModule.GetDriverConceptModule<ICoverModule>();
			if (fModuleCoverModule.HasUserRelevantInstance)
			{
				var driverIdb = fModuleCoverModule.UserRelevantInstance.Block;
				// A missing or empty behavior element counts as a mismatch. A non-integer value
				// throws FormatException.
				if (driverIdb != null && printNode != null && printNode["BehaviorAfterChannelFault"] != null && printNode["BehaviorAfterChannelFault"].Object != null)
				{
					var fhwcnFDriverBehavior = Int32.Parse((printNode["BehaviorAfterChannelFault"].Object).ToString());
					// The driver value and the hardware value are inverse encodings. Driver 0 must
					// pair with hardware 1, and driver 1 with hardware 0. Any other pairing, or a
					// failed read, is a mismatch.
					if (StructureHardwareConfigurationPlus.TryGetFengineBehaviorAfterChannelFaultPlus(driverIdb, fioAccessVersionString, out var fDriverBehavior)
					    && ((fDriverBehavior == 0 && fhwcnFDriverBehavior == 1) || ((fDriverBehavior == 1 && fhwcnFDriverBehavior == 0))))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks monitoring time of new module structure.
		/// </summary>
		public static Boolean CheckMonitoringTimePlus(IPrintNode printNode, IFBlock fBlock)
		{
			if (printNode == null)
			{
				throw new ArgumentNullException(nameof(printNode));
			}

			if (printNode["FMonitoringTime"] != null && printNode["FMonitoringTime"].Value != null)
			{
				// The hardware value carries a unit after a space, so only the first token is
				// parsed. For example, "150 ms" parses to 150.
				var splittedFhwcnMonitoringTime = printNode["FMonitoringTime"].Value.Split(' ');
				// Both times must parse, be greater than zero and be equal. A zero on either side
				// always counts as a mismatch.
				if (splittedFhwcnMonitoringTime.Length != 0
				    && int.TryParse(splittedFhwcnMonitoringTime[0], out var fhwcnMonitoringTime)
				    && StructureHardwareConfigurationPlus.TryGetFengineMonitoringTimePlus(fBlock, out int fDriverMonitoringTime)
				    && fhwcnMonitoringTime > 0
				    && fDriverMonitoringTime > 0
				    && fhwcnMonitoringTime == fDriverMonitoringTime)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks start address input of new module structure.
		/// </summary>
		/// <param name="printNode">Fhwcn Print Node.</param>
		/// <param name="fBlock">The FIO driver block of the module.</param>
		/// <returns>True if settings are correct, else false.</returns>
		public static Boolean CheckStartAddressInputPlus(IPrintNode printNode, IFBlock fBlock)
		{
			if (printNode == null)
			{
				throw new ArgumentNullException(nameof(printNode));
			}

			// Both input start addresses must parse, be zero or more and be equal. Zero is a valid
			// address here.
			if (printNode["FStartAddress"] != null
			    && printNode["FStartAddress"].Value != null
			    && Int32.TryParse(printNode["FStartAddress"].Value, out var fhwcnStartAdress)
			    && StructureHardwareConfigurationPlus.TryGetStartAddressInputPlus(fBlock, out int fDriverStartAdress)
			    && fhwcnStartAdress >= 0
			    && fDriverStartAdress >= 0
			    && fhwcnStartAdress == fDriverStartAdress)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks start address output of new module structure.
		/// </summary>
		/// <param name="printNode">Fhwcn Print Node.</param>
		/// <param name="fModule">The FIO module.</param>
		/// <returns>True if settings are correct, else false.</returns>
		public static Boolean CheckStartAddressOutputPlus(IPrintNode printNode, IFModule fModule)
		{
			if (printNode == null)
			{
				throw new ArgumentNullException(nameof(printNode));
			}

			// This is the same rule as for the input address, applied to the output start address
			// read from the module rather than from the block.
			if (printNode["FStartAddressOutput"] != null
			    && printNode["FStartAddressOutput"].Value != null
			    && Int32.TryParse(printNode["FStartAddressOutput"].Value, out var fhwcnStartAdress)
			    && StructureHardwareConfigurationPlus.TryGetStartAddressOutputPlus(fModule, out int fDriverStartAdress)
			    && fhwcnStartAdress >= 0
			    && fDriverStartAdress >= 0
			    && fhwcnStartAdress == fDriverStartAdress)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks hardware identifier of new module structure.
		/// </summary>
		/// <param name="printNode">Fhwcn Print Node.</param>
		/// <param name="fBlock">The FIO driver block of the module.</param>
		/// <returns>True if settings are correct, else false.</returns>
		public static Boolean CheckHardwareIdentifierPlus(IPrintNode printNode, IFBlock fBlock)
		{
			if (printNode == null)
			{
				throw new ArgumentNullException(nameof(printNode));
			}

			// Hardware identifiers must be unsigned, greater than zero and equal. An identifier of
			// 0 always counts as a mismatch.
			if (printNode["HardwareId"] != null
			    && printNode["HardwareId"].Value != null
			    && UInt32.TryParse(printNode["HardwareId"].Value, out var fhwcnHardwareIdentifier)
			    && StructureHardwareConfigurationPlus.TryGetHardwareIdentifierPlus(fBlock, out uint fDriverHardwareIdentifier)
			    && fhwcnHardwareIdentifier > 0
			    && fDriverHardwareIdentifier > 0
			    && fhwcnHardwareIdentifier == fDriverHardwareIdentifier)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks fpassivation of new module structure.
		/// </summary>
		/// <param name="printNode">Fhwcn Print Node.</param>
		/// <param name="fBlock">The FIO driver block of the module.</param>
		/// <returns>True if settings are correct, else false.</returns>
		public static Boolean CheckFPassivationPlus(IPrintNode printNode, IFBlock fBlock)
		{
			if (printNode == null)
			{
				throw new ArgumentNullException(nameof(printNode));
			}

			if (printNode["FPassivation"] != null
			    && printNode["FPassivation"].Value != null
			    && printNode["FPassivation"].Object != null
			    && printNode["FPassivation"].Object.GetType() == typeof(UInt32))
			{
				var hardwarePassivation = (UInt32)printNode["FPassivation"].Object;
				// Hardware 0 matches passivation off and 1 matches on. Any other hardware value
				// never matches.
				if (StructureHardwareConfigurationPlus.TryGetFPassivationPlus(fBlock, out bool softwarePassivation)
				    && ((hardwarePassivation == 0 && !softwarePassivation) ||
				        (hardwarePassivation == 1 && softwarePassivation)))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks crc seed of new module structure.
		/// </summary>
		/// <param name="printNode">Fhwcn Print Node.</param>
		/// <param name="fModule">The FIO module.</param>
		/// <param name="fioAccessVersion">The FIO access version of the CPU.</param>
		/// <returns>True if settings are correct, else false.</returns>
		public static Boolean CheckFCrcSeedPlus(IPrintNode printNode, IFModule fModule, String fioAccessVersion)
		{
			if (printNode == null)
			{
				throw new ArgumentNullException(nameof(printNode));
			}

			if (printNode["FCrcSeed"] != null && printNode["FCrcSeed"].Value != null && printNode["FCrcSeed"].Object is UInt32)
			{
				var hardwareFCrcSeed = (UInt32)printNode["FCrcSeed"].Object;
				if (StructureHardwareConfigurationPlus.TryGetFCrcSeedPlus(fModule, fioAccessVersion, out var softwareFCrcSeed))
				{
					// && binds tighter than ||, so this reads as (0 and false) or (1 and true).
					// Any other seed value is a mismatch.
					if (hardwareFCrcSeed == 0
					    && softwareFCrcSeed == false
					    || hardwareFCrcSeed == 1
					    && softwareFCrcSeed == true)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Add safetyNodes with 3 parameter entry.
		/// </summary>
		/// <param name="location">Location of the note.</param>
		/// <param name="notes">Notes as string.</param>
		/// <param name="additionalInfo">Additional info as string.</param>
		private void SafetyNodesAddEntry(String location, String notes, String additionalInfo = "")
		{
		    // Routing key "4 0" is the SafetyNotesContent node. Its element 0 holds the column
		    // titles, and notes follow it in the order added.
		    IPrintNode safetyNodesContent = this.GetNode("4 0");
		    // Each note is one row of three cells: location, note and additional info.
		    var controlMessageContent = new[] { location, notes, additionalInfo };
		    safetyNodesContent.Add(this.CreatePrintElementWithObject(controlMessageContent));
		}

		/// <summary>
		/// Adds the entry for nodes.
		/// </summary>
		/// <param name="printNode">The Printnode to access name.</param>
		/// <param name="notes">Notes for name.</param>
		private void AddEntryForNodes(IPrintNode printNode, String notes)
		{
			// The note text is a format string whose {0} receives the module name.
			var moduleName = printNode["Name"].Value;
			this.SafetyNodesAddEntry(Master.SafetyNotes_HardwareConfiguration, String.Format(notes, moduleName), String.Empty);
		}

		/// <summary>
		/// Gets the compilation time as a string or "??" if engine isn't initialized.
		/// </summary>
		/// <param name="failsafePrintDataGeneral">Print data of product extension</param>
		/// <returns>Returns compilation time string.</returns>
		private String GetCompilationTime(IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
		    if (failsafePrintDataGeneral == null)
		    {
		        return "??";
		    }

		    DateTime timestampLastCompile;
		    // Under the developer setting the time is fixed at 1970-01-01 with unspecified kind.
		    // It is therefore formatted as local time, and its zone suffix follows the machine's
		    // offset.
		    var developerSetting = WorkingContext.DlcManager.Load(Dlcs.DevSettingDispatch) as IFailsafeDevSetting;
		    if (developerSetting != null && developerSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintSafetyVersionStep7))
		    {
		        timestampLastCompile = new DateTime(1970, 1, 1, 0, 0, 0);
		    }
			else
		    {
		        timestampLastCompile = failsafePrintDataGeneral.TimestampLastCompile;
		    }

		    // DateTime.MinValue means no compile is recorded, and "--" is printed instead of a
		    // date.
		    if (timestampLastCompile == DateTime.MinValue)
		    {
		        return "--";
		    }

		    string compileTime = GetTimeInFailsafeFormat(timestampLastCompile);
		    return String.IsNullOrEmpty(compileTime)
		        ? "--"
		        : compileTime;
		}

		/// <summary>
		/// Gets the safety program protection.
		/// </summary>
		/// <param name="failsafePrintDataGeneral">Print data of product extension</param>
		/// <returns>Returns Safety program protection as string.</returns>
		private String GetSafetyProgramProtection(IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
		    if (failsafePrintDataGeneral == null)
		    {
		        return "??";
		    }

		    // Unhandled enum values print "??" rather than throwing.
		    switch (failsafePrintDataGeneral.FailsafeProgramProtectionState)
		    {
		        case FailsafeProgramProtectionState.Unknown:
		            return Master.GeneralInfo_ProgramPasswordProtectionUnknown;
		        case FailsafeProgramProtectionState.PasswordProtectionNo:
		            return Master.GeneralInfo_ProgramPasswordProtectionNo;
		        case FailsafeProgramProtectionState.PasswordProtectionYes:
		            return Master.GeneralInfo_ProgramPasswordProtectionYes;
		        case FailsafeProgramProtectionState.UmacProtectionYes:
		            return Master.GeneralInfo_ProgramUmacProtectionYes;
		        default:
		            return "??";
		    }
		}

		/// <summary>
		///  Gets harware config print AccessProtection info
		/// </summary>
		/// <param name="umacMode">User Store config AccessProtection Mode</param>
		/// <returns>AccessProtection info </returns>
		private String GetAccessProtectionNote(UmacMode umacMode)
		{
		    // Only the fully disabled mode points to the device setting. Every other mode uses the
		    // user management text.
		    if (umacMode == UmacMode.Disabled)
		    {
		        return String.Format(Master.GeneralInfo_AccessProtectionNote, Master.GeneralInfo_AccessProtectionNoteDevice);
		    }

		    return String.Format(Master.GeneralInfo_AccessProtectionNote, Master.GeneralInfo_AccessProtectionNoteUmac);
		}

		/// <summary>
		/// Gets the PLC protection as string.
		/// </summary>
		private String GetPlcProtection(IPrintNode printNodeFHwcn, IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
		    UmacMode umacMode = failsafePrintDataGeneral.UmacMode;

		    switch (umacMode)
		    {
		        // With access control fully disabled, the text comes from the hardware node's
		        // "PlcProtection" element, which must exist.
		        case UmacMode.Disabled:
		            return printNodeFHwcn["PlcProtection"].Value;
		        case UmacMode.UmacDisabled:
		            return Master.GeneralInfo_PlcProtectionStateUmacDisabled;
		        // Both missing-configuration and missing-certificate variants print the same text
		        // as their base mode.
		        case UmacMode.PerDevice:
		        case UmacMode.PerDeviceMissingConfiguration:
		        case UmacMode.PerDeviceMissingEnforceableCertificate:
		            return Master.GeneralInfo_PlcProtectionStateUmacIsEnabled;
		        case UmacMode.Fallback:
		        case UmacMode.FallbackMissingConfiguration:
		        case UmacMode.FallbackMissingEnforceableCertificate:
		            return Master.GeneralInfo_PlcProtectionStateUmacIsEnabledWithLegacy;
		        default:
		            // An unlisted mode prints an empty cell.
		            return String.Empty;
		    }
		}

		/// <summary>
		/// Writes the leaf row content of safety notes node.
		/// </summary>
		/// <param name="printNode">Print node</param>
		/// <param name="xw">xw result of content</param>
		private void SafetyNodesWriteLeafRowContent(IPrintNode printNode, System.Xml.XmlWriter xw)
		{
		    if (printNode == null)
		    {
		        return;
		    }

		    Int32 countNodes = Structure.GetElementCount(printNode);
		    // The loop starts at 1 to skip the column title element added by AddSafetyNode, which
		    // is written as column headings instead.
		    for (Int32 i = 1; i < countNodes; i++)
		    {
		        IPrintElement printElement = printNode.List[i];
		        xw.WriteStartElement("LeafRow");
		        WriteTextCellSimpleTextLine(xw, this.GetStringData(printElement, 0));
		        WriteTextCellSimpleTextLine(xw, this.GetStringData(printElement, 1));
		        WriteTextCellSimpleTextLine(xw, this.GetStringData(printElement, 2));
		        xw.WriteEndElement();
		    }
		}

		/// <summary>
		/// Gets the safety program state as string.
		/// </summary>
		/// <returns>Returns Safety program state as String.</returns>
		private String GetSafetyProgramState()
		{
		    // The most restrictive consistency state across the program decides the text.
		    FailsafeConsistencyState restrictiveConsistencyState = ComponentProvider.GetRestrictiveConsistencyState();
		    switch (restrictiveConsistencyState)
		    {
		        case FailsafeConsistencyState.Changed:
		            return Master.GeneralInfo_FailsafeConsistencyState_Changed;
		        case FailsafeConsistencyState.Consistent:
		            return Master.GeneralInfo_FailsafeConsistencyState_Consistent;
		        case FailsafeConsistencyState.Inconsistent:
		            return Master.GeneralInfo_FailsafeConsistencyState_Inconsistent;
		        case FailsafeConsistencyState.Unknown:
		            return Master.GeneralInfo_FailsafeConsistencyState_Unknown;
		        case FailsafeConsistencyState.ConsistentNoPassword:
		            return Master.GeneralInfo_FailsafeConsistencyState_ConsistentNoPassword;
		        case FailsafeConsistencyState.NoOnlineConnection:
		            return Master.GeneralInfo_FailsafeConsistencyState_NoOnlineConnection;
		        default:
		            return "??";
		    }
		}

		/// <summary>
		/// Determines whether module has no siemens device.
		/// </summary>
		/// <param name="modulePrintNode">The module print node.</param>
		/// <returns>True if module is no siemens device, else false.</returns>
		private static Boolean IsNoSiemensDevice(IPrintNode modulePrintNode)
		{
		    // Only an Int32 DeviceOrigin other than 0 marks another vendor. A missing element or
		    // another type is treated as Siemens.
		    return modulePrintNode != null
		           && modulePrintNode["DeviceOrigin"] != null
		           && modulePrintNode["DeviceOrigin"].Object is Int32
		           && (Int32)modulePrintNode["DeviceOrigin"].Object != 0;
		}

		/// <summary>
		/// Gets the signature as string or "??" if engine isn't initialized.
		/// </summary>
		/// <param name="failsafePrintDataGeneral">Print data of product extension</param>
		/// <param name="signature">The signature.</param>
		/// <returns>Returns a string representation for F-signature.</returns>
		private static String GetSignature(IFailsafePrintDataGeneral failsafePrintDataGeneral, UInt32 signature)
		{
			// The signature value is read by the caller before this call, so null print data still
			// throws at the call site. This method only handles the "??" fallback.
			return StructureGeneralInfo.PlainFunctionalOverallSignature(failsafePrintDataGeneral, failSafePrintData => signature);
		}

		/// <summary>
		/// generic version of plain functional overall signature
		/// </summary>
		/// <param name="failsafePrintDataGeneral">The documentation data to get the signature from.</param>
		/// <param name="funcSigExtractFunc">A delegate to get the F-Signature</param>
		/// <returns>The plain functional signature.</returns>
		private static String PlainFunctionalOverallSignature(IFailsafePrintDataGeneral failsafePrintDataGeneral, Func<IFailsafePrintDataGeneral, UInt32> funcSigExtractFunc)
		{
		    if (failsafePrintDataGeneral != null)
		    {
		        return GetPrintSignatureFromInt(funcSigExtractFunc(failsafePrintDataGeneral));
		    }

		    return "??";
		}

		/// <summary>
		/// Gets the print signature from an integer.
		/// </summary>
		/// <param name="signature">The signature as integer.</param>
		/// <returns>Formatted printable Signature.</returns>
		private static String GetPrintSignatureFromInt(UInt32 signature)
		{
		    // Zero means no signature and prints the no-signature text. Any other value prints as
		    // 8 hex digits.
		    return signature == 0
		        ? Master.NoSignature
		        : Converter.Get8digitHexStringFromSignature(signature);
		}

		/// <summary>
		/// Prints the hardware error.
		/// </summary>
		/// <param name="printNodeFhwcn">The print node of failsafe program hardware.</param>
		/// <exception cref="ArgumentNullException">The failsafeProgramHardwarePrintNode can not be null.</exception>
		private void PrintHardwareError(IPrintNode printNodeFhwcn)
		{
		    // A null hardware node throws, unlike most checks here, which return false.
		    if (printNodeFhwcn == null)
		    {
		        throw new ArgumentNullException(nameof(printNodeFhwcn));
		    }

		    var hardwareError = StructureHardwareConfiguration.GetPrintNodeError(printNodeFhwcn);

		    // Only the first error element is printed. A null value prints as "--".
		    if (GetElementCount(hardwareError) > 0)
		    {
		        var errorText = hardwareError.List[0];
		        if (errorText != null)
		        {
		            var textValue = errorText.Value ?? "--";
		            this.SafetyNodesAddEntry(Master.SafetyNotes_HardwareConfiguration, textValue);
		        }
		    }
		}

		/// <summary>
		/// Adds the safety nodes entry.
		/// </summary>
		/// <param name="printDataGeneral">The general product extension data</param>
		/// <param name="safetyVersion">The safety version</param>
		private void AddSafetyNodesEntry(IFailsafePrintDataGeneral printDataGeneral, string safetyVersion)
		{
		    // The prototype note lists the safety version itself as the note text under the used
		    // versions heading.
		    if (ComponentProvider.ProgramUsesUnreleasedLibraryBlocks)
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_GeneralInfo, Master.SafetyNotes_UnreleasedInstructions);
		    }

		    if (ComponentProvider.IsProgramCompiledWithSafetyPrototype)
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_UsedVersions, safetyVersion);
		    }

		    if (ComponentProvider.HavePrototypeKhpBlock)
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_KhpBlocks, Master.SafetyNotes_SafetyProgramUsesKhpPrototype);
		    }

		    // The reaction time hint is always added, so the safety notes table is never empty.
		    this.SafetyNodesAddEntry(Master.SectionHeader_GeneralInfo, Master.SafetyNotes_ReactionTime_Hint, Master.SafetyNotes_ReactionTime_AdditionalInfo);

		    if (this.UsesVariableDpDpId())
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_GeneralInfo, Master.SafetyNotes_VarDpDpIdFCommunication_Hint, Master.SafetyNotes_VarDpDpIdFCommunication_AdditionalInfo);
		    }

		    if (this.HasCustomerSpecificSettings)
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_GeneralInfo, Master.SafetyNotes_HasCustomerSpecificSettings_Hint, Master.SafetyNotes_HasCustomerSpecificSettings_AdditionalInfo);
		    }

		    // An empty set of software units joins to an empty string, and no note is added.
		    var runsInSuProgram = String.Join(",", printDataGeneral.FailsafeHostingSoftwareUnits);
		    if (!String.IsNullOrEmpty(runsInSuProgram))
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_GeneralInfo, Master.SafetyNotes_SafetyInSoftwareUnitsEnvironment, runsInSuProgram);
		    }

		    if (!String.IsNullOrEmpty(printDataGeneral.UsedCompileWorkflowAddIn))
		    {
		        this.SafetyNodesAddEntry(Master.SectionHeader_GeneralInfo, Master.SafetyNotes_CompileWorkflowAddIn, printDataGeneral.UsedCompileWorkflowAddIn);
		    }
		}

		/// <summary>
		/// Finds the driver concept module by fmodule.
		/// </summary>
		/// <param name="fModule">The driver concept module.</param>
		/// <returns>True if driver concept module found, else false.</returns>
		private Boolean FindDriverConceptModuleByFModule(IFModule fModule)
		{
		    if (fModule == null)
		    {
		        return false;
		    }

		    var fCover = fModule.GetDriverConceptModule<ICoverModule>();
		    // The instance must exist and its block must exist and be used in the F-program.
		    if (fCover.HasUserRelevantInstance && fCover.UserRelevantInstance.Block != null && fCover.UserRelevantInstance.Block.UsedInFProgram)
		    {
		        return true;
		    }

		    return false;
		}

		/// <summary>
		/// Checks classic or plus module.
		/// </summary>
		/// <param name="failsafePrintDataEngine"></param>
		private void CheckModuleForClassicOrPlusCpu(IFailsafePrintDataEngine failsafePrintDataEngine)
		{
		    // A CPU that is neither classic nor Plus gets no module checks.
		    if (this.IsClassicCpu)
		    {
		        this.CheckModulesForClassicCpu(failsafePrintDataEngine);
		    }
		    else if (this.IsPlusCpu)
		    {
		        this.CheckModulesForPlusCpu();
		    }
		}

		/// <summary>
		/// Checks modules for classic cpu.
		/// </summary>
		/// <param name="failsafePrintDataEngine"></param>
		private void CheckModulesForClassicCpu(IFailsafePrintDataEngine failsafePrintDataEngine)
		{
		    // The local data notes come first and are not affected by the later presence checks.
		    this.CheckLocalDataMinimumClassic();

		    List<IPrintNode> modulePrintNodes = new List<IPrintNode>();
		    StructureHardwareConfiguration.GetModulesDeep(ComponentProvider.FailsafeHwcnPrintNode, modulePrintNodes);

		    // && short-circuits here. If hardware modules are missing, the software-side check
		    // does not run and its notes do not appear. Parameter notes appear only when both
		    // pass.
		    if (this.CheckModuleInHardwareButNotInSoftwareClassic(modulePrintNodes, failsafePrintDataEngine)
		        && this.CheckModuleInSoftwareButNotInHardwareClassic())
		    {
		        this.CheckModuleParametersClassic(modulePrintNodes, failsafePrintDataEngine);
		    }
		}

		/// <summary>
		/// Checks modules for plus cpu.
		/// </summary>
		private void CheckModulesForPlusCpu()
		{
		    List<IPrintNode> modulePrintNodes = new List<IPrintNode>();
		    StructureHardwareConfiguration.GetModulesDeep(ComponentProvider.FailsafeHwcnPrintNode, modulePrintNodes);
		    // Same gating as for classic: parameter checks run only when no module is missing on
		    // either side.
		    if (this.CheckModuleInHardwareButNotInSoftwarePlus(modulePrintNodes)
		        && this.CheckModuleInSoftwareButNotInHardwarePlus())
		    {
		        this.CheckModuleParametersPlus();
		    }
		}

		/// <summary>
		/// Each parameter is checked on its own, so a module can collect several notes. Behavior
		/// after channel fault and F-passivation are checked only when their preconditions hold.
		/// </summary>
		private void AddSafetyHardwareConfigNotes(IPrintNode printNode, IFBlock fBlock, IFModule fModule, IFCpu fCpu)
		{
		    if (!CheckMonitoringTimePlus(printNode, fBlock))
		    {
		        this.AddEntryForNodes(printNode, Master.Settings_FModuleDriverIdbHasNotReceivedMonitoringTime);
		    }

		    if (CanCheckBehaviourAfterChannelFaultPlus(fModule, printNode) &&
		        !CheckBehaviourAfterChannelFaultPlusForModule(printNode, fModule, GetFioAccessVersionString(fCpu)))
		    {
		        this.AddEntryForNodes(printNode, Master.SafetyNotes_FModuleDriverIdbHasNotReceivedBehaviorAfterChannelFault);
		    }

		    if (!CheckStartAddressInputPlus(printNode, fBlock))
		    {
		        this.AddEntryForNodes(printNode, Master.Settings_FModuleDriverIdbHasNotReceivedStartAddress);
		    }

		    if (!CheckStartAddressOutputPlus(printNode, fModule))
		    {
		        this.AddEntryForNodes(printNode, Master.Settings_FModuleDriverIdbHasNotReceivedStartAddressOutput);
		    }

		    if (!CheckHardwareIdentifierPlus(printNode, fBlock))
		    {
		        this.AddEntryForNodes(printNode, Master.Settings_FModuleDriverIdbHasNotReceivedHardwareIdentifier);
		    }

		    if (CanCheckFPassivationPlus(fModule) &&
		        !CheckFPassivationPlus(printNode, fBlock))
		    {
		        this.AddEntryForNodes(printNode, Master.Settings_FModuleDriverIdbHasNotReceivedFPassivation);
		    }

		    if (!CheckFCrcSeedPlus(printNode, fModule, GetFioAccessVersionString(fCpu)))
		    {
		        this.AddEntryForNodes(printNode, Master.Settings_FModuleDriverIdbHasNotReceivedFCrcSeed);
		    }
		}

		/// <summary>
		/// A classic CPU shows one collective signature. A Plus CPU shows collective, software,
		/// hardware and communication address signatures, in the order expected by layout keys "0
		/// 1" to "0 4".
		/// </summary>
		private void GetSignaturesOfClassicOrPlusPlcAndPrintNodeSafetyProgramIdentification(IPrintNode printNodeSafetyProgramIdentification, IFailsafePrintDataGeneral printDataGeneral)
		{
		    if (this.IsClassicCpu)
		    {
		        // Output for CPU Classic
		        if (ComponentProvider.IsProgramCompiledWithSafetyPrototype)
		        {
		            // A program compiled with a safety prototype shows no signature and refers to
		            // the safety notes, where the prototype note is added.
		            printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_CollectiveSignature, Master.NoSignature + " " + Master.SeeSafetyNotes));
		        }
		        else
		        {
		            String collectiveSignatureText = GetSignatureFromLastCompile(printDataGeneral);
		            printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_CollectiveSignature, collectiveSignatureText));
		        }
		    }
		    else
		    {
		        // Output for CPU Plus
		        String collectiveSignatureText = GetSignature(printDataGeneral, printDataGeneral.PlainFunctionalOverallSignature);
		        // Each signature is read before the clearance check, so null print data throws
		        // here before "??" could apply.
		        String softwareFsignatureText = GetSignature(printDataGeneral, printDataGeneral.PlainFunctionalSoftwareSignature);
		        String hardwareFsignatureText = GetSignature(printDataGeneral, printDataGeneral.PlainFunctionalHardwareSignature);
		        String communicationAddressFsignatureText = GetSignature(printDataGeneral, printDataGeneral.CommunicationAddressSignature);

		        // When no clearance document can be made, all four signatures are replaced. The
		        // status row is marked inconsistent in the same case.
		        if (!ComponentProvider.CanGenerateClearanceDocument)
		        {
		            collectiveSignatureText = GenerateClearanceDocumentSignatureText();
		            softwareFsignatureText = GenerateClearanceDocumentSignatureText();
		            hardwareFsignatureText = GenerateClearanceDocumentSignatureText();
		            communicationAddressFsignatureText = GenerateClearanceDocumentSignatureText();
		        }

		        printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_CollectiveSignature, collectiveSignatureText));
		        printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKeyValue(Master.SoftwareFsignature, softwareFsignatureText));
		        printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKeyValue(Master.HardwareFsignature, hardwareFsignatureText));
		        printNodeSafetyProgramIdentification.Add(this.CreatePrintElementWithKeyValue(Master.CommunicationAddressFsignature, communicationAddressFsignatureText));
		    }
		}

		private Boolean HasCustomerSpecificSettings
		{
			get
			{
			    var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);
			    // The property is true only for a valid CPU that has at least one
			    // customer-specific setting.
			    return fCpu != null && fCpu.IsValid && fCpu.CustomerSpecificSettingsStorage.CustomerSpecificSettings.Any();
			}
		}

		private Boolean UsesVariableDpDpId()
		{
		    // A data set counts when any element with this exact, case-sensitive name has the
		    // value "True", as produced by Boolean.ToString.
		    const string varDpDpId = "DPDPID_DYNAMICALLYWIRED";

		    // Only a Plus CPU with PROFIBUS communication is examined. The matrix is fetched
		    // twice.
		    if (this.IsPlusCpu && ComponentProvider.FailsafePrintDataEngine.GetCpuComMatrix().HasProfibusCom())
		    {
		        return ComponentProvider.FailsafePrintDataEngine.GetCpuComMatrix().GetProfibusCom()
		            .SelectMany(dataSet => dataSet.ListComData.Where(t => t.Name.Equals(varDpDpId))).Any(comData => comData.Value == true.ToString());
		    }

		    return false;
		}

		private static String GenerateClearanceDocumentSignatureText()
		{
		    return Master.NoSignature + " " + Master.SeeSafetyNotes;
		}

		private Boolean IsFoundPrintDataDriver(List<IFailsafePrintDataDriver> printDataDrivers, String fhwcnStartAddress)
		{
			foreach (IFailsafePrintDataDriver printDataDriver in printDataDrivers)
			{
				// Addresses are compared as strings, so "10" and "010" do not match.
				String startAdressFhmcn = printDataDriver.LogAddress;
				if (fhwcnStartAddress == startAdressFhmcn)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Adds the used versions node.
		/// </summary>
		/// <param name="versionStep7">The STEP 7 version of the last compile.</param>
		/// <param name="safetyVersion">The safety version of the program.</param>
		private void AddUsedVersionNode(String versionStep7, String safetyVersion)
		{
		    // This becomes root child 2, and its rows feed layout keys "2 1" and "2 2".
		    IPrintNode printNodeUsedVersions = this.CreatePrintNode("UsedVersions");
		    this.RootNode.AddPrintNode(printNodeUsedVersions);
		    printNodeUsedVersions.Add(this.CreatePrintElementWithKey(Master.SectionHeader_UsedVersions));
		    printNodeUsedVersions.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_VersionStep7, versionStep7));
		    printNodeUsedVersions.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_VersionSafety, safetyVersion));
		}

		/// <summary>
		/// Adds the protection node for program protection passwords and CPU Protection.
		/// </summary>
		/// <param name="printNodeFhwcn">Gets CPU Protection from mentioned node.</param>
		/// <param name="failsafePrintDataGeneral">Print data of product extension</param>
		private void AddProtectionNode(IPrintNode printNodeFhwcn, IFailsafePrintDataGeneral failsafePrintDataGeneral)
		{
		    // This becomes root child 3, and its rows feed "3 1" to "3 3". The third row exists
		    // only for a Plus CPU.
		    IPrintNode printNodeProtection = this.CreatePrintNode("Protection");
		    this.RootNode.AddPrintNode(printNodeProtection);
		    printNodeProtection.Add(this.CreatePrintElementWithKey(Master.GeneralInfo_Protection));
		    printNodeProtection.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_PasswordForModifying, GetSafetyProgramProtection(failsafePrintDataGeneral)));
		    printNodeProtection.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_CpuProtection, this.GetPlcProtection(printNodeFhwcn, failsafePrintDataGeneral)));
		    if (this.IsPlusCpu)
		    {
		        printNodeProtection.Add(this.CreatePrintElementWithKeyValue(Master.GeneralInfo_AccessProtectionInfo, this.GetAccessProtectionNote(failsafePrintDataGeneral.UmacMode)));
		    }
		}

		/// <summary>
		/// Adds the safety node.
		/// </summary>
		private void AddSafetyNode()
		{
		    // This becomes root child 4. Its content node "4 0" starts with the title row that
		    // SafetyNodesWriteLeafRowContent skips.
		    IPrintNode printNodeSafetyNotes = this.CreatePrintNode("SafetyNotes");
		    this.RootNode.AddPrintNode(printNodeSafetyNotes);
		    printNodeSafetyNotes.Add(this.CreatePrintElementWithKey(Master.SafetyNotes_Header));
		    IPrintNode printNodeSafetyNotesContent = this.CreatePrintNode("SafetyNotesContent");
		    printNodeSafetyNotes.AddPrintNode(printNodeSafetyNotesContent);
		    var controlMessageContent = new[]
		    {
		        Master.SafetyNotes_Location, Master.SafetyNotes_Notes, Master.SafetyNotes_AdditionalInfo
		    };
		    printNodeSafetyNotesContent.Add(this.CreatePrintElementWithObject(controlMessageContent));
		}

		/// <summary>
		/// Writes the strings for rooting into TextCell.
		/// </summary>
		/// <param name="xwGeneralInfo">The xml writer.</param>
		/// <param name="routingStrings">Strings for rooting.</param>
		/// <returns>Returns the xml writer.</returns>
		private System.Xml.XmlWriter WriteTextCellSimpleTextLine(System.Xml.XmlWriter xwGeneralInfo, String[] routingStrings)
		{
			foreach (String routingString in routingStrings)
			{
				WriteTextCellSimpleTextLine(xwGeneralInfo, this.GetValue(routingString));
			}

			return xwGeneralInfo;
		}

		// BasicPrintContent's single-value form, which this class's routing-string form hides.
		private static void WriteTextCellSimpleTextLine(System.Xml.XmlWriter xmlWriter, String value)
		{
			BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, value);
		}

		/// <summary>
		/// Writes the leaf column description.
		/// </summary>
		/// <param name="xwGeneralInfo">The xml writer.</param>
		/// <param name="routingStrings">The routing strings.</param>
		/// <param name="minimumWidth">The minimum width.</param>
		/// <param name="alignment">The alignment.</param>
		/// <param name="unit">The unit.</param>
		/// <param name="isBigColumn">Flag to indicate if it is big column.</param>
		private void WriteLeafColumnDescription(System.Xml.XmlWriter xwGeneralInfo, String[] routingStrings, String minimumWidth, String alignment, String unit, String isBigColumn)
		{
			foreach (String routingString in routingStrings)
			{
				WriteLeafColumnDescription(xwGeneralInfo, this.GetKey(routingString), minimumWidth, alignment, unit, isBigColumn);
			}
		}

		// The single-title forms of BasicPrintContent's column descriptions, which this class's routing-string form hides.
		private static void WriteLeafColumnDescription(System.Xml.XmlWriter xmlWriter, String title, String minimumWidth, String alignment, String unit, String isBigColumn)
		{
			BasicPrintContent.WriteLeafColumnDescription(xmlWriter, title, minimumWidth, alignment, unit, isBigColumn);
		}

		private static void WriteLeafColumnDescription(System.Xml.XmlWriter xmlWriter, String title, String minimumWidth)
		{
			BasicPrintContent.WriteLeafColumnDescription(xmlWriter, title, minimumWidth);
		}

		/// <summary>
		/// Writes the safety notes table.
		/// </summary>
		/// <param name="clientContentDocument">The client content document.</param>
		private void WriteSafetyNotesTable(IClientContentDocument clientContentDocument)
		{
		    // More than one element means at least one note besides the title row.
		    if (GetElementCount(this.GetNode("4 0")) > 1)
		    {
		        ClientContentItem headerContent = GetHeader2(this.GetKey("4 0"));
		        clientContentDocument.AddClientContentItem(headerContent);
		        System.Xml.XmlWriter xw2GeneralInfo = clientContentDocument.CreateClientContentItem(this.GetContentItemId("SafetyNotes"));
		        WriteSingleFragmentTable(xw2GeneralInfo, IntendedLayout.Table);
		        xw2GeneralInfo.WriteStartElement("RootColumns");
		        // The column widths 20, 50 and 30 give location, note and additional info.
		        WriteLeafColumnDescription(xw2GeneralInfo, this.GetStringData("4 0 0 0"), "20");
		        WriteLeafColumnDescription(xw2GeneralInfo, this.GetStringData("4 0 0 1"), "50");
		        WriteLeafColumnDescription(xw2GeneralInfo, this.GetStringData("4 0 0 2"), "30");
		        xw2GeneralInfo.WriteEndElement();
		        this.SafetyNodesWriteLeafRowContent(this.GetNode("4 0"), xw2GeneralInfo);
		        xw2GeneralInfo.WriteEndElement();
		        clientContentDocument.AddClientContentItem(xw2GeneralInfo);
		    }
		}

		/// <summary>
		/// Gets safety program status as string.
		/// </summary>
		/// <returns>Returns safety program status string.</returns>
		private String GetSafetyProgramStatus()
		{
		    String safetyProgramState;
		    // Without a clearance document the state is always shown as inconsistent, whatever the
		    // real consistency state is.
		    if (!ComponentProvider.CanGenerateClearanceDocument)
		    {
		        safetyProgramState = Master.GeneralInfo_FailsafeConsistencyState_Inconsistent + " " + Master.SeeSafetyNotes;
		    }
		    else
		    {
		        safetyProgramState = this.GetSafetyProgramState();
		    }

		    return safetyProgramState;
		}
	}
}
