/*
 * Three wire-selection strategies share one pattern: each scans the wires of an FldPartsVector in
 * list order and returns the first whose first connection fits the requested FldPartsVectorType,
 * or null when none does. A wire is judged by its first connection only: a part connection whose
 * gate is Not, a part connection of a given family, or a reference. The first strategy reads the
 * programming language of the compile unit reached from the vector's node to decide what a part
 * wire is. The other two compare against a family type fixed at construction.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
    #region Strategies

    internal class WireSelectorLogicANDAndWire : IWireSelectorStrategy
    {
        public IFLDWire GetWire(FldPartsVectorType type, FldPartsVector fldParts)
        {
            // A negative type value or a null vector gives null without any scan; a ReferenceWire
            // request also gives null here, because this strategy has no case for it.
            if ((int)type >= (int)0 && fldParts != null)
            {
                foreach (IFLDWire wire in fldParts.WireList)
                {
                    switch (type)
                    {
                        case FldPartsVectorType.PartWire:
                            // In any LAD language, a part wire is any wire whose first connection
                            // is a part that is not a Not gate, whatever its family; otherwise the
                            // part's family must be FamilyType.None.
                            if (fldParts.Node.Tree.Net.Dependency.CompileUnit.ProgrammingLanguage.IsAnyLAD())
                            {
                                if (wire.AccessHelper.ConnectionCount > 0 &&
                                    wire.Connections[0] is IFLDPartConnection)
                                {
                                    // Here break leaves only the switch, so a Not-gate wire is
                                    // skipped and the loop goes on to the next wire.
                                    if (((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.GateType ==
                                        DOLPrivate.GateInterface.GateTypeInternal.Not)
                                        break;
                                    else
                                        return wire;
                                }
                            }
                            else if (wire.AccessHelper.ConnectionCount > 0 && wire.Connections[0] is IFLDPartConnection &&
                                     ((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.FamilyFacade.FamilyType == FamilyType.None)
                            {
                                return wire;
                            }
                                break;
                        // A negation wire is chosen the same way in every language: the first wire
                        // whose first part connection has a Not gate.
                        case FldPartsVectorType.NegationPartWire:
                            if (wire.AccessHelper.ConnectionCount > 0 && wire.Connections[0] is IFLDPartConnection &&
                                ((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.Not)
                                return wire;
                            break;
                    }
                }
                return null;
            }
            return null;
        }
    }

    internal class WireSelectorPartAndReferenceWire : IWireSelectorStrategy
    {
        /// <summary>
        /// Family that a part wire's first part must belong to; it is set only through the public
        /// constructor, since the default one is private.
        /// </summary>
        private FamilyType m_familyType;

        private WireSelectorPartAndReferenceWire() { } //disable default constructor.

        public WireSelectorPartAndReferenceWire(FamilyType ft)
        {
            m_familyType = ft;
        }

        public IFLDWire GetWire(FldPartsVectorType type, FldPartsVector fldParts)
        {
            if ((int)type >= (int)0 && fldParts != null)
            {
                foreach (IFLDWire wire in fldParts.WireList)
                {
                    switch (type)
                    {
                        case FldPartsVectorType.PartWire:
                            // Unlike the first strategy, this one does not check the connection
                            // count before reading the first connection.
                            if (wire.Connections[0] is IFLDPartConnection &&
                                ((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.FamilyFacade.FamilyType == m_familyType)
                                return wire;
                            break;
                        // Reference wires are recognised only by their first connection being an
                        // IFLDReference.
                        case FldPartsVectorType.ReferenceWire:
                            if (wire.Connections[0] is IFLDReference)
                                return wire;
                            break;
                        case FldPartsVectorType.NegationPartWire:
                            if (wire.Connections[0] is IFLDPartConnection &&
                                ((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.Not)
                                return wire;
                            break;
                    }
                }
                return null;
            }
            return null;
        }

    }


    internal class WireSelectorWireAndNotWire : IWireSelectorStrategy
    {
        private FamilyType m_familyType;

        /// <summary>
        /// A derived type built through this constructor leaves m_familyType at its default value.
        /// </summary>
        protected WireSelectorWireAndNotWire() { }

        public WireSelectorWireAndNotWire(FamilyType ft)
        {
            m_familyType = ft;
        }
        /// <summary>
        /// Applies the same three rules as WireSelectorPartAndReferenceWire; only the case order
        /// differs, which does not change the result, since each type reaches exactly one case.
        /// </summary>
        public IFLDWire GetWire(FldPartsVectorType type, FldPartsVector fldParts)
        {
            if ((int)type >= (int)0 && fldParts != null)
            {
                foreach (IFLDWire wire in fldParts.WireList)
                {
                    switch (type)
                    {
                        case FldPartsVectorType.PartWire:
                            if (wire.Connections[0] is IFLDPartConnection &&
                                ((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.FamilyFacade.FamilyType == m_familyType)
                                return wire;
                            break;
                        case FldPartsVectorType.NegationPartWire:
                            if (wire.Connections[0] is IFLDPartConnection &&
                                ((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.Not)
                                return wire;
                            break;
                        case FldPartsVectorType.ReferenceWire:
                            if (wire.Connections[0] is IFLDReference)
                                return wire;
                            break;
                    }
                }
                return null;
            }
            return null;
        }
    }
    #endregion
}
