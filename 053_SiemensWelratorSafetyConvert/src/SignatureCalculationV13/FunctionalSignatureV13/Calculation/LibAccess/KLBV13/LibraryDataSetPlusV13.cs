/*
 * Keeps the knowledge base's input entries in a list and its outputs in a dictionary keyed by
 * string, which LibraryKnowHowPlusV13 looks up by an input's OutputId. The base class drives the
 * life cycle through the override hooks. Create allocates both collections, clear empties them,
 * free drops them, and select reader supplies the XML reader that fills them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.KnowHow.Readers;
using Siemens.Welrator.Safety.Tia.KnowHow.DataSets;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.KLBV13 {
    /// <summary>
    /// Library data set for the F-library. Includes the inputs from the KLB and
    /// versioning relevant outputs. The data is exclusively filled by the xml reader.
    /// </summary>
    internal class LibraryDataSetPlusV13 : DataSetAbstract, ILibraryDataSetPlusV13 {
        private List<ILibElementInput> m_LkbInputs;
        private Dictionary<string, ILibElementInfo> m_LkbOutputs;

        public LibraryDataSetPlusV13() {
            CreateDataSetMembers();
        }

        public List<ILibElementInput> LkbInputs {
            get { return m_LkbInputs; }
        }

        public Dictionary<string, ILibElementInfo> LkbOutputs {
            get { return m_LkbOutputs; }
        }

        protected override bool OnCreateDataSetMembers() {
            m_LkbInputs = new List<ILibElementInput>();
            m_LkbOutputs = new Dictionary<string, ILibElementInfo>();
            return true;
        }

        /// <summary>
        /// Clearing keeps the collection instances and needs them to exist. After
        /// OnFreeDataSetMembers both fields are null, and the properties then return null.
        /// </summary>
        protected override void OnClearDataSetMembers() {
            m_LkbInputs.Clear();
            m_LkbOutputs.Clear();
        }

        protected override void OnFreeDataSetMembers() {
            m_LkbInputs = null;
            m_LkbOutputs = null;
        }

        protected override IKnowHowReader OnSelectReader() {
            // A new reader instance is returned on each call.
            return new FLibraryKnowHowXmlReaderPlusV13();
        }
    }
}
