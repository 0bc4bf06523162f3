/*
 * Checks that each non-empty FLD compile unit of a block carries the V14 FLD XML version, without
 * repairing anything. For a know-how protected block whose protection is active, the version comes
 * from the unit's DataVersion, and some units are skipped. Otherwise it comes from the Version
 * attribute of the XML root element. A mismatch with the same major number is logged as a warning
 * and any other mismatch as an error; both count, and the method returns true only if none was
 * counted.
 */
using System;
using System.Linq;
using System.Xml;

using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.FLD.TextLad.DOLExternal.Operation;
using Siemens.Welrator.Lang.ResourceHandling.Service.DOLExternal.ExternResource.Blocks;
using Siemens.Welrator.Lang.ResourceHandling.Service.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDCompileUnit;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.XmlVersion
{
    /// <summary>
    /// FLD check of the FLD XML version of compile units
    /// </summary>
    internal class FLDXmlCheckAndRepair
    {
        #region Ctor

        /// <summary>
        /// The logger is not null-checked; a null logger fails only once a mismatch has to be
        /// logged.
        /// </summary>
        public FLDXmlCheckAndRepair(IFLDCheckAndRepairLogger logger)
        {
            m_CheckAndRepairLogger = logger;
        }
        
        #endregion

        #region Used Components

        private IFLDCheckAndRepairLogger m_CheckAndRepairLogger;

        #endregion

        #region Methods

        /// <summary>
        /// compileUnits must not be null, since its Parent is read first.
        /// </summary>
        public bool CheckXmlVersionIsV14(ICompileUnitCollection compileUnits)
        {
            IBlock parent = compileUnits.Parent;
            // Decided once for the whole block, so every unit takes its version from the same
            // source.
            var needsNewerXmlWhenKhpBlock = parent.IsKnowHowProtected && parent.IsKnowHowProtectionActive();

            Version currentReleaseVersion = XmlStringsV14.Values.Version_V14;
            int numberErrors = 0;

            foreach (ICompileUnit cu in compileUnits)
            {
                if (!CheckLanguageAffected.IsFldProgrammingLanguage(cu)) continue;
                if (cu.IsEmpty) continue;
                // Stays null when the root element or its Version attribute is missing. Null never
                // equals the V14 version, so such a unit is logged as an error with an empty
                // version string.
                Version xmlVersion = null;

                if (needsNewerXmlWhenKhpBlock)
                {
                    xmlVersion = ((ICompileUnitInternal)cu).DataVersion;
                    // know-how protected: data version 0.0.0.1, a pending upgrade or a block
                    // from before V13SP1 is skipped
                    if (Version.Equals(xmlVersion, new Version(0, 0, 0, 1))
                        || (parent is IBlockUpgradeService
                            && ((IBlockUpgradeService)parent).HasKhpUpgradePending())
                        || KhpBlockUtilities.IsKhpBlockFromSmallerV13SP1(((IBusinessLogicObject)parent).CoreObject))
                    {
                        continue;
                    }
                }
                else
                {
                    XmlAttribute versionAttr = cu.XmlDocument.DocumentElement?.Attributes["Version"];

                    if (versionAttr != null)
                    {
                        // The Version(string) constructor throws for a value that is not a
                        // parsable version, which ends the whole check.
                        xmlVersion = new Version(versionAttr.Value);
                    }
                }
                if (!(currentReleaseVersion.Equals(xmlVersion)))
                {
                    // With a current version of 2.0, for example, a unit at 2.1 gets a warning,
                    // while 1.0 or a missing version gets an error.
                    if (xmlVersion != null && xmlVersion.Major == currentReleaseVersion.Major)
                    {
                        // minor release diff: log warning only
                        m_CheckAndRepairLogger.LogUnexpectedFlgXmlVersionWarning(cu.RefID, xmlVersion.ToString(), cu);
                    }
                    else
                    {
                        m_CheckAndRepairLogger.LogUnexpectedFlgXmlVersion(cu.RefID, xmlVersion != null ? xmlVersion.ToString() : string.Empty, cu);
                    }
                    // Warnings are counted too, so even a minor-version difference makes the
                    // method return false.
                    ++numberErrors;
                }
            }

            return (numberErrors == 0);
        }

        #endregion
        
    }
}
