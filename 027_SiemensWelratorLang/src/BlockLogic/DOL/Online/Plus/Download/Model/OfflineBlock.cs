/*
 * Describes one offline software block by its rid, name, block class and number, all captured once
 * when the object is built and then served read-only through IBlockDescription. The public
 * constructor checks the core object's type, asks the given rid service for the rid, and reads the
 * block type and number from the block's IGeneralBlockSourceData attribute set. Clone goes through
 * a private copy constructor that copies the five fields, so a clone refers to the same core
 * object. Equality with another description looks only at rids.
 */
using System;
using System.Collections.Concurrent;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using S7Topo = Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal sealed class OfflineBlock : IBlockDescription, ICloneable
    {
        private readonly ICoreObject m_CoreObject;
        public ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }
        }
        private readonly OnlineRid m_Rid;
        private readonly string m_Name;
        private readonly S7Topo::TypeSystem.BlockClass m_Type;
        private readonly uint m_Number;
        private OfflineBlock(OfflineBlock other)
        {
            m_CoreObject = other.m_CoreObject;
            m_Rid = other.m_Rid;
            m_Name = other.m_Name;
            m_Type = other.m_Type;
            m_Number = other.m_Number;
        }
        /// <summary>
        /// Accepts code blocks, data blocks, user types, system datatypes, FB templates and
        /// classes; anything else raises ArgumentException, and a null block raises
        /// ArgumentNullException before any service is touched.
        /// </summary>
        public OfflineBlock(ICoreObject block, IRidService ridService)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (
                !block.IsTypeOf(typeof (CodeBlockData)) &&
                !block.IsTypeOf(typeof (DataBlockData)) &&
                !block.IsTypeOf(typeof (UserTypeData)) &&
                !block.IsTypeOf(typeof (SystemDatatypeData)) &&
                !block.IsTypeOf(typeof (FunctionBlockTemplateData)) &&
                !block.IsTypeOf(typeof (Lang.Model.OOP.ClassData))
                )
            {
                throw new ArgumentException("ICoreObject is no SW block.");
            }

            m_CoreObject = block;
            m_Rid = ridService.GetBlockRid(block);
            m_Name = block.GetName();

            IGeneralBlockSourceData generalBlockSourceData = block.GetAttributeSet<IGeneralBlockSourceData>();

            m_Type = generalBlockSourceData.BlockType.ToBlockClass();
            m_Number = (uint) generalBlockSourceData.Number;
        }

        string IObjectDescription.Name
        {
            get
            {
                return m_Name;
            }
        }

        OnlineID IObjectDescription.Id
        {
            get
            {
                return m_Rid;
            }

            // Assignments are discarded, so Id always returns the rid read at construction.
            set
            {
                //This is a intern class and Id is used as dictionary key.
                //Therefore no overhead will be allocated on each get/set.
            }
        }

        S7Topo::TypeSystem.BlockClass IBlockDescription.Type
        {
            get
            {
                return m_Type;
            }
        }

        uint IBlockDescription.Number
        {
            get
            {
                return m_Number;
            }
        }

        /// <summary>
        /// Compares only the stored rid with the other description's Id, so two blocks with
        /// different names but the same rid count as equal.
        /// </summary>
        bool IEquatable<IObjectDescription>.Equals(IObjectDescription other)
        {
            return m_Rid == other.Id;
        }

        bool IEquatable<IBlockDescription>.Equals(IBlockDescription other)
        {
            return m_Rid == other.Id;
        }

        object ICloneable.Clone()
        {
            return new OfflineBlock(this);
        }
    }
}
