/*
 * Interface-module adapter that keeps the inherited central DNN module behaviour and changes only
 * which child nodes count as subcomponents. Racks whose subtype ends in "Rack.ER" are rejected,
 * and everything else is accepted.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.central
{
    /// <summary>
    /// DNN-Modul für den Interface-Modul der Erweiterungsbaugruppe
    /// (zur Erweiterung des Mastersystems)
    /// </summary>
    public class CentralDnnImModule : CentralDnnModule
    {
        #region Constructors

        public CentralDnnImModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, System.IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }

        #endregion

        /// <summary>
        /// IM-Modul: ER-Racks werden nicht als Unterkomponenten übernommen.
        /// </summary>
        public override bool IsValidSubComponent(INodeBaseInfo componentInfo)
        {
            if (componentInfo == null)
            {
                throw new ArgumentNullException("componentInfo");
            }

            // Non-rack items are accepted without reading Subtype. For a rack, Subtype must be
            // non-null because ToString is called on it. A rack subtype ending in Rack.ER gives
            // false, and any other rack gives true.
            return !componentInfo.DeviceItemType.Rack || !Siemens.Welrator.Rse.Logic.Adapter.DnnModule.EndsWithInvariantCulture(componentInfo.Subtype.ToString(), "Rack.ER");
        }
    }
}
