using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using PC =System;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLanguages.OB;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block
{
    [LogicalModule("BlockSubsystem", SubsystemKind.Encapsulating, typeof(BlockSubsystem.IRequiredServices))]
    internal static class BlockSubsystem
    {
        /// ===========================
        /// Externally usable Interface of the subsystem ("inner-boundary-interface")
        /// Before modification pls see report and description of building block diagram
        ///
        /// IIDentManagerBlockService.
        ///
        /// @@Layer: First Level External Service.
        ///
        [BoundaryInterface(typeof(BlockSubsystem))]
        internal interface IIdentManagerBlockService
        {
            /// <summary> Query for Block by Name and type on the Offline Target.</summary>
           IExternalBlock ByNameAndType(string name, BlockClass type);
        }

        #region public creation access methods
        ///<summary>
        /// Creates a liming service object for block access.
        ///</summary>
        public static IIdentManagerBlockService Create(PC::Func<IRequiredServices> getRequiredServicesFunc)
        {
            // The delegate is kept, not its result, so each call asks for the current required
            // services.
            return new IdentManagerBlockService(getRequiredServicesFunc);
        }
        #endregion

        ///<summary>
        /// Required services needed by the block subsystem.
        ///</summary>
        internal interface IRequiredServices
        {
            ITargetInfo TargetInfo { get; }
            IBlockService BlockService { get; }
        }

        /// <summary>
        /// Implementation of building block service.
        /// </summary>
        private sealed class IdentManagerBlockService : IIdentManagerBlockService
        {
            ///<summary>
            /// Constructor only called from factory which adds events to PL globals
            ///</summary>
            public IdentManagerBlockService(PC::Func<IRequiredServices> requiredServices)
            {
                if (requiredServices == null)
                {
                    throw new PC::ArgumentNullException("requiredServices");
                }

                this.m_RequiredServices = requiredServices;
            }

            public IExternalBlock ByNameAndType(string name, BlockClass type)
            {
                // The services delegate is called twice, once for the block service and once for
                // the target, so both come from the state current at call time.
                var blockCoreObject = m_RequiredServices().BlockService.FindBlockByName(m_RequiredServices().TargetInfo.TargetCoreObject, type, name);
                // A block that is not found gives null, not an exception.
                return BlockSubsystem.ExternalBlockUsingObjectFrame.FromCoreObject_NullForNull(blockCoreObject);
            }

            /// <remarks>
            ///We get the dependency always over a method.
            ///Because of market dependent sw levels, the factory must always be up to date (steady Production)!
            /// @@Information: Do not change these fields!
            ///</remarks>
            private readonly PC::Func<IRequiredServices> m_RequiredServices;
        }


        /// <summary>
        /// Returns null for a null core object; callers must check the result.
        /// </summary>
        internal static IExternalBlock CreateBlockAbstraction_FromCoreObject_NullForNull(ICoreObject splObject)
		{
		    return ExternalBlockUsingObjectFrame.FromCoreObject_NullForNull(splObject);
		}

        internal static IExternalBlock CreateBlockAbstraction_FromIIECPLObject_NullForNull(this IIECPLObject splObject)
        {
            // A null business-logic object is passed on as null, so the result is null too.
            return ExternalBlockUsingObjectFrame.FromCoreObject_NullForNull(splObject?.CoreObject);
        }

        private sealed class ExternalBlockUsingObjectFrame : IExternalBlock
        {
            /// <summary>
            /// Private so construction goes through FromCoreObject_NullForNull, which turns null
            /// input into a null result instead of this exception.
            /// </summary>
            private ExternalBlockUsingObjectFrame(ICoreObject block)
            {
                if (block == null)
                {
                    throw new PC::ArgumentNullException(nameof(block));
                }
                Block = block;
            }

            public static IExternalBlock FromCoreObject_NullForNull(ICoreObject co)
            {
                if (co == null)
                {
                    return null;
                }

                return new ExternalBlockUsingObjectFrame(co);
            }

            public string Name
            {
                // Resolves the business-logic object on each access; nothing is cached.
                get { return this.IECPLObject.Name; }
            }

            public Types.DOLExternal.RuntimeId.RId2 BlockInterface_TypeRid
            {
                get { return new Types.DOLExternal.RuntimeId.RId2(this.IECPLObject.BlockInterface.TypeRId); }
            }

            public BlockClass Class
            {
                get { return this.IECPLObject.Blocktype; }
            }

            public ICoreObject Block { get; }

            public bool SymblicAccessOnly
            {
                get { return IdentManagerInternalHelper.IsSymbolicOnlyBlock(this.Block); }
            }

            public Welrator.PlcLanguages.BlockLogic.IIECPLObject IECPLObject
            {
                // The cast is soft, so a block with no IIECPLObject gives null here and members
                // that read through it throw a NullReferenceException.
                get { return ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(this.Block) as IIECPLObject; }
            }

            public bool IsAlive
            {
                // A type reference or a deleted object counts as not alive even though the wrapper
                // still holds it.
                get { return this.Block != null && !this.Block.IsTRef && !this.Block.IsDeleted; }
            }

            public IExternalBlock GetSource()
            {
                // Null when the block has no source block; false is passed straight through to
                // GetSourceBlockOfIDB.
                return BlockSubsystem.CreateBlockAbstraction_FromCoreObject_NullForNull(this.Block.GetSourceBlockOfIDB(false));
            }


            public TypeClass GetAssociatedTypeClass()
            {
                if (this.Class == BlockClass.DB)
                {
                    /*this special Case shows the partiname instead of blockname. Because Datablocks do not have an typeclass
                    (for example) "Instance031." is returned. To have the datatype from this DB we use the original name, wich is the
                    name of the instance or udt the DB is based on.*/

                    var genericSourceData = (IGeneralBlockSourceData)this.Block.GetAttributeSet(typeof(IGeneralBlockSourceData));
                    // A part name that does not parse as an operand type maps to TypeClass.Error
                    // rather than null.
                    return OperandTypeParser.ParseOperandType(genericSourceData.OriginalPartName) ?? TypeClass.Error;
                }

                //All other block types are looked up as before
                return ImTypeFactory.BlockType2OperandType(this.Class);
            }

            public bool IsDatablock
            {
                get { return InstanceDatablockUtilities.IsInstanceDatablock(this.IECPLObject); }
            }

            public ISplSwType GetSplType()
            {
                var compatibilityWrapper = SplTypes.GetCompatibilityWrapperFactory();
                var typeClass = ImTypeFactory.BlockType2OperandType(IECPLObject.Blocktype);

                // The block number is cast to uint; this assumes it is never negative.
                return compatibilityWrapper.CreateType(typeClass, (uint)IECPLObject.Number, IECPLObject.Name);
            }
        }
    }
}
