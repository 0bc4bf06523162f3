/*
 * Wraps one IECPL block for the parallel make, capturing its name, block class and an identity
 * when it is built and passing make-level, interface-state, deletion and library queries to the
 * core object access it was given. Equality and hashing for both BlockInfo and BlockInfoId rest
 * only on the core object's ObjectId, so two wrappers created separately for the same block
 * compare equal, while name, class and number only feed ToString. DeleteBinary goes from the
 * block's core object to its single loadable code-block data object and deletes one additional
 * binary linked from it.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    [DebuggerDisplay("{ToString()}")]
    internal class BlockInfo : IBlockInfo
        , IEqualityComparer<BlockInfo>
        , IEquatable<BlockInfo>
    {
        /// <summary>
        /// Receives every make-state query for IECPLObject; it is set once in the constructor and
        /// is never null.
        /// </summary>
        private ICoreObjectAccess m_CoreObjectAccess;

        public BlockInfoId Id { get; }

        /// <summary>
        /// This can be replaced after construction, and only the constructor rejects null.
        /// </summary>
        public ICompileEntity CompileEntity { get; set; }

        public IIECPLObject IECPLObject { get; private set; }

        public BlockClass BlockClass { get; private set; }

        public string Name { get; }

        /// <summary>
        /// Name and BlockClass are read once here, so later changes on the IECPL object are not
        /// reflected in them, while the query methods always work on the live IECPLObject.
        /// </summary>
        internal BlockInfo(IIECPLObject iecplObject, ICompileEntity compileEntity, ICoreObjectAccess coreObjectAccess)
        {
            CompileEntity = compileEntity ?? throw new ArgumentNullException("compileEntity");
            IECPLObject = iecplObject ?? throw new ArgumentNullException("iecplObject");
            Name = iecplObject.Name;
            BlockClass = iecplObject.Blocktype;
            // The identity also reads the core object's ObjectId, which is what equality and
            // hashing compare.
            Id = new BlockInfoId(iecplObject);
            m_CoreObjectAccess = coreObjectAccess ?? throw new ArgumentNullException("coreObjectAccess");
        }

        /// <summary>
        /// A block info with the compile entity made for the block and the shared object access.
        /// </summary>
        internal BlockInfo(IIECPLObject iecplObject)
            : this(iecplObject, new MakeModel.CompileEntityFactory(CoreObjectAccess.Instance).CreateCompileEntity(iecplObject), CoreObjectAccess.Instance)
        {
        }

        public bool IsDeleted()
        {
            return m_CoreObjectAccess.IsDeleted(IECPLObject);
        }

        public bool IsLibElement()
        {
            return m_CoreObjectAccess.IsLibElement(IECPLObject);
        }

        public bool HasMakeLevelRelevantForInterfaceCompile()
        {
            return m_CoreObjectAccess.HasMakeLevelRelevantForInterfaceCompile(IECPLObject);
        }

        public void SetMakeLevel(MakeLevel makeLevel)
        {
            m_CoreObjectAccess.SetMakeLevel(IECPLObject, makeLevel);
        }

        public MakeLevel GetMakeLevel()
        {
            return m_CoreObjectAccess.GetMakeLevel(IECPLObject);
        }

        public InterfaceState GetInterfaceState()
        {
            return m_CoreObjectAccess.GetInterfaceState(IECPLObject);
        }

        public void RemoveMakeLevel(MakeLevel makeLevel)
        {
            m_CoreObjectAccess.RemoveMakeLevel(IECPLObject, makeLevel);
        }

        public bool ShouldMakeInterfaceWithIdents()
        {
            return m_CoreObjectAccess.ShouldMakeInterfaceWithIdents(IECPLObject);
        }

        /// <summary>
        /// Returns true only when exactly one LoadablePlusCodeBlockData is linked and it links an
        /// object for the binary type's relation, which is then deleted. It returns false when
        /// there is no data object or the binary is absent, and it throws when there are two or
        /// more.
        /// </summary>
        public bool DeleteBinary(PlusBinaryType binaryType)
        {
            // The cast assumes the IECPL object is an IBusinessLogicObject, and any other
            // implementation throws InvalidCastException.
            ICoreObject coreObject = ((IBusinessLogicObject)IECPLObject).CoreObject;
            if (coreObject == null)
            {
                throw new ArgumentNullException("codeBlock");
            }   
            IObjectTypeInfo objectTypeInfo = coreObject.Context.Meta.GetObjectType(LoadablePlusCodeBlockData.TypeId);
            // Only objects of the LoadablePlusCodeBlockData meta type under the LoadableBinaries
            // relation are returned.
            ICoreObjectCollection linkedObjects = coreObject.GetLinkedObjects(Automation.DomainModel.Parent4LoadableBinaryData.LoadableBinaries, objectTypeInfo, default(GetLinkedObjectsFlags));
            if (linkedObjects != null && linkedObjects.Count == 1)
            {
                // AdditionalBinaryHelper maps the binary type to the relation that points from the
                // data object to that binary.
                ICoreObject linkedObject = linkedObjects[0].GetLinkedObject(AdditionalBinaryHelper.ToRelationId(binaryType));
                if (linkedObject != null)
                {
                    linkedObject.Delete();
                    return true;
                }
            }
            else if (linkedObjects != null && linkedObjects.Count > 1)
            {
                throw new InvalidOperationException("There are more then one 'LoadablePlusCodeBlockData' on block '" + Name + "'");
            }

            return false;
        }

        public T GetIECPLExpandoValue<T>(string attributeName)
        {
            // default(T) is passed as the fallback value for the attribute lookup.
            return ((IBusinessLogicObject)IECPLObject).CoreObject.GetIECPLExpandoData<T>(attributeName, default(T));
        }

        /// <summary>
        /// This is the comparer form, which the other Equals overloads route through: the same
        /// reference, including both null, is equal, a single null is unequal, and otherwise only
        /// the Ids are compared.
        /// </summary>
        public bool Equals(BlockInfo x, BlockInfo y)
        {
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Id.Equals(y.Id);
        }

        public override bool Equals(object obj)
        {
            // Because this is never null, a null obj returns false.
            return Equals((BlockInfo)obj, this);
        }

        public override int GetHashCode()
        {
            // This hashes the same Id that equality compares, so equal wrappers hash alike in
            // dictionaries and sets.
            return Id.GetHashCode();
        }

        public int GetHashCode(BlockInfo obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(BlockInfo other)
        {
            return Equals(this, other);
        }

        public override string ToString()
        {
            return $"{(object)Id}";
        }
    }

    [DebuggerDisplay("{ToString()}")]
    internal class BlockInfoId : IEqualityComparer<BlockInfoId>, IEquatable<BlockInfoId>
    {
        /// <summary>
        /// This is the only field that takes part in equality and hashing.
        /// </summary>
        private readonly ObjectId m_Id;

        private readonly string m_Name;

        private readonly BlockClass m_BlockClass;

        private readonly int m_BlockNumber;
        
        /// <summary>
        /// Both constructors read the same four values, so an id built from the IECPL object equals
        /// one built from its core object.
        /// </summary>
        public BlockInfoId(IIECPLObject iecplObject)
        {
            m_Id = ((IBusinessLogicObject)iecplObject).CoreObject.Id;
            m_Name = iecplObject.Name;
            m_BlockClass = iecplObject.Blocktype;
            m_BlockNumber = iecplObject.Number;
        }

        public BlockInfoId(ICoreObject coreObject)
        {
            m_Id = coreObject.Id;
            m_Name = coreObject.GetName();
            // For a plain core object, block type and number come from the IEPCLExtensions helpers
            // rather than from an IECPL object.
            m_BlockClass = IEPCLExtensions.GetBlockType(coreObject);
            m_BlockNumber = IEPCLExtensions.GetBlockNumber(coreObject);
        }

        public bool Equals(BlockInfoId x, BlockInfoId y)
        {
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Name, block class and number are ignored here, so a renamed or renumbered block
            // keeps the same identity.
            return x.m_Id == y.m_Id;
        }

        public override bool Equals(object obj)
        {
            return Equals((BlockInfoId)obj, this);
        }

        public override int GetHashCode()
        {
            return m_Id.GetHashCode();
        }

        public int GetHashCode(BlockInfoId obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(BlockInfoId other)
        {
            return Equals(this, other);
        }

        public override string ToString()
        {
            // This combines name, class, number and ObjectId for debugger display and logs.
            return $"{m_Name} [{m_BlockClass} {m_BlockNumber} ({m_Id})";
        }
    }
}
