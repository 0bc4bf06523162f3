/*
 * Decorates a net that is built through the EOM exchange interface. Callers add labels,
 * references, call parts, instruction parts and wires; each one wraps a new element added to the
 * decorated exchange and is kept in the matching list. When UpdateData runs, the base update comes
 * first. Then every call part gets a callee reference with a fresh UId, UIds are repaired across
 * the net's elements, and ident data on labels, references and parts is converted. The settings
 * those steps need are read from the parent's Dependency on every access rather than copied here.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

class NetFromEOM : NetBaseCurrent, Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM
    {
        /// <summary>
        /// The owning content object; every Dependency-backed property below reads through it, so
        /// it must be non-null from construction on.
        /// </summary>
        private FLDFromEOM m_Parent ;

      public NetFromEOM(FLDFromEOM parent, Func<Serialization.ExchangeInterface.Current.IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, Serialization.Feedback.Interface.IErrorFeedback errorFeedback, PlcLanguages.BlockLogic.Compiler.IIdentInfo identInfo)
      : base(createExchangeToDecorateForFLD, errorFeedback, factory)
      {
          if (parent == null) throw new ArgumentNullException("parent"); 
          if (identInfo == null) throw new ArgumentNullException("identInfo"); 

          m_Parent = parent; 

          IdentInfo = identInfo;
          // A new net starts unrouted with neither RefId nor UId set.
          NetData.Routed = false;
          NetData.RefId = null;
          NetData.UId = null;
      }

    private FLDiagram.DOLInternal.IdentDataEOM.Factory.IFactoryForIdentsEOM IdentFactory { get { return m_Parent.Dependency.IdentFactory; } } 

    private Func<string, DOLPrivate.GateInterface.IFLDGate> GetGateFromEOMName { get { return m_Parent.Dependency.GetGateFromEOMName; } } 

    private Func<string, bool> OpennessGateHasEnEnoConnections { get { return m_Parent.Dependency.OpennessGateHasEnEnoConnections; } } 

    private CompilerSettings.TargetType TargetType { get { return m_Parent.Dependency.TargetType; } } 

    private FLDiagram.DOLInternal.IdentDataEOM.Factory.IFactoryForIdentDataEOM IdentDataFactory { get { return m_Parent.Dependency.IdentDataFactory; } }

    public Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager { get { return m_Parent.Dependency.IdentManager; } }

    public int CompileUnitRefId { get { return m_Parent.Dependency.CompileUnitRefId; } }
      
      public Interfaces.ExchangeInterface.Exchange.IExchangeFLDContentEOM Parent { get { return m_Parent; } }

      public OperandStringToOperandSoftwareTypeEOM OperandTypeConverter { get { return m_Parent.Dependency.OperandTypeConverter; } } 

    public PlcLanguages.BlockLogic.Compiler.IIdentInfo IdentInfo { get; private set; } 

    protected override bool UpdateData()
    {
        // Uses non-short-circuit & so every step still runs after an earlier one fails. Callee
        // references are created before RepairUIds so the repair sees the UIds they were given,
        // and ident conversion runs last.
        bool result = base.UpdateData()
        & AddTypeOperandReferenceForCallParts()
        & RepairUIds()
        & ConvertIdentDataToRefId()
        ;
        return result;
    }

    private bool AddTypeOperandReferenceForCallParts()
    {
        bool result = true;

        IList<int> usedUIds = null;
        // Hands out the lowest unused UId counting up from 1. For example, with 1, 2 and 4 in use,
        // the first call returns 3 and the next returns 5.
        Func<int> createNextValidUid = () =>
        {
            if (usedUIds == null)
            {
                // Collected lazily on the first call only. Each returned UId is appended, so later
                // calls within this pass never repeat a value.
                usedUIds = GetIntegerUIdElements().Where(a => a.UId.HasValue).Select(a => a.UId.Value).ToList();
            }

            int uId = 1;
            while (usedUIds.Contains(uId))
            {
                // After int.MaxValue the search wraps to int.MinValue and keeps counting upward.
                if (uId == int.MaxValue)
                {
                    uId = Int32.MinValue;
                }
                else
                {
                    uId += 1;
                }
            }
            usedUIds.Add(uId);

            return uId;
        };
        // All call parts share the one generator, so their new UIds are distinct from each other
        // and from the existing ones.
        foreach (var part in Parts.Where(a => a is CallPartFromEOM))
        {
            ((CallPartFromEOM)part).AddCalleeReference(createNextValidUid);
        }

        return result;
    }

    public IEnumerable<Serialization.RepairUIds.Algo.IIntegerUIdElementAlgo> GetIntegerUIdElementsSorted()
    {
        // The RepairUIds input; enumeration throws InvalidCastException if an element does not
        // implement IIntegerUIdElementAlgo.
        return GetIntegerUIdElements().Cast<Serialization.RepairUIds.Algo.IIntegerUIdElementAlgo>();
    }

    /// <summary>
    /// A UId update for an element; for Parts and References the wires are updated as well.
    /// </summary>
    private bool UpdateUIdConsistent(int oldUId, int newUId, Serialization.RepairUIds.Algo.IIntegerUIdElementAlgo elementToUpdateUId)
    {
        bool result = true;
        // Connections to references or parts are not renumbered themselves; every other element
        // gets the old-to-new pair directly.
        if (elementToUpdateUId is Serialization.DataContainer.Current.Connection.ConnectionToReferenceDataCurrent == false && elementToUpdateUId is Serialization.DataContainer.Current.Connection.ConnectionToPartDataCurrent == false)
        {
            ((Serialization.RepairUIds.Algo.IUpdateUIdAlgo)elementToUpdateUId).UpdateUId(oldUId, newUId);
        }
        // When a part or reference changes UId, every wire in the net receives the same pair so
        // wires follow the renumbering. Only the wire results feed the return value.
        if (elementToUpdateUId is PartBaseCurrent || elementToUpdateUId is ReferenceBaseCurrent)
        {
            foreach (var wire in this.Wires)
            {
                result &= ((Serialization.RepairUIds.Algo.IUpdateUIdAlgo)wire).UpdateUId(oldUId, newUId);
            }
        }
        return result;
    }

    private bool RepairUIds()
      {
        var result = true;

        // UpdateUIdConsistent is the callback, so any renumbering the algorithm chooses also
        // reaches the wires.
        var repairUIdAlgo = new Serialization.RepairUIds.Algo.RepairUIdAlgo(this.GetIntegerUIdElementsSorted(), this.ErrorFeedback, this.m_Parent.Dependency.MappedUIdLogger, this.UpdateUIdConsistent, this.m_Parent.Dependency.Kind);
        result &= repairUIdAlgo.TryRepairUIds();

        return result;
      }

    private bool ConvertIdentDataToRefId()
      {
        var result = true;

        var identDataToIdentNet = new IdentDataToIdent.Impl.IdentDataToIdentNet(
          this.IdentManager,
          this.IdentFactory,
          this.IdentDataFactory,
          this.ErrorFeedback,
          this.CompileUnitRefId,
          this.GetGateFromEOMName,
          this.OpennessGateHasEnEnoConnections,
          this.TargetType);

          //------------------------------------------------
          result &= identDataToIdentNet.Convert(Labels.Select(a => a as IdentDataToIdent.Interface.IIdentDataToIdentInReference));
          result &= identDataToIdentNet.Convert(References.Select(a => a as IdentDataToIdent.Interface.IIdentDataToIdentInReference));

          // Parts are wrapped in an editor so the conversion can swap a part in place for a new
          // one made by CreateNewPartFromEOM.
          result &= identDataToIdentNet.Convert(new PartListEditor(Parts, CreateNewPartFromEOM));

          return result;
      }

      private PartFromEOM CreateNewPartFromEOM()
      {
          // The new part's exchange element is added to the decorated net, but the part is not put
          // into Parts here; PartListEditor.ReplacePart places it.
          return (PartFromEOM)Factory.GetNewPartBase(this, () => NetExchangeToDecorate.AddPart());
      }

      //#################################################################################
      //IExchangeNetEOM

      Interfaces.ExchangeInterface.Exchange.IExchangeReferenceEOM Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM.AddLabel()
      {
          // Labels are built by the same reference factory as references but are kept in Labels,
          // not References.
          var label = (ReferenceFromEOM)Factory.GetNewReferenceBase(this, () => NetExchangeToDecorate.AddLabel());
        Labels.Add(label);
        return label;
      }

      Interfaces.ExchangeInterface.Exchange.IExchangeCallPartEOM Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM.AddCallPart()
      {
          var part = (CallPartFromEOM)Factory.GetNewCallPartBase(this, () => NetExchangeToDecorate.AddCallPart());
        Parts.Add(part);
        return part;
      }

      Interfaces.ExchangeInterface.Exchange.IExchangeInstructionPartEOM Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM.AddInstructionPart()
      {
          var part = (InstructionPartFromEOM)Factory.GetNewInstructionPartBase(this, () => NetExchangeToDecorate.AddInstructionPart());
        Parts.Add(part);
        return part;
      }

      Interfaces.ExchangeInterface.Exchange.IExchangeReferenceEOM Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM.AddReference()
      {
          var reference = (ReferenceFromEOM)Factory.GetNewReferenceBase(this, () => NetExchangeToDecorate.AddReference());
        References.Add(reference);
        return reference;
      }

      Interfaces.ExchangeInterface.Exchange.IExchangeWireEOM Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM.AddWire()
      {
        // Wires are built directly rather than through the factory.
        var wire = new WireFromEOM(this, () => NetExchangeToDecorate.AddWire());
        Wires.Add(wire);
        return wire;
      }
    } 
}
