/*
 * Provides model-side helpers for the character checks. It checks and repairs the element comment
 * dictionaries of a compile unit, tests a block's interface comments, numbers a compile unit among
 * its parent's sources and decides whether an object may be changed. Findings are logged through
 * the injected logger.
 */
using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal class ModelHelper : IModelHelper
    {
        /// <summary>
        /// Only a logger is needed; everything else comes in through method parameters.
        /// </summary>
        internal interface IServices
        {
            IInvalidCharsLogger Logger { get; }
        }

        public delegate int CheckStringDelegate(String usString);
        public delegate void HandleErrorDelegate(ICoreText text, CultureInfo culture, String value, int ixError);

        private readonly IServices m_Services;

        public ModelHelper(IServices services)
        {
            if (services == null)
                throw new ArgumentNullException("services");
            m_Services = services;
        }

        /// <summary>
        /// Visits dictionaries numbered 1 through ElementCommmentCount inclusive; with a count of 3
        /// it requests 1, 2 and 3 and skips any that come back null. Comments are checked with the
        /// multi-line rules, unlike the XML attribute checks.
        /// </summary>
        public CheckResult CheckElementComments(ICompileUnit compileUnit, Mode mode, String checkContext)
        {
            var checkResult = CheckResult.None;
            var nrOfCommentDictionaries = compileUnit.ElementCommmentCount;
            var numberOfCommentDictionary = 1;
            while (numberOfCommentDictionary <= nrOfCommentDictionaries)
            {
                var commentDictionary = compileUnit.GetElementCommentDictionary(numberOfCommentDictionary);
                if (commentDictionary != null)
                {
                    var modified = false;
                    // The keys are copied first because the loop assigns repaired comments back
                    // into the same dictionary.
                    foreach (var culture in commentDictionary.Keys.ToArray())
                    {
                        var comment = commentDictionary[culture];
                        var ixErrorComment = StringSanitizer.Check(comment, RuleSet.MultiLineText);
                        if (ixErrorComment >= 0)
                        {
                            var compileUnitNumber = GetCompileUnitNumber(compileUnit.CoreObject);
                            // Repair needs the Repair bit and a writable parent. Both branches log
                            // a warning, and only the returned flag differs.
                            if ((mode & Mode.Repair) != 0 && IsWritable(compileUnit.Parent))
                            {
                                commentDictionary[culture] = StringSanitizer.Sanitize(comment, RuleSet.MultiLineText);
                                m_Services.Logger.LogWarning(comment, ixErrorComment, checkContext, string.Format("compile unit #{0} (RefId: {1})", compileUnitNumber, compileUnit.RefID));
                                checkResult |= CheckResult.ErrorRepaired;
                                modified = true;
                            }
                            else
                            {
                                m_Services.Logger.LogWarning(comment, ixErrorComment, checkContext, string.Format("compile unit #{0} (RefId: {1})", compileUnitNumber, compileUnit.RefID));
                                checkResult |= CheckResult.ErrorFound;
                            }
                        }
                    }
                    // A dictionary is written back only when at least one of its cultures was
                    // repaired.
                    if (modified)
                    {
                        compileUnit.UpdateElementCommentDictionary(numberOfCommentDictionary, commentDictionary);
                    }
                }
                ++numberOfCommentDictionary;
            }
            return checkResult;
        }

        /// <summary>
        /// Returns true at the first non-empty text, in any culture of any interface comment
        /// attribute of the block, that fails the single-line rules; it logs and repairs nothing.
        /// Null linked objects and entries that are not CoreTextAttribute are skipped.
        /// </summary>
        public bool CheckLineComments(ICoreObject block)
        {
            // The linked object set is disposed when the loop ends or returns early.
            using (var linkedTextAttributeSet = block.GetLinkedObjects(BlockInterfaceBaseData.InterfaceComments))
            {
                foreach (ICoreObject linkedTextAttribute in linkedTextAttributeSet)
                {
                    if (linkedTextAttribute == null)
                    {
                        continue;
                    }

                    var allTextAttributes =
                        (IGenericAttributeSet)linkedTextAttribute.GetAttributeSet(typeof(ICommentsExpandoAttributeSet));
                    foreach (AttributeSetEntry attributeSetEntry in allTextAttributes)
                    {
                        var textAttribte = attributeSetEntry.Value as CoreTextAttribute;
                        if (textAttribte == null)
                        {
                            continue;
                        }

                        foreach (var culture in textAttribte.GetAllCultures())
                        {
                            var comment = textAttribte[culture];
                            if (string.IsNullOrEmpty(comment))
                            {
                                continue;
                            }

                            var ixError = StringSanitizer.Check(comment, RuleSet.SingleLineText);
                            if (ixError >= 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the 1-based position of the unit among its parent's linked sources, so the third
        /// source gives 3. A unit that is not in the list gives IndexOf -1 plus 1, which is 0.
        /// </summary>
        public int GetCompileUnitNumber(ICoreObject compileUnit)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");
            using (var sources = compileUnit.GetParent().GetLinkedObjects(Parent4SourceData.Sources))
                return sources.ToArray().ToList().IndexOf(compileUnit) + 1;
        }

        /// <summary>
        /// Writable only if the object is not read-only, not write-protected, not a locked library
        /// type instance and has no active know-how protection.
        /// </summary>
        public bool IsWritable(IIECPLObject iecplObject)
        {
           return !iecplObject.IsReadOnly && !iecplObject.IsWriteProtected && !iecplObject.IsLockedInstanceOfLibraryUserType && !iecplObject.IsKnowHowProtectionActive();
        }
    }
}
