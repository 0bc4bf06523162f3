using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    /// <summary>
    /// Base class for RoutedValueBuildingStrategies for values which
    /// where routedm through by screening. These are variables from
    /// global data blocks. Not used for local variables.
    /// </summary>
    internal abstract class GlobalRoutedValueBuildingStrategyBase : RoutedValueBuildingStrategyBase
    {
        /// <summary>
        /// Holds the member belonging to the plain variable.
        /// </summary>
        private ICompileInterfaceMember m_VariableInDataBlock;

        /// <summary>
        /// Holds the data block belonging to the plain variable.
        /// </summary>
        private IFDataBlock m_DataBlock;

        /// <summary>
        /// Abstract method to resolve the AWP identifiers into compile objects.
        /// </summary>
        /// <returns>The resolved compile variable in data block.</returns>
        protected abstract ICompileInterfaceMember GetVariableInDataBlock();

        /// <summary>
        /// Abstract method to resolve the AWP identifiers into compile objects.
        /// </summary>
        /// <returns>The resolved compile data block.</returns>
        protected abstract IFDataBlock GetDataBlock();

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalRoutedValueBuildingStrategyBase"/> class.
        /// </summary>
        protected GlobalRoutedValueBuildingStrategyBase(
            TypeClass plainDataType,
            IIdentWrapper identWrapper,
            CrossRefLocation plainXrefLocation,
            IInterfaceValueFactory interfaceValueFactory)
            : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
        }

        /// <summary>
        /// Resolution is judged by the data block alone. If GetDataBlock returns null, both getters
        /// run again on the next Build.
        /// </summary>
        private bool IsResolved
        {
            get
            {
                return null != m_DataBlock;
            }
        }

        /// <summary>
        /// The code tree belonging to this strategy.
        /// </summary>
        protected ICodedTree CodedTree
        {
            get;
            private set;
        }

        protected override IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree)
        {
            // Replaced on every Build, while the resolved block and variable are kept from the
            // first call. It is set before Resolve, so the abstract getters see the current tree
            // if they read it.
            CodedTree = codedTree;

            this.Resolve();

            return InterfaceValueFactory.CreateInterfaceInstanceValueForGlobalIdb(
                userPin,
                m_DataBlock,
                m_VariableInDataBlock,
                codedTree);
        }

        /// <summary>
        /// Runs the abstract getters at most once per resolved instance. Later builds reuse their
        /// results even when a different coded tree is passed.
        /// </summary>
        private void Resolve()
        {
            if (!IsResolved)
            {
                // The data block is fetched first because IsResolved looks only at it.
                m_DataBlock = GetDataBlock();
                m_VariableInDataBlock = GetVariableInDataBlock();
            }
        }
    }
}
