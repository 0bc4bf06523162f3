using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.GateTypeMapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper
{
    internal class NetAccessHelper : IFLDNetAccessHelper
    {
        private IMapper m_GateTypeMapper;

        public NetAccessHelper(Net net)
        {
            Net = net ?? throw new ArgumentNullException("net");
        }

        protected Net Net { get; }


        #region IFLDNet


        /// <summary>
        /// Gets a new gate type mapper instance.
        /// </summary>
        /// <value>The gate type mapper instance.</value>
        public IMapper GateTypeMapper
        {
            get {
                // Created on first use and reused afterwards by this helper, so the "new instance"
                // in the summary applies per helper. The check is not thread safe.
                if (m_GateTypeMapper == null)
                {
                    m_GateTypeMapper = DOL.GateTypeMapper.Factory.GetNewGateTypeMapper();
                }

                return m_GateTypeMapper;
            }
        }

        /// <summary>
        /// Gets the powerline <see cref="IFLDWire"/>.
        /// </summary>
        /// <value>The powerline.</value>
        public IFLDWire GetPowerlineWire()
        {
            // Returns null when no wire is marked Powerline; with several, the one chosen depends
            // on the enumeration order of Wires.
            return Net.Wires.Values.FirstOrDefault(a => a.Powerline);
        }

        /// <summary>
        /// Determines whether this instance is empty.
        /// </summary>
        /// <returns><c>true</c> if this instance is empty; otherwise, <c>false</c>.</returns>
        public bool IsEmpty()
        {
            return Net.IsEmpty();
        }

        /// <summary>
        /// Gets a new reverse converter beetween the interfaces of this assembly and the interface of '.\Siemens.Welrator.PlcLanguages.FLDiagram'.
        /// </summary>
        /// <value>The fld to tree.</value>
        public IFLDFldToTree GetNewFldToTree()
        {
            return (FldToTree)Net.NewTree(typeof(FldToTree));
        }

        /// <summary>
        /// Gets a new <see cref="IFLDTreeToFup"/> instance.
        /// </summary>
        /// <value>To fup tree converter instance.</value>
        public IFLDTreeToFup GetNewTreeToFup()
        {
            return (TreeToFup)Net.NewTree(typeof(TreeToFup));
        }

        /// <summary>
        /// Gets a new <see cref="IFLDAwlToTree"/> instance.
        /// </summary>
        /// <value>To awl tree converter instance.</value>
        public IFLDAwlToTree GetNewAlwToTree()
        {
            // Cast to the interface instead of the concrete type as in the other two getters.
            return (IFLDAwlToTree)Net.NewTree(typeof(AwlToTree));
        }

        /// <summary>
        /// Copies <see cref="IFLDNet"/> to new instance.
        /// </summary>
        /// <param name="dependency">Dependency to use with new instance.</param>
        /// <returns>Copy of <see cref="IFLDNet"/> or <c>null</c> on error.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="dependency"/> is <c>null</c>.
        /// </exception>
        public IFLDNet CopyToNewNet(IFLDNetDependency dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            IFLDNet newNet = new Net(dependency);
            Serialization.ExchangeInterface.Current.IExchangeFLDContentCurrent scs;
            Serialization.Feedback.Interface.IErrorFeedback errorFeedback;
            // Two-step copy: the new net first supplies an exchange target and error feedback. The
            // source net then writes into that target and reports through the same feedback.
            scs = newNet.Serialization.CopyTo(null, Serialization.FLDNetSerialization.Interface.SerializationSzenario.CopyNet, out errorFeedback);
            bool success = Net.Serialization.CopyTo(errorFeedback, scs, Serialization.FLDNetSerialization.Interface.SerializationSzenario.CopyNet);

            // A failed copy gives null instead of throwing, so callers must check for it.
            return success ? newNet : null;
        }

        #endregion // IFLDNet
    }
}
