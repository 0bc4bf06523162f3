/*
 * Read-only adapter that shows an object-picker node's block number as a string in a column named
 * Number. Only data blocks and code blocks get a number; every other object type shows an empty
 * string, and any write throws.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.Safety.UI.DataBinding
{
    class BlockNumberAdapter : BaseAdapter
    {
        private readonly IFailsafeObjectPickerNode m_ObjectPickerNode;

        public BlockNumberAdapter(IFailsafeObjectPickerNode objectPickerNode)
        {
            m_ObjectPickerNode = objectPickerNode;
        }

        protected override string PropertyName
        {
            get
            {
                return "Number";
            }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        protected override object PropertyValue
        {
            get
            {
                // Tests the core object's type against both block data types; e.g. a code block
                // with BlockNumber 5 yields "5", while any other object type yields an empty
                // string.
                if (m_ObjectPickerNode.CoreObject.GetObjectType().IsTypeOf(typeof(DataBlockData)) || 
                    m_ObjectPickerNode.CoreObject.GetObjectType().IsTypeOf(typeof(CodeBlockData)))
                {
                    return m_ObjectPickerNode.BlockNumber.ToString();
                }
                return string.Empty;
            }
            set
            {
                // Writes are rejected with an exception, matching ReadOnly returning true.
                throw new ReadOnlyException("The property adapter is a read only adapter.");
            }
        }

        protected override bool ReadOnly
        {
            get
            {
                return true;
            }
        }
    }
}
