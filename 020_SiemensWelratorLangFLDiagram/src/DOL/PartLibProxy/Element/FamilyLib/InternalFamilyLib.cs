/*
 * Loads internal family definitions lazily from the part-library data streams and looks them up by
 * FamilyType. The first call to GetFamilies or GetFLDInternalFamily runs InitFamilies.
 * InitFamilies reads each stream with FamilyLibXmlReader and keys every family by the enum value
 * parsed from its name. The only initialization marker is m_Families being non-null. If
 * AddFamiliesToDictionary runs before the first lookup, InitFamilies never runs, so the package
 * streams are never read.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Jobs;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

    internal class InternalFamilyLib : IInternalFamilyLib
    {
        /// <summary>
        /// Null until the first load or the first AddFamiliesToDictionary call, and never reset
        /// afterwards.
        /// </summary>
        private IDictionary<FamilyType, IFLDInternalFamily> m_Families;

        private void EnsureIsInitialized()
        {
            if (!IsInitialized())
            {
                InitFamilies();
            }
        }

        private bool IsInitialized()
        {
            return m_Families != null;
        }

        private void InitFamilies()
        {
            m_Families = new Dictionary<FamilyType, IFLDInternalFamily>();
            // Each stream is parsed on its own. ReadFamilies returns null for a stream already at
            // EOF, and AddFamiliesToDictionary ignores that null.
            foreach (Stream stream in PackageAccess.GetDataStreamsForPartLibProxy())
            {
                var familyLibXmlReader = new FamilyLibXmlReader(XmlReader.Create(stream,
                    InternalLibXmlReaderSettings.GetNewFamilyLibXmlReaderSettings()));
                IList<IFLDInternalFamily> newFamilies = familyLibXmlReader.ReadFamilies();
                AddFamiliesToDictionary(newFamilies);
            }
        }

        internal void AddFamiliesToDictionary(IList<IFLDInternalFamily> newFamilies)
        {
            if (newFamilies == null) return;
            if (m_Families == null) m_Families = new Dictionary<FamilyType, IFLDInternalFamily>();
            foreach (IFLDInternalFamily familyType in newFamilies)
            {
                // FamilyName must exactly match a FamilyType member name, or Enum.Parse throws
                // ArgumentException. Dictionary.Add throws if two families parse to the same type,
                // for example when they come from different streams; families added before the
                // throw stay in the dictionary.
                var type = (FamilyType)System.Enum.Parse(typeof(FamilyType), familyType.FamilyName);
                m_Families.Add(type, familyType);
            }
        }


        /// <summary>
        /// Gets all internal family definitions
        /// </summary>
        /// <returns>List of all internal families</returns>
        public IEnumerable<IFLDInternalFamily> GetFamilies()
        {
            EnsureIsInitialized();
            // Returns the dictionary's live Values collection, not a snapshot.
            return m_Families.Values;
        }

        /// <summary>
        ///     Searches for a Family by familyType in the FLDInternalFamilies.
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>found family if successfull or null</returns>
        public IFLDInternalFamily GetFLDInternalFamily(FamilyType familyType)
        {
            EnsureIsInitialized();
            IFLDInternalFamily fldInternalFamily;
            // A family type that was never loaded yields null rather than an exception.
            if (!m_Families.TryGetValue(familyType, out fldInternalFamily))
            {
                fldInternalFamily = null;
            }

            return fldInternalFamily;
        }
    }
}
