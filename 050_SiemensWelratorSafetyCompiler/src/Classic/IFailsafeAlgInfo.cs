using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{

    /// <summary>
    /// Summary description for IFailsafeAlgInfo.
    /// </summary>
    internal interface IFailsafeAlgInfo
    {

        // attributes.
        /// <summary>
        /// Gets the group to which the algorithm information belongs
        /// </summary>
        IFRuntimegroup Group { get; }

        /// <summary>
        ///  Fcall-nummer
        /// </summary>
        int FCallNr { get; set; }

        /// <summary>
        /// Proxytyp
        /// </summary>
        int ProxyType { get; set; }

        /// <summary>
        /// Proxy-Nr
        /// </summary>
        int ProxyNr { get; set; }

        /// <summary>
        ///  Proxy-IDb-Nr
        /// </summary>
        int ProxyIDB { set; }

        /// <summary>
        ///  Failsafe  IDb-Nr
        /// </summary>
        int AlgDbNr { get; set; }

        /// <summary>
        ///  Control-Nr
        /// </summary>
        int Ctrl1Nr { get; set; }

        /// <summary>
        ///  Parameterblock-Nr
        /// </summary>
        int Ctrl2Nr { get; set; }

        /// <summary>
        ///  Summe der maximal zyklischen Aufwendungen(Maximum Cycle Expenditure)
        /// </summary>
        int MaxCycleTime { get; }

        /// <summary>
        /// Id of the runtime group; RuntimegroupIdProvider casts it to UInt32 as a block parameter,
        /// so a negative value would wrap.
        /// </summary>
        int RuntimegroupID { get; }
        /// <summary>
        ///  Liste der Kommunikationsaufwendungen
        /// </summary>
        List<FailsafeRuntimegroupCommunication> AlgComms { get; }


        // methods.
        /// <summary>
        ///  Erzeugen der algorithm-information.<br/>
        ///  Diese werden für den Kommunikationscode benötigt.
        /// </summary>
        /// <param name="context">Aktueller <see cref="Siemens.Automation.ObjectFrame.ICoreContext"/> für das anlegen des <see cref="IPersistentObject"/></param>
        /// <param name="parent">Der in welches als Containter das <see cref="IPersistentObject"/> eingehängt wird</param>
        /// <param name="createPersObj">interne Obekte wie <see cref="IPersistentObject"/> werden nur angelegt wenn dieser Parameter true ist</param>
        void Create(ICoreContext context, ICoreObject parent, bool createPersObj);

        /// <summary>
        ///  Auslesen  der algorithm-information.<br/>
        ///  Diese werden für den Kommunikationscode benötigt.
        /// </summary>
        /// <param name="syntaxChecker">Doline-Service</param>
        /// <param name="parent">Blockinterface</param>
        /// <param name="version">Versionstamp der Daten.<br/>Hier wird beim nctu die Versionsnummer 104 übergeben, beim lesen der Plusdaten die Versionsnummer 105 oder 113</param>
        /// <param name="context">Aktueller <see cref="Siemens.Automation.ObjectFrame.ICoreContext"/> für das anlegen des <see cref="IPersistentObject"/></param>
        /// <param name="createPersObj">interne Obekte wie <see cref="IPersistentObject"/> werden nur angelegt wenn dieser Parameter true ist</param>
        void Read(ISyntaxCheck syntaxChecker, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember parent, int version, ICoreContext context, bool createPersObj);

        /// <summary>
        ///  Schreiben der algorithm-information.<br/>
        ///  Diese werden für den Kommunikationscode benötigt.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="parent">Eltern-<see cref="Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember"/> in welches die Familie geschrieben wird</param>
        void Write(int index, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember parent, long versGlobDB, IFailsafeDevSetting devSetting);
    }
}
