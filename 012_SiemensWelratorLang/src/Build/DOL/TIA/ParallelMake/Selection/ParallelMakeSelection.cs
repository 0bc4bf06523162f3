/*
 * Works out which blocks a parallel compile covers. It starts from the selected objects, or from
 * the command's objects when the selection is empty. The scope is derived lazily from the kinds of
 * objects selected, or forced to Plc by the constructor. ObjectsInScope and UnitsInSelection are
 * filled together on first access, according to that scope: selected block sources and folder
 * contents for Blocks, the LOB elements of the selected units for Units, and every software object
 * linked to the controller target for Plc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using IUnitService =Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Infrastructure.Bootstrap;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection
{
    class ParallelMakeSelection : IParallelMakeSelection
    {
        private readonly VELVOTROInfo m_Plc;


        public IList<ICoreObject> SelectedObjects { get; }


        private HashSet<IIECPLObject> m_ObjectsInScope;
        public HashSet<IIECPLObject> ObjectsInScope
        {
            get
            {
                if (m_ObjectsInScope == null)
                {
                    InitializeObjectsInScope();
                }
                return m_ObjectsInScope;
            }
        }


        /// <summary>
        /// Null until first read of Scope; the constructor presets it to Plc when usePlcScope is
        /// set, which skips DetermineScope.
        /// </summary>
        ParallelMakeScope? m_Scope;

        public ParallelMakeScope Scope
        {
            get
            {
                if (m_Scope == null)
                {
                    m_Scope = DetermineScope();
                }
                return m_Scope.Value;
            }
        }


        HashSet<ICoreObject> m_UnitsInSelection;

        public HashSet<ICoreObject> UnitsInSelection
        {
            get
            {
                if (m_UnitsInSelection == null)
                {
                    InitializeObjectsInScope();
                }
                return m_UnitsInSelection;
            }
        }


        /// <summary>
        /// Set only while collecting units and never cleared, so it stays true once any pass sees
        /// the default unit.
        /// </summary>
        bool m_IsDefaultUnitInSelection;

        public ParallelMakeSelection(IList<ICoreObject> selectedObjects, ICommand command, VELVOTROInfo plc, bool usePlcScope)
        {
            m_Plc = plc ?? throw new ArgumentNullException(nameof(plc));

            // With no explicit selection, the command's objects are resolved to core objects, and
            // those that do not resolve are dropped.
            if (selectedObjects.IsNullOrEmpty())
            {
                SelectedObjects = new List<ICoreObject>();
                if (command.CommandObjects != null)
                {
                    foreach (var commandObject in command.CommandObjects)
                    {
                        var selObj = DlcExtensions.GetService<ICoreObject>(commandObject);
                        if (selObj != null)
                        {
                            SelectedObjects.Add(selObj);
                        }
                    }
                }
            }
            else
            {
                SelectedObjects = selectedObjects;
            }

            if (usePlcScope)
            {
                m_Scope = ParallelMakeScope.Plc;
            }
        }


        public bool IsPlcOrDefaultUnit()
        {
            // Rebuilds the scope sets on each call because the default-unit flag is only set while
            // units are collected.
            InitializeObjectsInScope();
            if (Scope == ParallelMakeScope.Plc)
            {
                return true;
            }

            if (Scope == ParallelMakeScope.Units && m_IsDefaultUnitInSelection)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Checks run in priority order: any controller target makes it Plc, any unit makes it
        /// Units, any system folder gives Plc or Units depending on whether the PLC has units, and
        /// anything else is Blocks. An empty selection is Undef.
        /// </summary>
        private ParallelMakeScope DetermineScope()
        {
            if (SelectedObjects.Count == 0)
            {
                return ParallelMakeScope.Undef;
            }
            if (SelectedObjects.Any(b => b.IsTypeOf(ControllerTargetData.FullName)))
            {
                return ParallelMakeScope.Plc;
            }
            if (SelectedObjects.Any(b => b.IsTypeOf(UnitData.FullName)))
            {
                return ParallelMakeScope.Units;
            }
            if (SelectedObjects.Any(b => MakeUtil.IsSystemFolder(b, true)))
            {
                if (!m_Plc.HasUnits)
                {
                    return ParallelMakeScope.Plc;
                }

                return ParallelMakeScope.Units;
            }
            return ParallelMakeScope.Blocks;
        }

        void InitializeObjectsInScope()
        {
            // Both sets are replaced before filling, and they stay empty for Undef. Assigning the
            // field first also stops the ObjectsInScope getter from re-entering this method during
            // the fill.
            m_ObjectsInScope = new HashSet<IIECPLObject>();
            m_UnitsInSelection = new HashSet<ICoreObject>();
            DetermineObjectsInScope();
        }

        private void DetermineObjectsInScope()
        {
            switch (Scope)
            {
                case ParallelMakeScope.Blocks:
                    AddObjectsInScope(SelectedObjects);
                    break;
                case ParallelMakeScope.Units:
                    DetermineObjectsInUnits();
                    break;
                case ParallelMakeScope.Plc:
                    DetermineObjectsInPlc();
                    break;
            }
        }


        private void DetermineObjectsInPlc()
        {
            var metaTypeFilter = MakeUtil.GetMetaTypeFilter(m_Plc.ControllerTarget?.Context.Meta);
            var allObjects =
                m_Plc.ControllerTarget.GetLinkedObjects(BaseTargetData.SWObjectsBelongingToMe, metaTypeFilter,
                    GetLinkedObjectsFlags.ReturnFlatResult);

            // Each linked object is converted to its IECPL object; the HashSet drops repeats.
            allObjects.ForEach<ICoreObject>(block => ObjectsInScope.Add(block.GetIECPLObject()));
        }


        private void DetermineObjectsInUnits()
        {
            IUnitService unitService = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<IUnitService>(m_Plc.ControllerTarget);

            foreach (var selectedObject in SelectedObjects)
            {
                // The program units folder stands for every unit of the PLC.
                if (IsProgramUnitsFolder(selectedObject))
                {
                    // folder selected, select all units
                    foreach (var unit in unitService.GetUnits(true))
                    {
                        if (unit.IsDefaultUnit)
                        {
                            m_IsDefaultUnitInSelection = true;
                        }
                        // This branch adds unit elements even when the unit was already collected;
                        // the HashSet absorbs the repeated blocks.
                        m_UnitsInSelection.Add(unit.CoreObject);
                        AddUnitElementsToObjectsInScope(unit);
                    }
                }
                else
                {
                    // unit or unit content selected
                    var unit = unitService.GetContainingUnit(selectedObject);
                    if (unit.IsDefaultUnit)
                    {
                        m_IsDefaultUnitInSelection = true;
                    }
                    // Add returns false for a unit already collected, so its elements are not
                    // gathered again.
                    if (m_UnitsInSelection.Add(unit.CoreObject))
                    {
                        AddUnitElementsToObjectsInScope(unit);
                    }
                }
            }
        }

        private void AddUnitElementsToObjectsInScope(ISplSwUnit unit)
        {
            // Only elements of type LOB enter the scope; other unit elements are left out.
            var unitLob = unit.GetUnitElementsByTypes(SplUnitCodeElementType.LOB);
            foreach (var lob in unitLob)
            {
                m_ObjectsInScope.Add(lob.CoreObject.GetIECPLObject());
            }
        }

        private void AddObjectsInScope(IEnumerable<ICoreObject> blocksAndFolders)
        {
            foreach (var b in blocksAndFolders)
            {
                // Block sources are added, folders are walked recursively through their aggregated
                // elements, and objects of any other type are skipped.
                if (b.IsTypeOf(GeneralBlockSourceData.FullName))
                {
                    ObjectsInScope.Add(b.GetIECPLObject());
                }
                else if (b.IsTypeOf(FolderData.FullName))
                {
                    AddObjectsInScope(b.EnumerateLinkedObjects(FolderData.AggregatedElements));
                }
            }
        }

        private static bool IsProgramUnitsFolder(ICoreObject selectedObject)
        {
            // Compares the core subtype string exactly, so a differing subtype name makes a folder
            // count as ordinary unit content.
            return selectedObject.GetCoreSubtype() == "ProgramUnitsFolder";
        }
    }
}
