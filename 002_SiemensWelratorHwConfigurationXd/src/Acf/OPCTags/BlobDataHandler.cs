/*
 * Reads stored OPC tag settings out of a binary blob and runs two validation passes over a PC
 * station's OPC configuration. DeserializeTagSettingsBlob reads records from the blob one after
 * another and groups them by the tag that each record's index points to. CheckEuLoEuHiValue loads
 * the station's blob, passes it through that deserializer, and compares each setting's EuLo and
 * EuHi against the range returned for its data type. CheckWetherDataBlocksAreValid is separate
 * from the blob: it walks each target CPU's data blocks through their structure items and collects
 * failing block names per CPU.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;
    using CommonBasics = Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// Helper class for manipulating blob data.
    /// </summary>
    public class BlobDataHandler
    {
        #region Internal methods

        /// <summary>
        /// De-serializes the tag settings blob.
        /// </summary>
        /// <param name="blob">tag setting blob</param>
        /// <param name="listOfTags">List of tags</param>
        /// <param name="versionNo">the version number of the bloob.</param>
        /// <returns>List containing all the tag settings</returns>
        internal System.Collections.Generic.Dictionary<ICoreObject, System.Collections.Generic.List<NewOpcTagSettings>> DeserializeTagSettingsBlob(
            CoreBlob blob,
            ICoreObjectCollection listOfTags,
            out DlcVersion versionNo)
        {
            if (blob == null)
            {
                throw new ArgumentNullException(nameof(blob));
            }
            System.Collections.Generic.Dictionary<ICoreObject, System.Collections.Generic.List<NewOpcTagSettings>> opcTagSettings = new System.Collections.Generic.Dictionary<ICoreObject, System.Collections.Generic.List<NewOpcTagSettings>>();

            // The BlobCreator reads the blob as a sequential stream, so every DeSerialize call
            // below must come in exactly the order the fields were written; skipping or reordering
            // one would shift all later fields.
            BlobCreator oldBlobCreator = new BlobCreator(blob);
            string dlcVersionString = oldBlobCreator.DeSerializeString();
            // The version string is the first field and decides below whether the HDA fields
            // exist, so it must be parsed before any record is read.
            GeneralUtilities.ParseDlcVersion(out versionNo, dlcVersionString, null);
            int tagSettingsCount = oldBlobCreator.DeSerializeInt();
            // With a null or empty tag list no record is read at all: the method returns an empty
            // dictionary, but versionNo is still set from the header.
            if (listOfTags != null && listOfTags.Count > 0)
            {
                for (int i = 0; i < tagSettingsCount; i++)
                {
                    // Every record is read in full, even one that is discarded later, because the
                    // next record starts only after this one's last field.
                    NewOpcTagSettings newOpcTagSet = new NewOpcTagSettings();
                    newOpcTagSet.Visible = oldBlobCreator.DeSerializeBool();
                    newOpcTagSet.TagAccessRights = (AccessRights)oldBlobCreator.DeSerializeInt();
                    newOpcTagSet.IndexOfConnection = oldBlobCreator.DeSerializeInt();
                    newOpcTagSet.EuLo = oldBlobCreator.DeSerializeDouble();
                    newOpcTagSet.EuHi = oldBlobCreator.DeSerializeDouble();
                    int indexInTagCollection = oldBlobCreator.DeSerializeInt();
                    newOpcTagSet.IndexIntoFixedIndexCollection = indexInTagCollection;
                    // The COID is stored with a length prefix, so its byte count is read first and
                    // then exactly that many bytes follow.
                    int lengthOfCoid = oldBlobCreator.DeSerializeInt();
                    byte[] coidReference = oldBlobCreator.DeSerializeByteArrayOfKnownSize(lengthOfCoid);

                    // The HDA block exists only when the major version is above 2; with a null
                    // version or major 2 or less, the record ends after the COID bytes. For
                    // example, a major-3 record with HdaActivated false holds bool, int, int,
                    // double, double, int, int, COID bytes, then one bool.
                    if (versionNo != null && versionNo.Major > 2)
                    {
                        newOpcTagSet.HdaActivated = oldBlobCreator.DeSerializeBool();

                        // Deadband and sampling rate are written only for HDA-activated tags, so
                        // they are read only then and otherwise keep their defaults.
                        if (newOpcTagSet.HdaActivated)
                        {
                            newOpcTagSet.HdaDeadband = oldBlobCreator.DeSerializeDouble();
                            newOpcTagSet.HdaSamplingRate = oldBlobCreator.DeSerializeDouble();
                        }
                    }

                    // If the tag settings have no reference on a tag, the index is set to -1
                    if (indexInTagCollection >= 0 && indexInTagCollection < listOfTags.Count)
                    {
                        // CommonObjectIdentifier is assigned only to records whose index falls
                        // inside the tag list; records with an out-of-range index, such as -1, are
                        // read and then dropped.
                        ICoreObject tag = listOfTags[indexInTagCollection];
                        newOpcTagSet.CommonObjectIdentifier = coidReference;
                        // Settings that point to a null or deleted tag are dropped as well, so the
                        // result keys contain only live tags.
                        if (tag != null && !tag.IsDeleted)
                        {
                            // One tag can own several settings records; they are grouped into one
                            // list in the order they appear in the blob.
                            if (opcTagSettings.ContainsKey(tag))
                            {
                                opcTagSettings[tag].Add(newOpcTagSet);
                            }
                            else
                            {
                                System.Collections.Generic.List<NewOpcTagSettings> tagTagSettings = new System.Collections.Generic.List<NewOpcTagSettings>();
                                tagTagSettings.Add(newOpcTagSet);
                                opcTagSettings.Add(tag, tagTagSettings);
                            }
                        }
                    }
                }
            }
            return opcTagSettings;
        }

        /// <summary>
        /// Function to check if  EuLo and EuHi values are in range of Opc tag's datatype.
        /// </summary>
        /// <param name="opcConfigBase">PC Station's OPC configuration.</param>
        /// <param name="identifier">Name of the value that is out of range of the OPC tag's datatype.</param>
        /// <returns>True if EuLo and EuHi values are in range of OPC tag's datatype.</returns>
        internal bool CheckEuLoEuHiValue(CommonBasics::IConfigBase opcConfigBase, out string identifier)
        {
            // The tag settings are kept as the "PcOpcTagSettingData" blob attribute on the
            // configuration object; a null config base is rejected before anything is read.
            if (opcConfigBase == null)
            {
                throw new ArgumentNullException(nameof(opcConfigBase));
            }

            // Identifier is reset so that it has a defined value on every return path, including
            // the true results.
            identifier = "";
            CommonBasics::AttributeAccessCode attrAccssCode = new CommonBasics::AttributeAccessCode();
            CoreBlob blob = opcConfigBase.ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>("PcOpcTagSettingData", attrAccssCode, null);
            // A station without a settings blob has nothing to check and falls through to true.
            if (blob != null)
            {
                var coreStationObject = opcConfigBase.CoreObject;
                int relationId = (int)Siemens.Welrator.HwConfiguration.Model.ConfigNonProgrammableTargetData.AccessedTags;
                DlcVersion versionNo;
                // The accessed tags come from the AccessedTags relation. The using block disposes
                // the collection after the whole check, including early false returns, so settings
                // and tags stay valid while in use.
                using (ICoreObjectCollection allTags = coreStationObject.GetLinkedObjects((Siemens.Automation.ObjectFrame.Meta.RelationId)relationId, GetLinkedObjectsFlags.SelfDeleted))
                {
                    // Passing the same collection that is iterated below means the dictionary keys
                    // are the very tag objects found in allTags[i].
                    var actTagSettings = this.DeserializeTagSettingsBlob(blob, allTags, out versionNo);
                    for (int i = 0; i < allTags.Count; i++)
                    {
                        // Tags with no deserialized settings, for example deleted ones, are
                        // skipped.
                        if (allTags[i] != null && actTagSettings.ContainsKey(allTags[i]))
                        {
                            StructureItemWrapper actTagWrapper = new StructureItemWrapper(allTags[i]);
                            foreach (var actTagSetting in actTagSettings[allTags[i]])
                            {
                                // Two paths exist. If the stored COID matches a one-byte array
                                // under CoidCompare, or the tag is an Eamtz tag, the tag's own
                                // data type is used; otherwise the COID selects a member inside
                                // the tag's structure, and that member's data type is used.
                                if (GeneralUtilities.CoidCompare(actTagSetting.CommonObjectIdentifier, new byte[1]) || actTagWrapper.IsEamtzTag)
                                {
                                    // If the tag has no tag business logic or no data type, this
                                    // setting is skipped without failing the check.
                                    var actualTag = this.GetTagObject(allTags[i]);
                                    if (actualTag != null && actualTag.DataType != null)
                                    {
                                        double tagMin;
                                        double tagMax;
                                        // The data type name is upper-cased with the invariant
                                        // culture before the range lookup, so lookup does not
                                        // depend on the current culture.
                                        PcOpcTagInfo.GetDataTypeRange(actualTag.DataType.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture), out tagMin, out tagMax);

                                        // The first setting whose comparison trips ends the whole
                                        // check; EuLo is tested before EuHi, so identifier names
                                        // only the first failing value.
                                        if (actTagSetting.EuLo > tagMin || actTagSetting.EuLo < tagMax)
                                        {
                                            identifier = "EuLo";
                                            return false;
                                        }

                                        if (actTagSetting.EuHi > tagMin || actTagSetting.EuHi < tagMax)
                                        {
                                            identifier = "EuHi";
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // The stored COID may be relative to the tag, so it is
                                    // resolved against the tag before the member is looked up.
                                    var respectiveCoid = actTagSetting.CommonObjectIdentifier;
                                    respectiveCoid = actTagWrapper.ResolveRelativeCommonObjectIdStrong(respectiveCoid, allTags[i]);

                                    StructureItemWrapper actCoidWrapper = actTagWrapper.FindMemberByCommonObjectId(respectiveCoid, allTags[i]);
                                    // If no member matches the resolved COID, this setting is
                                    // skipped rather than reported.
                                    if (actCoidWrapper != null)
                                    {
                                        double coidMin;
                                        double coidMax;
                                        Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.PcOpcTagInfo.GetDataTypeRange(actCoidWrapper.TagDataType.ToUpper(System.Globalization.CultureInfo.InvariantCulture), out coidMin, out coidMax);
                                        if (actTagSetting.EuLo > coidMin || actTagSetting.EuLo < coidMax)
                                        {
                                            identifier = "EuLo";
                                            return false;
                                        }

                                        if (actTagSetting.EuHi > coidMin || actTagSetting.EuHi < coidMax)
                                        {
                                            identifier = "EuHi";
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // True is reached only when no setting tripped a comparison, or when no blob exists.
            return true;
        }

        /// <summary>
        /// Checks wether DataBlocks are valid.
        /// </summary>
        /// <param name="opcServer">PC station's OPC server</param>
        /// <returns>list of invalid DataBlocks per CPU.</returns>
        internal System.Collections.Generic.IDictionary<string, IEnumerable<string>> CheckWetherDataBlocksAreValid(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject opcServer)
        {
            // The SortedList keeps the result ordered by CPU name; its Add throws an
            // ArgumentException if two target CPUs share a name.
            System.Collections.Generic.SortedList<string, IEnumerable<string>> invalidDbsPerCpu = new System.Collections.Generic.SortedList<string, IEnumerable<string>>();

            CommonBasics::AttributeAccessCode attrAccssCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            foreach (CommonBasics::IConfigObject plcConfigObj in UtilityClass.GetTargetCpus(opcServer.ConfigObject))
            {
                // PC-based CPUs get an extra up-to-date check on top of the address check that all
                // CPUs receive.
                var isPcbased = GeneralUtilities.IsAsomBased(plcConfigObj.ConfigObject);
                List<string> invalidDbs = new List<string>();
                var allDbs = UtilityClass.GetAllDataBlocksForPlc(plcConfigObj.ConfigObject.CoreObject, opcServer);
                foreach (Siemens.Automation.DomainServices.IBLTag dataBlock in allDbs)
                {
                    var structureItem = this.GetStructureItem(dataBlock);
                    // Only structured blocks that have a structure item with at least one root
                    // child are checked; other blocks never count as invalid.
                    if (dataBlock.IsStructured && structureItem != null && structureItem.Root.Children.Count > 0)
                    {
                        if (isPcbased)
                        {
                            var blocksAreUpToDate = PlcTypeExplorer.CheckBlockIsUpToDate(structureItem);
                            if (!blocksAreUpToDate)
                            {
                                invalidDbs.Add(dataBlock.Name);
                            }
                        }
                        
                        // Every checked block must report valid generic addresses for all its
                        // descendants; otherwise its name is collected.
                        if (!structureItem.Root.DescendantsAddressState.HasValidGenericAdresses)
                        {
                            invalidDbs.Add(dataBlock.Name);
                        }
                    }
                }

                // CPUs with no invalid block are left out, so an empty result means every checked
                // block passed.
                if (invalidDbs.Count > 0)
                {
                    // Block names are sorted so that each CPU's list is in alphabetical order.
                    invalidDbs.Sort();
                    string plcName = plcConfigObj.AttributeAccess.GetAnyAttribute<string>("Name", attrAccssCode.GetNew(), string.Empty);
                    invalidDbsPerCpu.Add(plcName, invalidDbs);
                }
            }
            // The map goes from CPU name to the sorted names of its invalid data blocks.
            return invalidDbsPerCpu;
        }

        #endregion

        #region Private Methods      

        /// <summary>
        /// Gets the tag object for the given tag core object.
        /// </summary>
        /// <param name="coreTagObject">core tag object</param>
        /// <returns>tag object</returns>
        private Siemens.Automation.DomainServices.IBLTag GetTagObject(Siemens.Automation.ObjectFrame.ICoreObject coreTagObject)
        {
            // Check for deleted objects are done in callers, so we do not need to check this again.
            Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector businessLogicConnector = coreTagObject as Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector;
            // Only core objects that expose business logic can supply a tag; others give null,
            // which the caller treats as "skip this setting".
            if (businessLogicConnector == null)
            {
                return null;
            }

            // The tag logic is requested by the TagService name; a result that is not an IBLTag
            // also gives null.
            Siemens.Automation.DomainServices.IBLTag tagObject = businessLogicConnector.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as Siemens.Automation.DomainServices.IBLTag;
            if (tagObject == null)
            {
                return null;
            }

            return tagObject;
        }

        /// <summary>
        /// Gets the structure item for the given tag.
        /// </summary>
        /// <param name="blTag">tag object</param>
        /// <returns>structure item</returns>
        private Siemens.Automation.DomainServices.StructureProvider.IStructureItem GetStructureItem(Siemens.Automation.DomainServices.IBLTag blTag)
        {
            // A tag that is not also a business logic object has no core object to query, so null
            // is returned and the caller skips the block.
            Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject businessLogicObject = blTag as Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject;
            Siemens.Automation.DomainServices.StructureProvider.IStructureItem structureItem = null;
            if (businessLogicObject != null)
            {
                // The structure item is obtained as a service of the tag's core object.
                structureItem = Siemens.Automation.Basics.ServiceProviderHelper.AccessService<Siemens.Automation.DomainServices.StructureProvider.IStructureItem>(businessLogicObject.CoreObject);
            }

            return structureItem;
        }
        #endregion
    }   
}
