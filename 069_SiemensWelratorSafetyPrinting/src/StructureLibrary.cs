using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Content and layout of the library printing engine
    /// </summary>
    internal abstract class StructureLibrary : Structure
    {
        #region node names
        /// <summary>
        /// "LibraryCompleteName"
        /// </summary>
        protected const string LibraryCompleteName = "LibraryCompleteName";
        /// <summary>
        /// "Origin"
        /// </summary>
        protected const string Origin = "Origin";
        /// <summary>
        /// "Internal"
        /// </summary>
        protected const string Internal = "Internal";
        /// <summary>
        /// "External"
        /// </summary>
        protected const string External = "External";
        /// <summary>
        /// "Header"
        /// </summary>
        protected const string Header = "Header";
        /// <summary>
        /// "AlternativeText"
        /// </summary>
        protected const string AlternativeText = "AlternativeText";
        /// <summary>
        /// "Library"
        /// </summary>
        protected const string Library = "Library";
        /// <summary>
        /// "Guid"
        /// </summary>
        protected const string Guid = "Guid";
        /// <summary>
        /// "LibraryContent"
        /// </summary>
        protected const string LibraryContent = "LibraryContent";
        /// <summary>
        /// "LibraryElement"
        /// </summary>
        protected const string LibraryElement = "LibraryElement";
        /// <summary>
        /// "LibraryPart"
        /// </summary>
        protected const string LibraryPart = "LibraryPart";
        #endregion

        /// <summary>
        /// "Instructions (other optional package)"
        /// </summary>
        protected const string ExternalLibraryCompleteNameValue = "Instructions (other optional package)";

        /// <summary>
        /// StructurePrint: structure prefix
        /// </summary>
        /// <returns></returns>
        protected override string GetContentPrefix()
        {
            // Prefix for the content item ids of the library section.
            return "_2_Library";
        }

        /// <summary>
        /// Get all safety libraries contained in the list of allLibraries
        /// </summary>
        /// <param name="allLibraries">The list of allLibraries.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">allLibraries</exception>
        protected List<IFailsafePrintDataLibrary> GetAllSafetyLibraries(List<IFailsafePrintDataLibrary> allLibraries)
        {
            if (allLibraries == null)
            {
                throw new ArgumentNullException(nameof(allLibraries));
            }

            // Membership is by GUID only; the SafeSys library is not in the list, so it is never
            // returned here.
            return allLibraries.Where(t => SafetyLibGuids.AllSafetyLibGuidsList.Contains(t.Guid)).ToList();
        }

        /// <summary>
        /// Return safety library with specified GUID
        /// </summary>
        /// <param name="libraries">The list of libraries.</param>
        /// <param name="guid">The specific guid.</param>
        /// <returns>
        /// return library with guid as guid
        /// </returns>
        protected IFailsafePrintDataLibrary GetSpecificLib(List<IFailsafePrintDataLibrary> libraries, Guid guid)
        {
            // Returns null when no library has the GUID; callers must check for it.
            if (libraries == null)
            {
                throw new ArgumentNullException(nameof(libraries));
            }
            foreach (IFailsafePrintDataLibrary lib in libraries)
            {
                if (lib.Guid == guid)
                {
                    return lib;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the list of library elements containing for all libraries in srcLib
        /// </summary>
        /// <param name="safetyLib">The safety lib.</param>
        /// <returns></returns>
        protected List<IFailsafeLibraryElement> GetUsedLibElements(List<IFailsafePrintDataLibrary> safetyLib)
        {
            // Elements are concatenated in library order without removing duplicates; sort
            // afterwards for a stable print.
            return safetyLib.SelectMany(t => t.UsedLibElements).ToList();
        }

        /// <summary>
        /// Gets a subset containing only external libraries
        /// </summary>
        /// <param name="libraries">The list of printdata libraries.</param>
        /// <returns>
        /// collection of IFailsafePrintDataLibrary Object containing GUID, version, status and a list of library instructions
        /// </returns>
        protected IEnumerable<IFailsafePrintDataLibrary> GetExternalLibs(IEnumerable<IFailsafePrintDataLibrary> libraries)
        {
            // External means neither a listed safety library nor SafeSys. The query is deferred
            // and runs again on each enumeration.
            return libraries.Where(x => !SafetyLibGuids.AllSafetyLibGuidsList.Contains(x.Guid) && x.Guid != SafetyLibGuids.SafeSysLibGuid);
        }

        /// <summary>
        /// Sorts the list of IFailsafeLibraryElement according to alphabetical order.
        /// </summary>
        /// <param name="libraryElements">The list of library elements.</param>
        protected void SortLexical(List<IFailsafeLibraryElement> libraryElements)
        {
            if (libraryElements != null)
            {
                // Ordinal compare keeps the order independent of culture, so upper case names sort
                // before lower case, e.g. "Zeta" before "alpha".
                libraryElements.Sort(delegate (IFailsafeLibraryElement e0, IFailsafeLibraryElement e1)
                { return string.Compare(e0.ElementName, e1.ElementName, StringComparison.Ordinal); });
            }
        }

        /// <summary>
        /// Sorts the list of library parts Failsafe library part according to alphabetical order.
        /// </summary>
        /// <param name="libraryParts">The list of library parts.</param>
        protected void SortLexical(List<IFailsafeLibraryPart> libraryParts)
        {
            if (libraryParts != null)
            {
                libraryParts.Sort(delegate (IFailsafeLibraryPart p0, IFailsafeLibraryPart p1)
                { return string.Compare(p0.Name, p1.Name, StringComparison.Ordinal); });
            }
        }

        /// <summary>
        /// Return name of library element
        /// </summary>
        /// <param name="libraryElement">FailsafeLibraryElement library element with some properties (name, enabled, language).</param>
        /// <returns>Name of the LibraryElement</returns>
        protected string GetLibraryElementName(IFailsafeLibraryElement libraryElement)
        {
            if (libraryElement == null)
            {
                return "??";
            }            

            string libraryElementName = libraryElement.ElementName;

            // Both null and empty names print as "??".
            return !string.IsNullOrEmpty(libraryElementName)
                       ? libraryElementName
                       : "??";       
        }

        /// <summary>
        /// Return Version of LibraryElement wiith usedLibaryElementVersion as version 
        /// </summary>
        /// <param name="libraryElement">FailsafeLibraryElement library element with some properties (name, enabled, language).</param>
        /// <returns>Version of the LibraryElement</returns>
        protected string GetLibraryElementUsedVersion(IFailsafeLibraryElement libraryElement)
        {
            if (libraryElement == null)
            {
                return "??";
            }

            string libraryElementVersion = libraryElement.UsedVersion;

            // A missing version prints "--" rather than "??", so an element without a version is
            // told apart from a missing element.
            return !string.IsNullOrEmpty(libraryElementVersion)
                       ? libraryElementVersion
                       : "--";
        }
    }
}
