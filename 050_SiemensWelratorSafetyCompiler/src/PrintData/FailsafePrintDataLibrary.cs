/*
 * Represents one library in the failsafe printout, identified by its GUID, and collects the
 * library elements the safety program uses. Elements are held in a dictionary keyed by core object
 * id, so each element is created once and reused when it is added again. The compile factory and
 * object factory passed in are handed on to each new element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Classic;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    internal class FailsafePrintDataLibrary : IFailsafePrintDataLibrary
    {
        #region Fields

        /// <summary>
        /// Keyed by ObjectId, so there is one element object per core object id.
        /// </summary>
        private Dictionary<ObjectId, IFailsafeLibraryElement> m_Elements;

        #endregion Fields

        #region Properties

        private IClassicCompileFactory CompileFactory { get; }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        #endregion Properties

        #region Structors

        internal FailsafePrintDataLibrary(Guid guid, IClassicCompileFactory compileFactory, IFailsafeObjectFactory failsafeObjectFactory)
        {
            Guid = guid;
            CompileFactory = compileFactory;
            FailsafeObjectFactory = failsafeObjectFactory;
            m_Elements = new Dictionary<ObjectId, IFailsafeLibraryElement>();
        }

        #endregion Structors

        #region Implementation of IFailsafePrintDataLibrary

        /// <summary>
        /// The guid of the library.
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// All used elements of the library.
        /// </summary>
        public List<IFailsafeLibraryElement> UsedLibElements
        {
            get
            {
                // Returns a new list on each call, so callers cannot change the stored elements
                // through it; its order follows dictionary enumeration.
                return m_Elements.Values.ToList();
            }
        }

        /// <summary>
        /// Add an element.
        /// </summary>
        /// <param name="element">The element to be added</param>
        /// <returns>The represent library element.</returns>
        public IFailsafeLibraryElement AddElement(ICoreObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            IFailsafeLibraryElement foundElement;
            // A second add with the same Id returns the existing element; the newly passed core
            // object is not stored.
            if (!m_Elements.TryGetValue(element.Id, out foundElement))
            {
                foundElement = new FailsafeLibraryElement(element, CompileFactory, FailsafeObjectFactory);
                m_Elements.Add(element.Id, foundElement);
            }

            return foundElement;
        }

        #endregion Implementation of IFailsafePrintDataLibrary
    }
}
