/*
 * Decides whether the wrapped block or type may be used as a global instance, as a multi-instance
 * inside a using code block, or as an instance passed through a parameter section of that block.
 * Each public check first sorts the wrapped object by its Blocktype through the private helpers
 * (data type, function block, function block template). It then decides from the languages of both
 * blocks, the AttachedInstanceDBOnly attribute, the StandardBlock attribute of the using block and
 * whether the using block belongs to a classic PLC. Data types follow one shared rule for multi
 * and parameter use, read from an expando attribute rather than the regular block attribute. The
 * wrapped object is the only state, so the checks can be called in any order.
 */
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockLogic
{
    /// <summary>
    /// Provides methods to check global &amp; multi instance capability.
    /// </summary>
    internal class InstanceCapability : IInstanceCapability
    {
        /// <summary>
        /// Every helper reads this object's Blocktype, and the function block branches cast it to
        /// IBlockBase.
        /// </summary>
        private readonly IIECPLObject m_IecplObject;

        public InstanceCapability(IIECPLObject iecplObject)
        {
            m_IecplObject = iecplObject;
        }

        /// <inheritdoc/>
        public bool IsGlobalInstanceCapable()
        {
            // Data types and function block templates get a global instance without any attribute
            // check.
            if (IsDataType()
                || IsFunctionBlockTemplate())
            {
                return true;
            }

            if (IsFunctionBlock())
            {
                // The cast expects every FunctionBlock or FunctionBlockNC object to implement
                // IBlockBase; otherwise an InvalidCastException is thrown.
                IBlockBase fbBlock = (IBlockBase)m_IecplObject;
                // The block is refused only when it is a DB-language block that also carries
                // AttachedInstanceDBOnly; for example, an STL function block with the attribute
                // still returns true.
                return fbBlock.Language != ProgrammingLanguage.DB || !fbBlock.GetBlockAttribute(BlockAttribute.AttachedInstanceDBOnly);
            }

            // Any other block class, for example Function, ends here with false.
            return false;
        }

        /// <inheritdoc />
        public bool IsMultiInstanceCapable(ICodeBlock usingBlock)
        {
            if (usingBlock == null)
            {
                // Without a using block there is nothing to hold the instance.
                return false;
            }

            if (IsDataType())
            {
                return IsDataTypeUsageAllowed(usingBlock);
            }

            // This check runs before the block class is examined, so for a StandardBlock using
            // block only OnlySymbolicAccess of the wrapped object matters, whatever its class or
            // AttachedInstanceDBOnly.
            if (this.SupportsImplicitRegisterPassing(usingBlock))
            {
                return this.IsStandardMultiInstance();
            }

            if (this.IsFunctionBlock())
            {
                IBlockBase fbBlock = (IBlockBase)m_IecplObject;

                // DB in FB
                if (fbBlock.Language == ProgrammingLanguage.DB && usingBlock.Language == ProgrammingLanguage.DB)
                {
                    // This case returns before the attribute is read, so a DB-language block
                    // inside a DB-language using block is accepted even with
                    // AttachedInstanceDBOnly set.
                    return true;
                }

                return !fbBlock.GetBlockAttribute(BlockAttribute.AttachedInstanceDBOnly);
            }

            // Templates and other non-FB classes reach this only with a non-standard using block,
            // and are refused.
            return false;
        }

        /// <inheritdoc />
        public bool IsParameterInstanceCapable(ICodeBlock usingBlock, Section parameterSection = Section.InOut)
        {
            if (usingBlock == null)
            {
                return false;
            }

            if (IsDataType())
            {
                // Data types are decided before the classic PLC, language and StandardBlock
                // rejections below, so those rejections never apply to them.
                return IsDataTypeUsageAllowed(usingBlock);
            }

            // A using block whose PLC is null is not treated as classic and goes on to the next
            // checks.
            if (this.IsInsideClassicPlc(usingBlock))
            {
                return false;
            }

            // FLAD and FFBD using blocks refuse parameter instances of any wrapped block.
            if (usingBlock.Language == ProgrammingLanguage.FLAD || usingBlock.Language == ProgrammingLanguage.FFBD)
            {
                return false;
            }

            // Implicit register passing is not allowed
            if (this.SupportsImplicitRegisterPassing(usingBlock))
            {
                return false;
            }

            if (IsFunctionBlockTemplate())
            {
                // Input, InOut and Output are all accepted; any other section value leaves the
                // switch and ends at the final false.
                switch (parameterSection)
                {
                    case Section.Input:
                    case Section.InOut:
                        {
                            return true;
                        }

                    case Section.Output:
                        {
                            return true;
                        }
                }
            }
            else if (this.IsFunctionBlock())
            {
                IBlockBase fbBlock = (IBlockBase)m_IecplObject;

                // DB is always global instance
                if (fbBlock.Language == ProgrammingLanguage.DB && usingBlock.Language == ProgrammingLanguage.DB)
                {
                    // This case returns before the language list and the attribute check below.
                    return true;
                }

                // these languages only support global instances
                if (fbBlock.Language == ProgrammingLanguage.FLAD ||
                    fbBlock.Language == ProgrammingLanguage.FLADLib ||
                    fbBlock.Language == ProgrammingLanguage.FFBD ||
                    fbBlock.Language == ProgrammingLanguage.FFBDLib ||
                    fbBlock.Language == ProgrammingLanguage.CEM ||
                    fbBlock.Language == ProgrammingLanguage.ProDiag)
                {
                    return false;
                }

                // With the attribute set, no FB passes here, before the using block type is
                // checked.
                if (fbBlock.GetBlockAttribute(BlockAttribute.AttachedInstanceDBOnly))
                {
                    // AttachedInstanceDBOnly attrib and no DB then no global instance at all
                    return false;
                }

                // From here on the result depends on the class of the using block and on the
                // parameter section.
                BlockClass usingBlockType = usingBlock.Blocktype;

                if (IsFunctionBlock(usingBlockType))
                {
                    // in/out specific check
                    return parameterSection == Section.InOut;
                }

                if (this.IsFunction(usingBlockType))
                {
                    // A function using block accepts Input, InOut and Output, as the template case
                    // does; other sections and using block classes such as organization blocks end
                    // at the final false.
                    switch (parameterSection)
                    {
                        case Section.Input:
                        case Section.InOut:
                            {
                                return true;
                            }

                        case Section.Output:
                            {
                                return true;
                            }
                    }
                }
            }
            return false;
        }

        private bool IsFunctionBlock()
        {
            BlockClass blockClass = m_IecplObject.Blocktype;
            return IsFunctionBlock(blockClass);
        }

        private bool IsFunctionBlock(BlockClass blockClass)
        {
            // NC variants count as function blocks, both for the wrapped object and for the using
            // block.
            return blockClass == BlockClass.FunctionBlock ||
                   blockClass == BlockClass.FunctionBlockNC;
        }

        private bool IsStandardMultiInstance()
        {
            var block = this.m_IecplObject as IBlockBase;
            // Objects that are not IBlockBase count as standard; a block qualifies only when
            // OnlySymbolicAccess is off.
            return block == null || !block.OnlySymbolicAccess;
        }

        private bool IsFunction(BlockClass blockClass)
        {
            return blockClass == BlockClass.Function ||
                   blockClass == BlockClass.FunctionNC;
        }

        private bool IsFunctionBlockTemplate()
        {
            return m_IecplObject.Blocktype == BlockClass.FunctionBlockTemplate;
        }

        /// <summary>
        /// Determines the UDT instance usage.
        /// </summary>
        /// <returns>true if object is a datatype/udt.</returns>
        private bool IsDataType()
        {
            BlockClass blocktype = m_IecplObject.Blocktype;
            return blocktype == BlockClass.DataType ||
                   blocktype == BlockClass.DataTypeTemplate;
        }

        /// <summary>
        /// Datatype usage is allowed unless the expando attribute is set to true.
        /// </summary>
        /// <param name="usingBlock"></param>
        /// <returns>true, if datatype usage allowed.</returns>
        private bool IsDataTypeUsageAllowed(ICodeBlock usingBlock)
        {
            if (usingBlock.Language == ProgrammingLanguage.DB)
            {
                // A DB-language using block accepts the data type before the attribute is even
                // read.
                return true;
            }

            // The attribute is looked up by its string name among the expando attributes; a
            // missing or non-bool value becomes null through the as-cast and allows usage, while
            // true forbids it and false allows it.
            var allowDBStructUsage = m_IecplObject.GetExpandoBlockAttribute(BlockAttribute.AttachedInstanceDBOnly.AsString()) as bool?;
            if (allowDBStructUsage == null)
            {
                return true;
            }

            return !allowDBStructUsage.Value;
        }

        private bool IsInsideClassicPlc(ICodeBlock codeBlock)
        {
            if (codeBlock.PLC == null)
            {
                // A missing PLC counts as not classic.
                return false;
            }

            return codeBlock.PLC.IsClassicPLC;
        }

        /// <summary>
        /// Determines weather or not the passed block supports implicit register passing (= StandardBlock)
        /// </summary>
        /// <param name="codeBlock">ICodeBlock to check for</param>
        /// <returns>'true' if codeBlock supports implicit register passing.</returns>
        private bool SupportsImplicitRegisterPassing(ICodeBlock codeBlock)
        {
            // The attribute is read from the using block, not from the wrapped object.
            return codeBlock.GetBlockAttribute(BlockAttribute.StandardBlock);
        }
    }
}
