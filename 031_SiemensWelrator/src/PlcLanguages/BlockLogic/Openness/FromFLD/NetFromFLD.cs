using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    /// <summary>
    /// This class is responsible for the process of exchanging the FLD Net EOM.
    /// </summary>
    internal class NetFromFLD : IExchangeNetEOM
    {
        private CreateDependency m_Dependency;
        private FLDFromFLD m_Parent;

        private string m_Name;
        private ProgrammingLanguage? m_Language;
        private bool? m_Routed;
        private int? m_RefId;
        private int? m_UId;

        private IList<LabelFromFLD> m_Labels;
        private IList<ReferenceFromFLD> m_References;
        private IList<PartFromFLD> m_Parts;
        private IList<WireFromFLD> m_Wires;

        /// <summary>
        /// Initializes a new instance of the NetFromFLD class which associates it with zero or
        /// one dependency (m_Dependency), and zero or many parts.
        /// </summary>
        /// <param name="dependency">
        /// Dependency of the current operation.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="dependency">dependency</paramref> == null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="dependency">dependency</paramref> is invalid.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="parent">parent</paramref> == null.
        /// </exception>
        public NetFromFLD(CreateDependency dependency, FLDFromFLD parent)
        {
            // CompileUnit and IdentManager are checked up front because the CompileUnit property
            // and Done dereference them without any further checks.
            if (dependency == null)
                throw new ArgumentNullException("dependency");
            if (dependency.CompileUnit == null)
                throw new ArgumentException("dependency.CompileUnit == null",
                    "dependency");
            if (dependency.IdentManager == null)
                throw new ArgumentException("dependency.IdentManager == null",
                    "dependency");
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            m_Dependency = dependency;
        }

        #region IExchangeNetEOM Members

        /// <summary>
        /// Parent for the current Net.
        /// </summary>
        public IExchangeFLDContentEOM Parent
        {
            get { return m_Parent; }
        }

        /// <summary>
        /// Getter for the <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.FlgNetOpnsImpl">FlgNetOpnsImpl</see> for the current Net.
        /// </summary>
        public FlgNetOpnsImpl FlgNetOpnsImpl
        {
            // This is not cached. It always reflects the parent's current instance.
            get { return m_Parent.FlgNetOpnsImpl; }
        }

        /// <summary>
        /// Getter for the list of references.
        /// </summary>
        public IList<ReferenceFromFLD> References
        {
            get { return m_References; }
        }

        #endregion


        /// <summary>
        /// Getter for the <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit">CompileUnit</see> for the current Net.
        /// </summary>
        public ICompileUnit CompileUnit
        {
            get { return Dependency.CompileUnit; }
        }

        /// <summary>
        /// Getter for the <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.CreateDependency">Dependency</see> for the current Net.
        /// </summary>
        public CreateDependency Dependency
        {
            get { return m_Dependency; }
        }

        /// <summary>
        /// This is the method for adding a part to a net.
        /// </summary>
        /// <param name="newPart">Part.</param>
        /// <returns>IExchangePartEOM.</returns>
        private IExchangePartEOM AddNewPart(PartFromFLD newPart)
        {
            // The part list is created lazily, so a net without parts keeps m_Parts null, and Done
            // skips that group.
            if (m_Parts == null)
            {
                m_Parts = new List<PartFromFLD>();
            }
            m_Parts.Add(newPart);
            return newPart;
        }

        /// <summary>
        /// This method adds the name to a net.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>True if the name gets added to the net, false otherwise.</returns>
        public bool AddName(string name)
        {
            // The Add methods below only store the value and always report success. A second call
            // overwrites the earlier value.
            m_Name = name;
            return true;
        }

        /// <summary>
        /// This method adds a programming language to a net.
        /// </summary>
        /// <param name="language">Programming language (FBD or LAD).</param>
        /// <returns>True if the language gets added to the net, false otherwise.</returns>
        public bool AddLang(ProgrammingLanguage language)
        {
            m_Language = language;
            return true;
        }

        /// <summary>
        /// This method adds routed state to a net.
        /// </summary>
        /// <param name="routed">Routed state (routed or not).</param>
        /// <returns>True if the routed state gets saved to the net, false otherwise.</returns>
        public bool AddRouted(bool routed)
        {
            m_Routed = routed;
            return true;
        }

        /// <summary>
        /// This method adds a reference ID to a net.
        /// </summary>
        /// <param name="refId">Reference ID.</param>
        /// <returns>True if the reference ID gets added to the net, false otherwise.</returns>
        public bool AddRefId(int refId)
        {
            m_RefId = refId;
            return true;
        }

        /// <summary>
        /// This method adds UId to a net.
        /// </summary>
        /// <param name="uId">UId.</param>
        /// <returns>True if the UId gets added to the net, false otherwise.</returns>
        public bool AddUId(int uId)
        {
            m_UId = uId;
            return true;
        }

        /// <summary>
        /// This method marks the beginning of a label.
        /// </summary>
        /// <returns>IExchangeReferenceEOM.</returns>
        public IExchangeReferenceEOM AddLabel()
        {
            // Labels are kept in a separate list from references, even though both are handed out
            // as IExchangeReferenceEOM.
            LabelFromFLD label = new LabelFromFLD(this);
            if (m_Labels == null)
            {
                m_Labels = new List<LabelFromFLD>();
            }
            m_Labels.Add(label);

            return label;
        }

        /// <summary>
        /// This method marks the beginning of a part.
        /// </summary>
        /// <returns>IExchangePartEOM.</returns>
        public IExchangePartEOM AddPart()
        {
            return AddNewPart(new PartFromFLD(this));
        }

        /// <summary>
        /// This method marks the beginning of a call part.
        /// </summary>
        /// <returns>IExchangeCallPartEOM.</returns>
        public IExchangeCallPartEOM AddCallPart()
        {
            // The cast cannot fail, because AddNewPart returns the same object it was given.
            return (IExchangeCallPartEOM)AddNewPart(new CallPartFromFLD(this));
        }

        /// <summary>
        /// This method marks the beginning of an instruction part.
        /// </summary>
        /// <returns>IExchangeInstructionPartEOM.</returns>
        public IExchangeInstructionPartEOM AddInstructionPart()
        {
            return (IExchangeInstructionPartEOM)AddNewPart(new InstructionPartFromFLD(this));
        }

        /// <summary>
        /// This method marks the beginning of a reference.
        /// </summary>
        /// <returns>IExchangeReferenceEOM.</returns>
        public IExchangeReferenceEOM AddReference()
        {
            // ReferenceFromFLD.Done only writes an access for references found in this list. That
            // is why each reference is registered here at creation.
            ReferenceFromFLD reference = new ReferenceFromFLD(this);
            if (m_References == null)
            {
                m_References = new List<ReferenceFromFLD>();
            }
            m_References.Add(reference);

            return reference;
        }

        /// <summary>
        /// This method marks the beginning of a wire.
        /// </summary>
        /// <returns>IExchangeWireEOM.</returns>
        public IExchangeWireEOM AddWire()
        {
            WireFromFLD wire = new WireFromFLD(this);
            if (m_Wires == null)
            {
                m_Wires = new List<WireFromFLD>();
            }
            m_Wires.Add(wire);

            return wire;
        }

        /// <summary>
        /// This method is getting called when everything is read about the net.
        /// </summary>
        /// <returns>True if the net is correctly read, false otherwise.</returns>
        public bool Done()
        {
            IIdentManager identManager = this.Dependency.IdentManager;

            // Every element is finished inside one registration scope of the ident manager, and
            // the scope is disposed before the method returns, also if a Done call throws.
            using (identManager.Register())
            {
                // Labels, references, parts and wires are finished in this order. Wires come last
                // and get the ident manager itself instead of the dependency.
                if (m_Labels != null)
                {
                    if (m_Labels.Count > 0)
                    {
                        foreach (LabelFromFLD label in m_Labels)
                            label.Done(this.Dependency);
                    }
                }
                if (m_References != null)
                {
                    if (m_References.Count > 0)
                    {
                        foreach (ReferenceFromFLD reference in m_References)
                            reference.Done(this.Dependency);
                    }
                }
                if (m_Parts != null)
                {
                    if (m_Parts.Count > 0)
                    {
                        foreach (PartFromFLD part in m_Parts)
                            part.Done(this.Dependency);
                    }
                }
                if (m_Wires != null)
                {
                    if (m_Wires.Count > 0)
                    {
                        foreach (WireFromFLD wire in m_Wires)
                            wire.Done(identManager);
                    }
                }
            }

            // This always returns true, because no element's return value is checked. Failures
            // surface only as exceptions.
            return true;
        }
    }
}
