namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl;
    using System;

    /// <summary>
    /// A serializer for fld.
    /// </summary>
    internal class FLDWriter
        : BaseWriter, IExchangeFLDContentCurrent
    {
        /// <summary>
        /// Erzeugt einen unspezifizierten NetSerializer, um Informationen zu einem kompletten Netz in die
        /// data-Datenstroktur zu serialisieren
        /// </summary>
        private IExchangeNetCurrent m_NetSerializer;

        /// <summary>
        /// Constructs a new instance of <see cref="FLDWriter"/>.
        /// </summary>
        /// <param name="dependency">A dependency.</param>
        /// <exception cref="ArgumentNullException">On dependency or is null.</exception>
        protected FLDWriter(IDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Erzeugt einen fld-XML-Serializer.
        /// </summary>
        /// <param name="net">Das Netz, das schon vollstï¿½ndig aufgebaut in den DOM-Strukturen vorliegt.</param>
        /// <param name="errorFeedback">Eine Instanz, die Fehlerausgabe entgegennimmt.</param>
        /// <param name="readFLDXmlVersion">Version zum Deserialisieren des fld.</param>
        /// <param name="szenario">Szenario der Ausführung, Um Aktionen Auszulösen, die vom Case abhängen</param>
        /// <returns>fld-XML-Serializer zum Erzeugen der fld-XML-Datei aus einem Netz</returns>
        public static IExchangeFLDContentCurrent Create(IFLDNet net, IErrorFeedback errorFeedback, Version readFLDXmlVersion, SerializationSzenario szenario)
        {
            // A null net throws here, before any writer is built.
            IFLDNetDependency fldDependency = net.Dependency;
            // The ident manager is read once here and handed to the logger and to the pin-name
            // decorator.
            var identManager = fldDependency?.IdentManager;

            // The lambdas hold the net, dependency and feedback, so the dependency reads them only
            // when asked and does not copy them at creation.
            IExchangeFLDContentCurrent netSerializer = new FLDWriter(new Dependency.Dependency(
                () =>
                {
                    return net;
                },
                () =>
                {
                    return fldDependency?.IdentManager;
                },
                () =>
                {
                    return fldDependency?.GateLib;
                },
                () =>
                {
                    return errorFeedback;
                }));

            // fldDependency is dereferenced here without a null check, so a net with no dependency
            // fails here even though the lines above allow null.
            netSerializer = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.FLDLoggerCurrent.Create(errorFeedback, netSerializer, szenario, "NetWriter", identManager, fldDependency.CompileUnit.RefID);

            // Each decorator wraps the one before, so the last one wrapped, the layer repair, is
            // the outermost and sees each call first; reordering these lines changes which check
            // and repair runs first.
            netSerializer = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateNetContent.Current.FLDUpdateNetContent(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current.CheckPosition.AfterDone, net, readFLDXmlVersion, netSerializer, errorFeedback, szenario);
            netSerializer = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Current.FLDCREFPinNameToPinNumberCurrent(errorFeedback, netSerializer, identManager, szenario);
            netSerializer = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckLayerOfWires.Current.FLDCheckLayerOfWires(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current.CheckPosition.AfterDone, net, netSerializer, errorFeedback, szenario);
            netSerializer = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.FLDRepairLayerCurrent(errorFeedback, netSerializer, szenario);

            return netSerializer;
        }

        /// <see cref="IExchangeFLDContentCurrent.AddNet"/>
        public IExchangeNetCurrent AddNet()
        {
            // Each call replaces the stored serializer, so Done writes only the net added last.
            return this.m_NetSerializer = new NetWriter(this.Dependency);
        }

        /// <see cref="IExchangeFLDContentCurrent.Done"/>
        public bool Done()
        {
            bool result = true;

            // Done with no earlier AddNet throws, because the field is still null; the cast also
            // needs NetWriter to implement IWriteData.
            result &= ((IWriteData)this.m_NetSerializer).CheckAndWrite();

            return result;
        }
    }
}
