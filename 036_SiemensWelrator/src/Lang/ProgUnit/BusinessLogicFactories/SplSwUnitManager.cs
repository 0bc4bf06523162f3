using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories
{
    /// <summary>
    /// The unit manager of a controller target with a program units folder (made by <see cref="ServiceFactory"/>): its units are
    /// the default unit, whose object is the target (its program outside the units), and one unit for each unit object among
    /// the folder's elements, read anew on each call. An object below a unit is contained in it, any other object of the
    /// target in the default unit. Creating, deleting and checking units is not done here.
    /// </summary>
    internal sealed class SplSwUnitManager : ISplSwUnitManager
    {
        readonly ICoreObject m_Folder;
        readonly SplSwUnit m_DefaultUnit;
        readonly Dictionary<ICoreObject, SplSwUnit> m_Units = new Dictionary<ICoreObject, SplSwUnit>();

        public SplSwUnitManager(ICoreObject target, ICoreObject folder)
        {
            CoreObject = target;
            m_Folder = folder;
            m_DefaultUnit = new SplSwUnit(this, target, true);
        }

        public ICoreObject CoreObject { get; set; }

        public IReadOnlyList<ISplSwUnit> GetUnits(bool excludeDefaultUnit = false)
        {
            var units = new List<ISplSwUnit>();
            if (!excludeDefaultUnit)
            {
                units.Add(m_DefaultUnit);
            }
            foreach (ICoreObject unit in m_Folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().Where(o => !o.IsDeleted && o.IsTypeOf(UnitData.FullName)))
            {
                units.Add(FindUnit(unit));
            }
            return units;
        }

        public ISplSwUnit FindUnit(string unitName) => GetUnits().FirstOrDefault(unit => unit.Name == unitName);

        /// <summary>The unit of a unit object of this target's folder.</summary>
        internal SplSwUnit FindUnit(ICoreObject unit)
        {
            if (!m_Units.TryGetValue(unit, out SplSwUnit found))
            {
                m_Units[unit] = found = new SplSwUnit(this, unit, false);
            }
            return found;
        }

        public ISplSwUnit GetContainingUnit(ICoreObject containedObject)
        {
            for (ICoreObject o = containedObject; o != null; o = o.GetParent())
            {
                if (o.IsTypeOf(UnitData.FullName))
                {
                    return FindUnit(o);
                }
                if (o == CoreObject)
                {
                    return m_DefaultUnit;
                }
            }
            return null;
        }

        public ISplSwUnit CreateUnit(string name, int id = 0, IEnumerable<string> subtype = null) => throw new NotSupportedException("units are not created here");

        public void UpdateUnitsFingerprint(IEnumerable<ISplSwUnit> unitsToUpdate = null) => throw new NotSupportedException("no fingerprints of units are kept here");

        public ISplSwUnitNotificationProvider NotificationProvider => throw new NotSupportedException("no notifications of software units are served");

        public int MaximumUnitCount => throw new NotSupportedException("no unit count is described here");

        public ISplSwUnitRestrictionService RestrictionService => throw new NotSupportedException("no restrictions of units are checked here");

        ISwUnit ISwUnitManager.CreateUnit(string name, int id, IEnumerable<string> clientKey) => CreateUnit(name, id, clientKey);

        IReadOnlyList<ISwUnit> ISwUnitManager.GetUnits(bool excludeDefaultUnit) => GetUnits(excludeDefaultUnit);

        ISwUnit ISwUnitManager.FindUnit(string unitName) => FindUnit(unitName);

        ISwUnit ISwUnitManager.GetContainingUnit(ICoreObject containedObject) => GetContainingUnit(containedObject);

        bool ISwUnitManager.DeleteUnit(string unitName) => throw new NotSupportedException("units are not deleted here");
    }
}
