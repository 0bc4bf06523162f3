/*
 * Shows one section of a failsafe instance data block by reading that section from the compile
 * interface of the function block the instance belongs to. The inherited source and child fields
 * are rebuilt from the function block on every Children access and every name lookup, so the view
 * follows the function block's current interface.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal class InstanceDataMemberViewInterfaceMember : DataMemberViewInterfaceMember, IInstanceDataMemberViewInterfaceMember
    {
        private readonly IFInstanceDataBlock m_InstanceDataBlock;

        public InstanceDataMemberViewInterfaceMember([NotNull] IDataMemberResolver dataMemberResolver, [NotNull] IFInstanceDataBlock instanceDataBlock, Section section)
            : base(dataMemberResolver, instanceDataBlock, section)
        {
            m_InstanceDataBlock = instanceDataBlock;
        }

        private void UpdateFunctionBlock()
        {
            IFFunctionBlock functionBlock;
            // An instance block without a function block cannot be shown, so
            // InvalidOperationException is thrown.
            if (!m_InstanceDataBlock.TryGetFunctionBlock(out functionBlock))
            {
                throw new InvalidOperationException("Could not get a functionblock");
            }
            UpdateSourceFrom(functionBlock);
        }

        private void UpdateSourceFrom(IFFunctionBlock functionBlock)
        {
            m_Source = functionBlock.CompileInterface.GetSection(Section);
            m_Children = GetStructureFor(m_Source);
        }

        public override IEnumerable<ICompileInterfaceMember> Children
        {
            // Unlike the lookups, this getter does not check SuppressChildren.
            get
            {
                UpdateFunctionBlock();
                return m_Children.AsEnumerable();
            }
        }

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            if (SuppressChildren)
            {
                return null;
            }
            UpdateFunctionBlock();
            return GetChildByNameOrDefaultFromSource(childName);
        }

        /// <summary>
        /// Works like the inherited lookup, but the function block comes from the caller's delegate
        /// instead of the instance block. A suppressed member returns null before the delegate is
        /// checked, so a null delegate throws only when children are not suppressed.
        /// </summary>
        public ICompileInterfaceMember GetChildByNameOrDefault(string childName, Func<IFFunctionBlock> getFunctionBlockFunc)
        {
            if (SuppressChildren)
            {
                return null;
            }
            if (getFunctionBlockFunc == null)
            {
                throw new ArgumentNullException("getFunctionBlockFunc");
            }
            UpdateSourceFrom(getFunctionBlockFunc());
            return GetChildByNameOrDefaultFromSource(childName);
        }
    }
}
