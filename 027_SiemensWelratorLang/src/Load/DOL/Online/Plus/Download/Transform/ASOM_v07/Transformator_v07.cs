/*
 * Declares ASOM_v07 download transformation classes: each one inherits the same-named class from
 * ASOM_v06 and, in its constructor, replaces Parent with a freshly built instance of another
 * class. Names such as Block or DataInterface resolve to the classes declared in this namespace,
 * so the parents form chains of these types. Constructing one object therefore builds its whole
 * parent chain at once. The base constructor runs first, so any Parent it assigns is overwritten
 * here.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.ACCcommunicationOB
    {
        /// <summary>
        /// ACCcommunicationOB, CPUredundancyErrorOB, CyclicOB, DiagnosticErrorOB, IOaccessErrorOB
        /// and IOredundancyErrorOB all set Parent to a new OB in the same way.
        /// </summary>
        public ACCcommunicationOB()
            : base() { Parent = new OB(); }
    }

    internal class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.ASObjectES
    {
        public ASObjectES()
            : base() { this.Parent = new ASObjectSimple(); }
    }

    internal class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.ASObjectSimple
    {
        /// <summary>
        /// Parent is set to null, so ASObjectSimple ends its chain; ASObjectES, ContainerChanges
        /// and EventDefinition stop one step above it.
        /// </summary>
        public ASObjectSimple()
            : base() { this.Parent = null; }
    }

    internal class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.Block
    {
        /// <summary>
        /// DB and FunctionalObject both take a Block as parent, and each Block in turn builds a
        /// DataInterface, which builds an SWObject.
        /// </summary>
        public Block()
            : base() { this.Parent = new DataInterface(); }
    }

    internal class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.ConstantsGlobal
    {
        public ConstantsGlobal()
            : base() { this.Parent = new SWObject(); }
    }

    internal class ContainerChanges : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.ContainerChanges
    {
        public ContainerChanges()
            : base() { this.Parent = new ASObjectSimple(); }
    }

    internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.ControllerArea
    {
        /// <summary>
        /// The area name is passed unchanged to the ASOM_v06 base constructor; IArea supplies the
        /// literal "IArea" for its parent.
        /// </summary>
        public ControllerArea(string areaName)
            : base(areaName) { this.Parent = new DataInterface(); }
    }

    internal class CPUredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
            : base() { Parent = new OB(); }
    }

    internal class CyclicEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.CyclicEvent
    {
        public CyclicEvent()
            : base() { this.Parent = new SWEventDefinition(); }
    }

    internal class CyclicOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.CyclicOB
    {
        public CyclicOB()
            : base() { Parent = new OB(); }
    }

    internal class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.DataInterface
    {
        /// <summary>
        /// DataInterface is the shared parent of Block, DataType and ControllerArea, and its own
        /// parent is a new SWObject.
        /// </summary>
        public DataInterface()
            : base() { this.Parent = new SWObject(); }
    }

    internal class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.DataType
    {
        public DataType()
            : base() { this.Parent = new DataInterface(); }
    }

    internal class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.DB
    {
        public DB()
            : base() { this.Parent = new Block(); }
    }

    internal class DiagnosticErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.DiagnosticErrorOB
    {
        public DiagnosticErrorOB()
            : base() { Parent = new OB(); }
    }

    internal class Documents : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.Documents
    {
        public Documents()
            : base() { this.Parent = new SWObject(); }
    }

    internal class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.EventDefinition
    {
        public EventDefinition()
            : base() { this.Parent = new ASObjectSimple(); }
    }

    internal class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.FB
    {
        /// <summary>
        /// Building an FB creates, in order, FunctionalObjectWithDB, FunctionalObject, Block,
        /// DataInterface and SWObject as its chain of parents.
        /// </summary>
        public FB()
            : base() { this.Parent = new FunctionalObjectWithDB(); }
    }

    internal class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.FC
    {
        public FC()
            : base() { this.Parent = new FunctionalObject(); }
    }

    internal class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.FunctionalObject
    {
        public FunctionalObject()
            : base() { this.Parent = new Block(); }
    }

    internal class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
            : base() { this.Parent = new FunctionalObject(); }
    }

    internal class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.IArea
    {
        public IArea()
            : base() { this.Parent = new ControllerArea("IArea"); }
    }

    internal class IOaccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.IOaccessErrorOB
    {
        public IOaccessErrorOB()
            : base() { Parent = new OB(); }
    }

    internal class IOredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.IOredundancyErrorOB
    {
        public IOredundancyErrorOB()
            : base() { Parent = new OB(); }
    }
}
