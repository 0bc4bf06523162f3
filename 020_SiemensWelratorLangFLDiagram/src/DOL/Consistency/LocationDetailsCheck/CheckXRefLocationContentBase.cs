/*
 * Shared base for the detailed cross-reference location checks. It classifies each compare result
 * as either a mismatch that a recompile could explain (a warning) or a real error. It also formats
 * the existing and expected locations into indented text and routes each result to one of three
 * abstract logging hooks that derived classes implement. LogMessages is the entry point for
 * derived classes after a check or repair. It walks the UId-based and ident-based lists of both
 * result containers, builds text with GetDisplayStringForCompareResult and decides severity
 * through the IsOnlyWarning overloads, which drill from a whole result to each element and then to
 * single location pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FCOs;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck
{
    internal abstract class CheckXRefLocationContentBase
    {
        /// <summary>
        /// Required by the constructor; used only by GetXRefAccessKindBase to map access kinds to
        /// their base form.
        /// </summary>
        protected readonly IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;

        /// <summary>
        /// Helper function for logging warnings with LocationDetailsCheck related data.
        /// </summary>
        /// <param name="details">The string with LocationDetailsData/ handles that can not be compared.</param>
        /// <param name="compileUnit">The concerned CompileUnits.</param>
        protected abstract void LogDetailLocationCompareWarning(string details, ICompileUnit compileUnit);

        /// <summary>
        /// Helper function for logging errors found by the comparison of the LocationDetailsCheck related data.
        /// </summary>
        /// <param name="details">The string with LocationDetailsData/ handles that can not be compared.</param>
        /// <param name="compileUnit">The concerned CompileUnits.</param>
        protected abstract void LogDetailLocationCompareError(string details, ICompileUnit compileUnit);

        /// <summary>
        /// Helper function for logging repairs for LocationDetailsCheck related data.
        /// </summary>
        /// <param name="details">The string with LocationDetailsData/ handles that can not be compared.</param>
        /// <param name="compileUnit">The concerned CompileUnits.</param>
        protected abstract void LogDetailLocationCompareRepair(string details, ICompileUnit compileUnit);

        protected CheckXRefLocationContentBase(IBlockLogicExtractionInterface blockLogicExtractionInterface)
        {
            m_BlockLogicExtractionInterface = blockLogicExtractionInterface ?? throw new ArgumentNullException(nameof(blockLogicExtractionInterface));
        }

        /// <summary>
        /// This function tries to return 'true' when the given warning might be repaired with a simple CC build.
        /// <p/>
        /// This function is used when the language consitency check checks FLD code blocks, which should be recompiled via CC build.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        protected bool IsOnlyWarning(ILocationDetailsCompareResultForCUC error, bool blockRequiresCompile)
        {
            // Returns true only if every element of the result passes the element-level test; the
            // loop stops at the first element that fails. A result whose element infos are null
            // counts as a warning.
            bool onlyWarning = true;

            var elementInfos = error.GetElementInfos();

            if (elementInfos != null)
            {
                foreach (var element in elementInfos)
                {
                    onlyWarning &= IsOnlyWarning(element, blockRequiresCompile);
                    if (!onlyWarning)
                    {
                        break;
                    }
                }
            }

            return onlyWarning;
        }

        /// <summary>
        /// This function tries to return 'true' when the given error might be repaired with a simple CC build.
        /// <p/>
        /// This function is used when the language consitency check checks FLD code blocks, which should be recompiled via CC build.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        protected bool IsOnlyWarning(ILocationDetailsCompareResultElementForCUC errorElementResult, bool blockRequiresCompile)
        {
            bool onlyWarning = true;

            // Different numbers of existing and expected locations can't be explained by a
            // recompile, so this is an error. Null elements or lists count as zero, so two empty
            // or missing lists fall through both branches and leave the result true.
            if ((errorElementResult?.ExistingLocations?.Count ?? 0) != (errorElementResult?.ExpectedLocations?.Count ?? 0))
            {
                onlyWarning = false;
            }
            else if ((errorElementResult?.ExistingLocations?.Count ?? 0) == (errorElementResult?.ExpectedLocations?.Count ?? 0)
                && (errorElementResult?.ExistingLocations?.Count ?? 0) > 0)
            {
                // Null entries of the expected list are dropped here. An element whose overall
                // counts matched can therefore still fail the per-UId count comparison below if
                // its expected list contained nulls.
                var expectedUIdSorted = errorElementResult.ExpectedLocations.Where(a => a.HasValue).Select(a => a.Value).ToList();
                var existingUIdSorted = errorElementResult.ExistingLocations;

                // Locations are grouped by each concerned UId and compared pairwise by position
                // within the group, so the order of each list matters. For example, for UId 5 with
                // existing [A, B] and expected [A', B'], A is compared with A' and B with B'.
                // Existing locations whose UId is not in ConcernedUIds are not looked at in this
                // branch.
                foreach (int uId in errorElementResult.ConcernedUIds)
                {
                    var expectedLocationsWithCurrentUId = expectedUIdSorted.Where(a => a.UId == uId).ToList();
                    var existingLocationsWithCurrentUId = existingUIdSorted.Where(a => a.UId == uId).ToList();

                    // A different number of locations for one UId is treated as an error.
                    if (expectedLocationsWithCurrentUId.Count != existingLocationsWithCurrentUId.Count)
                    {
                        onlyWarning = false;
                        break;
                    }

                    for (int i = 0; i < expectedLocationsWithCurrentUId.Count; i++)
                    {
                        var existingXRef = existingLocationsWithCurrentUId[i];
                        var expectedXRef = expectedLocationsWithCurrentUId[i];

                        // The flag is overwritten rather than combined, but the break right after
                        // a false result keeps it false.
                        onlyWarning = IsOnlyWarning(errorElementResult.Ident, existingXRef, expectedXRef, blockRequiresCompile);

                        if (!onlyWarning)
                        {
                            break;
                        }
                    }

                    if (!onlyWarning)
                    {
                        break;
                    }
                }
            }



            return onlyWarning;
        }

        /// <summary>
        /// Compares one existing location against its expected counterpart. Any difference in line
        /// number, name (ordinal, case-sensitive), net id, operation id, UId or hidden flag makes
        /// it an error; only an access-kind difference may still be tolerated.
        /// </summary>
        private bool IsOnlyWarning(IIdent sourceIdent, CrossRefLocation existingXRef, CrossRefLocation expectedXRef, bool blockRequiresCompile)
        {
            if (existingXRef.LineNo != expectedXRef.LineNo)
            {
                return false;
            }

            if (!string.Equals(existingXRef.Name, expectedXRef.Name, StringComparison.Ordinal))
            {
                return false;
            }

            if (existingXRef.NetId != expectedXRef.NetId)
            {
                return false;
            }

            if (existingXRef.OperationId != expectedXRef.OperationId)
            {
                return false;
            }

            if (existingXRef.UId != expectedXRef.UId)
            {
                return false;
            }

            if (existingXRef.Hidden != expectedXRef.Hidden)
            {
                return false;
            }

            if (existingXRef.AccessKind != expectedXRef.AccessKind)
            {

                // Without a pending compile, any access-kind difference is an error.
                if (blockRequiresCompile)
                {
                    // When the code block requires a compile, then it is also okay when the code block is compiled
                    // differntly. For example: The expected access kind is an operand, but actually there is an
                    // operand with the same IID existent in the block and therefore the compiler has used a symbol

                    var existingBaseAccessKind = GetXRefAccessKindBase(existingXRef.AccessKind);
                    var expectedBaseAccessKind = GetXRefAccessKindBase(expectedXRef.AccessKind);

                    // Kinds that reduce to the same value through GetXRefAccessKindBase are
                    // accepted.
                    if (existingBaseAccessKind == expectedBaseAccessKind)
                    {
                        return true;
                    }

                    // For an ident with a valid IID in block-local scope, a switch between any two
                    // parameter kinds is also accepted. For example, existing OutParam against
                    // expected InParam passes here, while existing InParam against a non-parameter
                    // kind does not.
                    if (sourceIdent != null
                        && sourceIdent.IdentState.HasFlag(IdentStates.ValidIId)
                        && sourceIdent.Scope == OperandScope.BlockLocal
                        && IsAnyParameterAccess(existingBaseAccessKind)
                        && IsAnyParameterAccess(expectedBaseAccessKind)
                    )
                    {
                        return true;
                    }
                }

                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Covers the in, in-out and out parameter kinds, each in plain and symbol form.
        /// </summary>
        private static bool IsAnyParameterAccess(CrossRefAccessKind accessKind)
        {
            if (accessKind == CrossRefAccessKind.InParam
                || accessKind == CrossRefAccessKind.SymbolInParam
                || accessKind == CrossRefAccessKind.InOutParam
                || accessKind == CrossRefAccessKind.SymbolInOutParam
                || accessKind == CrossRefAccessKind.OutParam
                || accessKind == CrossRefAccessKind.SymbolOutParam)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the base access kind of the given one.
        /// <para />
        /// Symbols have now their own variants of the CrossRefAccessKinds.
        /// Therefore check against x except SymbolX can be error-prone.
        /// </summary>
        protected CrossRefAccessKind GetXRefAccessKindBase(
            CrossRefAccessKind accessKind)
        {
            // Asks the extraction interface for the basic kind, with false as the second argument.
            // When that yields the generic SymbolAccess, the original kind is kept instead, so
            // distinct symbol kinds are not merged into one value.
            CrossRefAccessKind baseOrAndSymbolAccessKind =
                m_BlockLogicExtractionInterface.GetBasicOrAndSymbolAccessKind(accessKind, false);
            return baseOrAndSymbolAccessKind == CrossRefAccessKind.SymbolAccess
                ? accessKind
                : baseOrAndSymbolAccessKind;
        }

        /// <summary>
        /// Maps each compile unit's RefID to its 1-based position in the collection; for example,
        /// units at indices 0, 1 and 2 become network numbers 1, 2 and 3. Dictionary.Add throws
        /// ArgumentException if two units share a RefID.
        /// </summary>
        protected static IDictionary<int, int> GetCompileUnitRefIdToNetworkNumberDict(ICompileUnitCollection compileUnitCollection)
        {
            IDictionary<int, int> compileUnitRefIdToNetworkNumber = new Dictionary<int, int>();
            foreach (var currentCompileUnit in compileUnitCollection)
            {
                compileUnitRefIdToNetworkNumber.Add(currentCompileUnit.RefID, compileUnitCollection.IndexOf(currentCompileUnit) + 1);
            }

            return compileUnitRefIdToNetworkNumber;
        }

        /// <summary>
        /// Returns an empty string when there are no element infos. Otherwise it returns a leading
        /// line break followed by one block per element, which LogMessages then indents.
        /// </summary>
        protected static string GetDisplayStringForCompareResult(ILocationDetailsCompareResultForCUC error, IDictionary<int, int> compileUnitRefIdToNetworkNumber)
        {
            string display = string.Empty;

            var elementInfos = error.GetElementInfos();

            if (elementInfos != null)
            {
                var builder = new StringBuilder();
                builder.AppendLine();

                foreach (var element in elementInfos)
                {
                    builder.Append(GetDisplayStringForCompareResult(element, compileUnitRefIdToNetworkNumber));
                }

                display = builder.ToString();
            }

            return display;
        }

        protected static string GetDisplayStringForCompareResult(ILocationDetailsCompareResultElementForCUC errorElementResult, IDictionary<int, int> compileUnitRefIdToNetworkNumber)
        {
            var sb = new StringBuilder();
            // The ident's display text and RefId fall back to empty strings when the element or
            // its ident is null.
            sb.AppendLine($"  The following XRefLocations are from IIdent '{errorElementResult?.Ident?.Display() ?? string.Empty}' RefId '{errorElementResult?.Ident?.RefId.ToString() ?? string.Empty}'.");

            sb.AppendLine("      Existing XRefs:");
            foreach (var xRef in errorElementResult.ExistingLocations)
            {
                sb.AppendLine("          " + GetStringFromXRef(xRef, compileUnitRefIdToNetworkNumber));
            }

            sb.AppendLine("      Expected XRefs:");
            // Expected entries are nullable; a null entry prints as 'null' through
            // GetStringFromXRef.
            foreach (var xRef in errorElementResult.ExpectedLocations)
            {
                sb.AppendLine("          " + GetStringFromXRef(xRef, compileUnitRefIdToNetworkNumber));
            }

            return sb.ToString();
        }

        private static string GetStringFromXRef(CrossRefLocation? xRef, IDictionary<int, int> compileUnitRefIdToNetworkNumber)
        {
            if (xRef == null)
            {
                return "null";
            }

            var builder = new StringBuilder();

            builder.Append($"NetID: {xRef.Value.NetId}");
            builder.Append($", UID: {xRef.Value.UId}");
            builder.Append($", LineNo: {xRef.Value.LineNo}");
            builder.Append($", OperationID: {xRef.Value.OperationId}");
            builder.Append($", XRefHidden: {xRef.Value.Hidden}");
            builder.Append($", AccessKind: {xRef.Value.AccessKind}");
            builder.Append(", Name: " + (xRef.Value.Name == null ? "null" : "'" + xRef.Value.Name + "'"));

            // The network number is appended only when a map is given and the location's NetId
            // matches a compile-unit RefID in it; otherwise the line ends after the name.
            if (compileUnitRefIdToNetworkNumber != null)
            {

                if (compileUnitRefIdToNetworkNumber.ContainsKey(xRef.Value.NetId))
                {
                    builder.Append($", Network Number: {compileUnitRefIdToNetworkNumber[xRef.Value.NetId]}");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Logs the messages for the results of the detailed XRef check or repair of a code block.
        /// </summary>
        /// <param name="repair"></param>
        /// <param name="blockRequiresCompile"></param>
        /// <param name="nothingFound"></param>
        /// <param name="compileUnitRefIdToNetworkNumber"></param>
        /// <param name="compileUnit"></param>
        /// <param name="checkResultContainer"></param>
        /// <param name="repairResultContainer"></param>
        /// <returns></returns>
        protected bool LogMessages(bool repair, bool blockRequiresCompile, bool nothingFound, IDictionary<int, int> compileUnitRefIdToNetworkNumber, ICompileUnit compileUnit, IResultContainerForCUC checkResultContainer, IResultContainerForCUC repairResultContainer)
        {
            // The incoming nothingFound is returned unchanged unless some list in either container
            // is non-empty, which sets it to false. For check results in repair mode, every result
            // goes to the repair hook. Otherwise a result for which IsOnlyWarning is false goes to
            // the error hook and one for which it is true goes to the warning hook; the local flag
            // holds the negation.
            if (checkResultContainer != null)
                {
                    if (checkResultContainer.LocationsWithErrorsUIdBased?.Count > 0)
                    {
                        nothingFound = false;

                        foreach (var error in checkResultContainer.LocationsWithErrorsUIdBased)
                        {
                            string details = "\r\nUId sorted summary:" + GetDisplayStringForCompareResult(error, compileUnitRefIdToNetworkNumber);
                            // Prefixes six spaces and inserts six more after every CRLF, so each
                            // line of the summary is indented one level below the log entry.
                            details = "      " + details.Replace("\r\n", "\r\n      ");

                            bool onlyWarning = !IsOnlyWarning(error, blockRequiresCompile);

                            if (repair)
                            {
                                LogDetailLocationCompareRepair(details, compileUnit);
                            }
                            else if (onlyWarning)
                            {
                                LogDetailLocationCompareError(details, compileUnit);
                            }
                            else
                            {
                                LogDetailLocationCompareWarning(details, compileUnit);
                            }
                        }
                    }

                    // Ident-based results follow the same severity rules as the UId-based ones
                    // above; only the heading text differs.
                    if (checkResultContainer.LocationsWithErrorsIdentBased?.Count > 0)
                    {
                        nothingFound = false;

                        foreach (var error in checkResultContainer.LocationsWithErrorsIdentBased)
                        {
                            string details = "\r\nIdent based summary: \r\n" + GetDisplayStringForCompareResult(error, compileUnitRefIdToNetworkNumber);
                            details = "      " + details.Replace("\r\n", "\r\n      ");

                            bool onlyWarning = !IsOnlyWarning(error, blockRequiresCompile);

                            if (repair)
                            {
                                LogDetailLocationCompareRepair(details, compileUnit);
                            }
                            else if (onlyWarning)
                            {
                                LogDetailLocationCompareError(details, compileUnit);
                            }
                            else
                            {
                                LogDetailLocationCompareWarning(details, compileUnit);
                            }
                        }
                    }

                }

                // Results left in the repair container are never logged as repairs. They are split
                // into errors and warnings by IsOnlyWarning directly, with the same outcome as the
                // non-repair check branch.
                if (repairResultContainer != null)
                {
                    if (repairResultContainer.LocationsWithErrorsUIdBased?.Count > 0)
                    {
                        nothingFound = false;

                        foreach (var error in repairResultContainer.LocationsWithErrorsUIdBased)
                        {
                            string details = "\r\nUId sorted summary: \r\n" + GetDisplayStringForCompareResult(error, compileUnitRefIdToNetworkNumber);
                            details = "      " + details.Replace("\r\n", "\r\n      ");

                            bool onlyWarning = IsOnlyWarning(error, blockRequiresCompile);

                            if (!onlyWarning)
                            {
                                LogDetailLocationCompareError(details, compileUnit);
                            }
                            else
                            {
                                LogDetailLocationCompareWarning(details, compileUnit);
                            }
                        }
                    }

                    if (repairResultContainer.LocationsWithErrorsIdentBased?.Count > 0)
                    {
                        nothingFound = false;

                        foreach (var error in repairResultContainer.LocationsWithErrorsIdentBased)
                        {
                            string details = "\r\nIdent based summary: \r\n" + GetDisplayStringForCompareResult(error, compileUnitRefIdToNetworkNumber);
                            details = "      " + details.Replace("\r\n", "\r\n      ");

                            bool onlyWarning = IsOnlyWarning(error, blockRequiresCompile);

                            if (!onlyWarning)
                            {
                                LogDetailLocationCompareError(details, compileUnit);
                            }
                            else
                            {
                                LogDetailLocationCompareWarning(details, compileUnit);
                            }
                        }
                    }
                }

            return nothingFound;
        }
    }
}
