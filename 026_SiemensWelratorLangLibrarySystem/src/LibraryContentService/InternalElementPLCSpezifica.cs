/*
 * Holds one library element version's data for one PLC and checks that two such records agree. The
 * stored data covers a long NeededLl value, needed SDTs, SFBs, SFCs and data types, optional SFBs
 * and SFCs, boolean and integer features, forbid-further-use conditions with a three-part ES
 * version, and space-separated specific names per block kind. CommonLibInfoIsEqual compares this
 * instance with another one stored for the same version Guid and PLC. It throws a
 * BlockLogicException at the first difference and returns normally when everything matches. Most
 * setters are internal, so the record is filled from inside the assembly before any comparison
 * runs.
 */
using Siemens.Automation.ObjectFrame.ORPersistence;
using Siemens.Welrator.Lang.Library.SystemLibrary.Impl;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	/// <summary>
	/// Most collections start as null and are left that way unless assigned. The comparison treats
	/// null as a state of its own, distinct from an empty collection.
	/// </summary>
	internal sealed class InternalElementPLCSpezifica
	{
		/// <summary>
		/// Only the tree type and an empty SpecificName dictionary are set here. The SpecificName
		/// checks in CommonLibInfoIsEqual call ContainsKey on it without a null test, so a record
		/// built here can be compared before any names are added.
		/// </summary>
		public InternalElementPLCSpezifica(string treeType)
		{
			m_TreeType = treeType;
			m_SpecificName = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, string>();
		}

		/// <summary>
		/// Checks fields in a fixed order and stops at the first mismatch, so the exception message
		/// names only the first field that differs. It compares NeededLl, the seven optional
		/// collections, then the forbid conditions, then the five SpecificName kinds. EqualPlCs,
		/// CompatibilityKeys, PartSpecificaHt, LangSpezificaHt and TreeType itself are not
		/// compared.
		/// </summary>
		public void CommonLibInfoIsEqual(InternalElementPLCSpezifica internalElementPLCSpezifica, Guid versionGuid, string plc, bool isLibraryScope)
		{
			// Outside library scope the method returns before any check, including the null check,
			// so a null argument is accepted there without an exception.
			if (!isLibraryScope)
			{
				return;
			}
			if (internalElementPLCSpezifica == null)
			{
				throw new ArgumentNullException("internalElementPLCSpezifica");
			}
			// NeededLl defaults to 1 on both sides, so two records that never had it assigned pass
			// this check.
			if (NeededLl != internalElementPLCSpezifica.NeededLl)
			{
				throw new BlockLogicException("NeededLl for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
			}
			// Each optional collection follows the same pattern: null on both sides passes. Null
			// on one side and non-null on the other throws, even when the non-null one is empty.
			// Two non-null collections must have equal counts and matching members.
			if (internalElementPLCSpezifica.NeededSdTs != null)
			{
				if (NeededSdTs == null)
				{
					throw new BlockLogicException("NeededSDTs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				// The length check comes before the membership loop. Together they accept a
				// different order, so own {A, B} against other {B, A} passes.
				if (internalElementPLCSpezifica.NeededSdTs.Length != NeededSdTs.Length)
				{
					throw new BlockLogicException("Number of NeededSDTs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				// The own array is copied into a List so that Contains can be used for the
				// membership test.
				List<string> ownNeededSdTs = new List<string>(NeededSdTs);
				string[] neededSdTs = internalElementPLCSpezifica.NeededSdTs;
				foreach (string neededSdt in neededSdTs)
				{
					if (!ownNeededSdTs.Contains(neededSdt))
					{
						throw new BlockLogicException("NeededSDTs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (NeededSdTs != null)
			{
				throw new BlockLogicException("NeededSDTs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			if (internalElementPLCSpezifica.NeededSfBs != null)
			{
				if (NeededSfBs == null)
				{
					throw new BlockLogicException("NeededSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				// Comparing counts first means the loop below only has to walk the other
				// dictionary's keys. With equal counts, finding each of its keys in ours is enough
				// to show the key sets match.
				if (internalElementPLCSpezifica.NeededSfBs.Count != NeededSfBs.Count)
				{
					throw new BlockLogicException("Number of NeededSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				// SFB entries must match by key and by mapped string value; a matching key with a
				// different value throws.
				foreach (KeyValuePair<string, string> neededSfB in internalElementPLCSpezifica.NeededSfBs)
				{
					if (!NeededSfBs.ContainsKey(neededSfB.Key))
					{
						throw new BlockLogicException("NeededSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
					if (NeededSfBs[neededSfB.Key] != internalElementPLCSpezifica.NeededSfBs[neededSfB.Key])
					{
						throw new BlockLogicException("NeededSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (NeededSfBs != null)
			{
				throw new BlockLogicException("NeededSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// SFC entries are checked exactly like the SFB dictionary: null state, count, key
			// presence, then string value equality.
			if (internalElementPLCSpezifica.NeededSfCs != null)
			{
				if (NeededSfCs == null)
				{
					throw new BlockLogicException("NeededSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				if (internalElementPLCSpezifica.NeededSfCs.Count != NeededSfCs.Count)
				{
					throw new BlockLogicException("Number of NeededSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				foreach (KeyValuePair<string, string> neededSfC in internalElementPLCSpezifica.NeededSfCs)
				{
					if (!NeededSfCs.ContainsKey(neededSfC.Key))
					{
						throw new BlockLogicException("NeededSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
					if (NeededSfCs[neededSfC.Key] != internalElementPLCSpezifica.NeededSfCs[neededSfC.Key])
					{
						throw new BlockLogicException("NeededSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (NeededSfCs != null)
			{
				throw new BlockLogicException("NeededSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// Optional SFBs are compared as membership only, after the count check, so their order
			// in the two lists does not matter.
			if (internalElementPLCSpezifica.OptionalUsedSfBs != null)
			{
				if (OptionalUsedSfBs == null)
				{
					throw new BlockLogicException("OptionalUsedSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				if (internalElementPLCSpezifica.OptionalUsedSfBs.Count != OptionalUsedSfBs.Count)
				{
					throw new BlockLogicException("Number of OptionalUsedSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				foreach (string optionalUsedSfB in internalElementPLCSpezifica.OptionalUsedSfBs)
				{
					if (!OptionalUsedSfBs.Contains(optionalUsedSfB))
					{
						throw new BlockLogicException("OptionalUsedSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (OptionalUsedSfBs != null)
			{
				throw new BlockLogicException("OptionalUsedSFBs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// Optional SFCs follow the same count-then-membership rule as optional SFBs.
			if (internalElementPLCSpezifica.OptionalUsedSfCs != null)
			{
				if (OptionalUsedSfCs == null)
				{
					throw new BlockLogicException("OptionalUsedSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				if (internalElementPLCSpezifica.OptionalUsedSfCs.Count != OptionalUsedSfCs.Count)
				{
					throw new BlockLogicException("Number of OptionalUsedSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				foreach (string optionalUsedSfC in internalElementPLCSpezifica.OptionalUsedSfCs)
				{
					if (!OptionalUsedSfCs.Contains(optionalUsedSfC))
					{
						throw new BlockLogicException("OptionalUsedSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (OptionalUsedSfCs != null)
			{
				throw new BlockLogicException("OptionalUsedSFCs for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// Data type names are compared by count and membership, using the list's default
			// string equality.
			if (internalElementPLCSpezifica.NeededDataTypes != null)
			{
				if (NeededDataTypes == null)
				{
					throw new BlockLogicException("NeededDataTypes for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				if (internalElementPLCSpezifica.NeededDataTypes.Count != NeededDataTypes.Count)
				{
					throw new BlockLogicException("Number of NeededDataTypes for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				foreach (string neededDataType in internalElementPLCSpezifica.NeededDataTypes)
				{
					if (!NeededDataTypes.Contains(neededDataType))
					{
						throw new BlockLogicException("NeededDataTypes for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (NeededDataTypes != null)
			{
				throw new BlockLogicException("NeededDataTypes for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// Boolean features must have the same names and the same bool value. When only the
			// value differs, the message includes both values.
			if (internalElementPLCSpezifica.NeededBooleanFeatures != null)
			{
				if (NeededBooleanFeatures == null)
				{
					throw new BlockLogicException("NeededBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				if (internalElementPLCSpezifica.NeededBooleanFeatures.Count != NeededBooleanFeatures.Count)
				{
					throw new BlockLogicException("Number of NeededBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				foreach (string key in internalElementPLCSpezifica.NeededBooleanFeatures.Keys)
				{
					if (!NeededBooleanFeatures.ContainsKey(key))
					{
						throw new BlockLogicException("NeededBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + key + " are inconsistent stored");
					}
					// Example: own {"X": true} against other {"X": false} gets past the count and
					// key checks and throws here, with "True and False" in the message.
					if (NeededBooleanFeatures[key] != internalElementPLCSpezifica.NeededBooleanFeatures[key])
					{
						throw new BlockLogicException("NeededBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + key + " has different Values: " + NeededBooleanFeatures[key].ToString() + " and " + internalElementPLCSpezifica.NeededBooleanFeatures[key].ToString() + "!");
					}
				}
			}
			else if (NeededBooleanFeatures != null)
			{
				throw new BlockLogicException("NeededBooleanFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// Integer features are compared on two parts of each entry: Value first, then
			// Relation. An entry that differs in both reports only the Value difference.
			if (internalElementPLCSpezifica.NeededIntegerFeatures != null)
			{
				if (NeededIntegerFeatures == null)
				{
					throw new BlockLogicException("NeededIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				if (internalElementPLCSpezifica.NeededIntegerFeatures.Count != NeededIntegerFeatures.Count)
				{
					throw new BlockLogicException("Number of NeededIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				foreach (string key2 in internalElementPLCSpezifica.NeededIntegerFeatures.Keys)
				{
					if (!NeededIntegerFeatures.ContainsKey(key2))
					{
						throw new BlockLogicException("NeededIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + key2 + " are inconsistent stored");
					}
					if (NeededIntegerFeatures[key2].Value != internalElementPLCSpezifica.NeededIntegerFeatures[key2].Value)
					{
						throw new BlockLogicException("NeededIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + key2 + " has different Values: " + NeededIntegerFeatures[key2].Value.ToString() + " and " + internalElementPLCSpezifica.NeededIntegerFeatures[key2].Value.ToString() + "!");
					}
					// This test is reached only when the Values are equal, so a Relation mismatch
					// is reported on its own.
					if (NeededIntegerFeatures[key2].Relation != internalElementPLCSpezifica.NeededIntegerFeatures[key2].Relation)
					{
						throw new BlockLogicException("NeededIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " and Name: " + key2 + " has different Relations: " + NeededIntegerFeatures[key2].Relation + " and " + internalElementPLCSpezifica.NeededIntegerFeatures[key2].Relation + "!");
					}
				}
			}
			else if (NeededIntegerFeatures != null)
			{
				throw new BlockLogicException("NeededIntegerFeatures for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// The forbid-further-use comparison is skipped when either record has the tree type
			// "Externals". Such a pair passes no matter what conditions or ES version fields they
			// hold.
			if (TreeType != "Externals" && internalElementPLCSpezifica.TreeType != "Externals")
			{
				// The three ES version fields are checked only when the other record has forbid
				// conditions. When both sides have null conditions, different version numbers are
				// not compared.
				if (internalElementPLCSpezifica.ForbidFurthermoreUse != null)
				{
					if (ForbidFurthermoreUse == null)
					{
						throw new BlockLogicException("ForbidFurthermoreUse for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
					// All three version mismatches produce the same "StartingWithEsVersion"
					// message, so the message does not say whether major, minor or SP differed.
					if (internalElementPLCSpezifica.ForbidFurthermoreUseEsMajorVersion != ForbidFurthermoreUseEsMajorVersion)
					{
						throw new BlockLogicException("StartingWithEsVersion for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
					}
					if (internalElementPLCSpezifica.ForbidFurthermoreUseEsMinorVersion != ForbidFurthermoreUseEsMinorVersion)
					{
						throw new BlockLogicException("StartingWithEsVersion for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
					}
					if (internalElementPLCSpezifica.ForbidFurthermoreUseEsSpVersion != ForbidFurthermoreUseEsSpVersion)
					{
						throw new BlockLogicException("StartingWithEsVersion for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
					}
					// The conditions object is compared through its own CommonLibInfoIsEqual,
					// passing on the same Guid, PLC and scope flag for its messages.
					ForbidFurthermoreUse.CommonLibInfoIsEqual(internalElementPLCSpezifica.ForbidFurthermoreUse, versionGuid, plc, isLibraryScope);
				}
				else if (ForbidFurthermoreUse != null)
				{
					throw new BlockLogicException("ForbidFurthermoreUse for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
			}
			// Specific names are looked up under the fixed keys "SFB", "SFC", "FB", "FC" and
			// "SDT". Any other keys in the dictionary take no part in the comparison.
			if (internalElementPLCSpezifica.SpecificName.ContainsKey("SFB"))
			{
				if (!SpecificName.ContainsKey("SFB"))
				{
					throw new BlockLogicException("SpecificName 'SFB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				// A stored value is one string of names separated by single spaces. Splitting
				// turns it into separate names so they can be compared without regard to order.
				string[] otherSfbNames = internalElementPLCSpezifica.SpecificName["SFB"].Split(' ');
				string[] ownSfbNames = SpecificName["SFB"].Split(' ');
				// Example: "A B" and "B A" both split into two names and pass. "A B" and "A  B"
				// (two spaces) split into two and three parts and throw here.
				if (otherSfbNames.Length != ownSfbNames.Length)
				{
					throw new BlockLogicException("Number of SpecificName 'SFB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				List<string> otherSfbNameList = new List<string>(otherSfbNames);
				List<string> ownSfbNameList = new List<string>(ownSfbNames);
				foreach (string item in otherSfbNameList)
				{
					if (!ownSfbNameList.Contains(item))
					{
						throw new BlockLogicException("SpecificName 'SFB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (SpecificName.ContainsKey("SFB"))
			{
				throw new BlockLogicException("SpecificName 'SFB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// "SFC" names use the same split, count and membership checks as "SFB".
			if (internalElementPLCSpezifica.SpecificName.ContainsKey("SFC"))
			{
				if (!SpecificName.ContainsKey("SFC"))
				{
					throw new BlockLogicException("SpecificName 'SFC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				string[] otherSfcNames = internalElementPLCSpezifica.SpecificName["SFC"].Split(' ');
				string[] ownSfcNames = SpecificName["SFC"].Split(' ');
				if (otherSfcNames.Length != ownSfcNames.Length)
				{
					throw new BlockLogicException("Number of SpecificName 'SFC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				List<string> otherSfcNameList = new List<string>(otherSfcNames);
				List<string> ownSfcNameList = new List<string>(ownSfcNames);
				foreach (string item2 in otherSfcNameList)
				{
					if (!ownSfcNameList.Contains(item2))
					{
						throw new BlockLogicException("SpecificName 'SFC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (SpecificName.ContainsKey("SFC"))
			{
				throw new BlockLogicException("SpecificName 'SFC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// "FB" names are compared in the same way as the SFB and SFC names above.
			if (internalElementPLCSpezifica.SpecificName.ContainsKey("FB"))
			{
				if (!SpecificName.ContainsKey("FB"))
				{
					throw new BlockLogicException("SpecificName 'FB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				string[] otherFbNames = internalElementPLCSpezifica.SpecificName["FB"].Split(' ');
				string[] ownFbNames = SpecificName["FB"].Split(' ');
				if (otherFbNames.Length != ownFbNames.Length)
				{
					throw new BlockLogicException("Number of SpecificName 'FB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				List<string> otherFbNameList = new List<string>(otherFbNames);
				List<string> ownFbNameList = new List<string>(ownFbNames);
				foreach (string item3 in otherFbNameList)
				{
					if (!ownFbNameList.Contains(item3))
					{
						throw new BlockLogicException("SpecificName 'FB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (SpecificName.ContainsKey("FB"))
			{
				throw new BlockLogicException("SpecificName 'FB' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// "FC" names are compared the same way.
			if (internalElementPLCSpezifica.SpecificName.ContainsKey("FC"))
			{
				if (!SpecificName.ContainsKey("FC"))
				{
					throw new BlockLogicException("SpecificName 'FC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				string[] otherFcNames = internalElementPLCSpezifica.SpecificName["FC"].Split(' ');
				string[] ownFcNames = SpecificName["FC"].Split(' ');
				if (otherFcNames.Length != ownFcNames.Length)
				{
					throw new BlockLogicException("Number of SpecificName 'FC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				List<string> otherFcNameList = new List<string>(otherFcNames);
				List<string> ownFcNameList = new List<string>(ownFcNames);
				foreach (string item4 in otherFcNameList)
				{
					if (!ownFcNameList.Contains(item4))
					{
						throw new BlockLogicException("SpecificName 'FC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (SpecificName.ContainsKey("FC"))
			{
				throw new BlockLogicException("SpecificName 'FC' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
			// "SDT" is the last check, so reaching the end of the method means every compared
			// field matched.
			if (internalElementPLCSpezifica.SpecificName.ContainsKey("SDT"))
			{
				if (!SpecificName.ContainsKey("SDT"))
				{
					throw new BlockLogicException("SpecificName 'SDT' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
				}
				string[] otherSdtNames = internalElementPLCSpezifica.SpecificName["SDT"].Split(' ');
				string[] ownSdtNames = SpecificName["SDT"].Split(' ');
				if (otherSdtNames.Length != ownSdtNames.Length)
				{
					throw new BlockLogicException("Number of SpecificName 'SDT' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " is inconsistent stored");
				}
				List<string> otherSdtNameList = new List<string>(otherSdtNames);
				List<string> ownSdtNameList = new List<string>(ownSdtNames);
				foreach (string item5 in otherSdtNameList)
				{
					if (!ownSdtNameList.Contains(item5))
					{
						throw new BlockLogicException("SpecificName 'SDT' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
					}
				}
			}
			else if (SpecificName.ContainsKey("SDT"))
			{
				throw new BlockLogicException("SpecificName 'SDT' for Version-Guid: " + versionGuid.ToString() + " for PLC: " + plc + " are inconsistent stored");
			}
		}

		/// <summary>
		/// This version field and its minor and SP partners have public setters and are compared
		/// only together with ForbidFurthermoreUse.
		/// </summary>
		public int ForbidFurthermoreUseEsMajorVersion
		{
			get
			{
				return m_ForbidFurthermoreUseEsMajorVersion;
			}
			set
			{
				m_ForbidFurthermoreUseEsMajorVersion = value;
			}
		}

		public int ForbidFurthermoreUseEsMinorVersion
		{
			get
			{
				return m_ForbidFurthermoreUseEsMinorVersion;
			}
			set
			{
				m_ForbidFurthermoreUseEsMinorVersion = value;
			}
		}

		public int ForbidFurthermoreUseEsSpVersion
		{
			get
			{
				return m_ForbidFurthermoreUseEsSpVersion;
			}
			set
			{
				m_ForbidFurthermoreUseEsSpVersion = value;
			}
		}

		/// <summary>
		/// This is read only by CommonLibInfoIsEqual, to decide whether the "Externals" exclusion
		/// applies; it is never compared between records.
		/// </summary>
		private string TreeType => m_TreeType;

		/// <summary>
		/// This is a long value that must be equal in both records under library scope.
		/// </summary>
		public long NeededLl
		{
			get
			{
				return m_NeededLl;
			}
			internal set
			{
				m_NeededLl = value;
			}
		}

		/// <summary>
		/// This is stored here but not used by the comparison.
		/// </summary>
		public List<string> EqualPlCs
		{
			get
			{
				return m_EqualPlCs;
			}
			internal set
			{
				m_EqualPlCs = value;
			}
		}

		/// <summary>
		/// This is a two-dimensional string array stored here; it takes no part in the comparison.
		/// </summary>
		public string[,] CompatibilityKeys
		{
			get
			{
				return m_CompatibilityKeys;
			}
			internal set
			{
				m_CompatibilityKeys = value;
			}
		}

		public Dictionary<string, string> NeededSfCs
		{
			get
			{
				return m_NeededSfCs;
			}
			internal set
			{
				m_NeededSfCs = value;
			}
		}

		public List<string> OptionalUsedSfCs
		{
			get
			{
				return m_OptionalUsedSfCs;
			}
			internal set
			{
				m_OptionalUsedSfCs = value;
			}
		}

		public List<string> NeededDataTypes
		{
			get
			{
				return m_NeededDataTypes;
			}
			internal set
			{
				m_NeededDataTypes = value;
			}
		}

		public List<string> OptionalUsedSfBs
		{
			get
			{
				return m_OptionalUsedSfBs;
			}
			internal set
			{
				m_OptionalUsedSfBs = value;
			}
		}

		public Dictionary<string, bool> NeededBooleanFeatures
		{
			get
			{
				return m_NeededBooleanFeatures;
			}
			internal set
			{
				m_NeededBooleanFeatures = value;
			}
		}

		public Dictionary<string, InternalElementIntegerFeature> NeededIntegerFeatures
		{
			get
			{
				return m_NeededIntegerFeatures;
			}
			internal set
			{
				m_NeededIntegerFeatures = value;
			}
		}

		/// <summary>
		/// Null means no forbid conditions. A non-null value on only one side counts as a mismatch,
		/// unless the "Externals" exclusion applies.
		/// </summary>
		public ForbidFurthermoreUseConditions ForbidFurthermoreUse
		{
			get
			{
				return m_ForbidFurthermoreUseConditions;
			}
			internal set
			{
				m_ForbidFurthermoreUseConditions = value;
			}
		}

		public Dictionary<string, string> NeededSfBs
		{
			get
			{
				return m_NeededSfBs;
			}
			internal set
			{
				m_NeededSfBs = value;
			}
		}

		public string[] NeededSdTs
		{
			get
			{
				return m_NeededSdTs;
			}
			internal set
			{
				m_NeededSdTs = value;
			}
		}

		/// <summary>
		/// This is keyed by block kind, with each value a space-separated list of names.
		/// </summary>
		public IDictionary<string, string> SpecificName
		{
			get
			{
				return m_SpecificName;
			}
			internal set
			{
				m_SpecificName = value;
			}
		}

		/// <summary>
		/// These part entries are held here without any comparison.
		/// </summary>
		public IDictionary<string, InternalElementPart> PartSpecificaHt
		{
			get
			{
				return m_PartSpecificaHt;
			}
			internal set
			{
				m_PartSpecificaHt = value;
			}
		}

		/// <summary>
		/// Unlike most other members, this has a public setter, and it is not compared.
		/// </summary>
		public IDictionary<string, InternalElementLangSpezifica> LangSpezificaHt
		{
			get
			{
				return m_LangSpecificaHt;
			}
			set
			{
				m_LangSpecificaHt = value;
			}
		}

		private List<string> m_EqualPlCs;

		/// <summary>
		/// This is fixed by the constructor; no setter exists.
		/// </summary>
		private string m_TreeType;

		private IDictionary<string, string> m_SpecificName;

		private IDictionary<string, InternalElementPart> m_PartSpecificaHt;

		private IDictionary<string, InternalElementLangSpezifica> m_LangSpecificaHt;

		private Dictionary<string, string> m_NeededSfCs;

		private Dictionary<string, string> m_NeededSfBs;

		private string[] m_NeededSdTs;

		/// <summary>
		/// Starts at 1, so a record whose NeededLl is never set still compares as 1.
		/// </summary>
		private long m_NeededLl = 1L;

		private List<string> m_OptionalUsedSfCs;

		private List<string> m_OptionalUsedSfBs;

		private List<string> m_NeededDataTypes;

		private Dictionary<string, bool> m_NeededBooleanFeatures;

		private Dictionary<string, InternalElementIntegerFeature> m_NeededIntegerFeatures;

		private string[,] m_CompatibilityKeys;

		private ForbidFurthermoreUseConditions m_ForbidFurthermoreUseConditions;

		/// <summary>
		/// Starts at 11, while the minor and SP fields start at 0. Records that never set these
		/// fields therefore compare as equal.
		/// </summary>
		private int m_ForbidFurthermoreUseEsMajorVersion = 11;

		private int m_ForbidFurthermoreUseEsMinorVersion;

		private int m_ForbidFurthermoreUseEsSpVersion;
	}
}
