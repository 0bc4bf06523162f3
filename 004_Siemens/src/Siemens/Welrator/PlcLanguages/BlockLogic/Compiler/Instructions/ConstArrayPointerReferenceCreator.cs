using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// This class encapsulates the creation of references that point to tabs that are stored inside
    /// the immediate long table.
    /// </summary>
    internal class ConstArrayPointerReferenceCreator : IConstArrayPointerReferenceCreator
    {
        private readonly IBlock m_PlusCodeBlock;
        private readonly IImmediateLongTable m_ImmediateLongTable;
        private readonly bool m_IsLittle;

        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="plusCodeBlock">The Block that is currently compiled</param>
        /// <param name="isLittle">
        /// This parameter signals the endianness of data to store (ILT content)
        /// TRUE for little endian and FALSE for big endian.
        /// </param>
        public ConstArrayPointerReferenceCreator(IBlock plusCodeBlock, bool isLittle)
        {
            if (plusCodeBlock == null)
            {
                throw new ArgumentNullException("plusCodeBlock");
            }

            m_PlusCodeBlock = plusCodeBlock;
            m_ImmediateLongTable = GetImmediateLongTable(plusCodeBlock); ;
            m_IsLittle = isLittle;
        }

        /// <summary>
        /// Creates a reference that points to a tab stored inside the immediate long table.
        /// </summary>
        /// <param name="type">The type of the built in array constant</param>
        /// <param name="constants">The built in constants in the array in correct order.</param>
        /// <returns>Returns a reference. The referenced ident stores the memory information. The values are not converted and can be read directly from immediate long table.</returns>
        public INativeAreaAccess CreateConstArrayPointerReference(TypeClass type, IList<IReference> constants)
        {
            if (constants == null)
            {
                throw new ArgumentNullException("constants");
            }

            if (constants.Count == 0)
            {
                throw new InvalidOperationException("At least 1 constant must be provided, but wasn't");
            }

            // Element size in whole bytes, also passed to the table as the alignment unit; the
            // cast keeps only the low 8 bits of the quotient.
            byte typeSizeInBytes = (byte)(ParserUtilities.TypeToBitSize(type) / 8);

            byte[] arrayContent = new byte[0];

            // Elements are concatenated in list order with no padding, so each converted constant
            // must be exactly typeSizeInBytes long or the length below will not match the stored
            // data.
            foreach (var structFields in constants)
            {
                // Constants that are not IConstant arrive here as null and raise an
                // InstructionCompilerException.
                byte[] cons = GetByteArrayFromConstant(structFields.Operand as IConstant, type, m_IsLittle);
                arrayContent = arrayContent.Concat(cons).ToArray();
            }

            // The table returns a byte position; multiplying by 8 turns it into a bit offset for
            // the area access. Example: byte 12 becomes bit offset 96.
            uint offsetInImmLongTable = 8u * m_ImmediateLongTable.Add(arrayContent, typeSizeInBytes);


            var identManagerWorkflow = ((IIECPLObject)m_PlusCodeBlock).IdentManager as IIdentManager;
            if (identManagerWorkflow == null)
            {
                throw new InvalidOperationException("No valid PLInternal.IIdentManager available in Block");
            }

            Area area = PlusExpandUtilities.BlockTypeToMC7PlusArea(((IIECPLObject)m_PlusCodeBlock).Blocktype, true);
            
            // Length is count times element size in bytes; for four Real constants of 4 bytes each
            // it is 16.
            return CreateNewNativeAreaAccess(identManagerWorkflow, area, offsetInImmLongTable, (uint)(constants.Count * typeSizeInBytes));
        }

        /// <summary>Returns the immediate long table object belonging to the given project object.</summary>
        private static IImmediateLongTable GetImmediateLongTable(IIECPLObject plusCodeBlock)
        {
            var compileContext = plusCodeBlock.GetLanguageService<ICompileContext>();
            if (compileContext == null)
            {
                throw new InvalidOperationException("No valid CompileContext found in PlusCodeBlock");
            }

            var immediateLongTable = compileContext.GetService<IImmediateLongTable>();
            if (immediateLongTable == null)
            {
                throw new InvalidOperationException("No valid ImmediateLongTable found in CompileContext");
            }

            return immediateLongTable;
        }

        /// <summary>
        /// Creates native area access ident inside the symbol edit manager.
        /// </summary>
        private static INativeAreaAccess CreateNewNativeAreaAccess(IIdentManager identManager, Area area, uint offset, uint length)
        {
            // The identifier factory must implement the internal native factory interface, or this
            // cast throws.
            IIdent identAsNativeAreaAccess = ((INativeIdentFactoryInternal)identManager.IdentFactory).CreateNativeAreaAccess(area, offset, length);
            if (identAsNativeAreaAccess == null)
            {
                throw new InvalidOperationException("Native ident can not be null");
            }

            // Returns null if the created ident is not an INativeAreaAccess.
            return identAsNativeAreaAccess as INativeAreaAccess;
        }

        /// <summary>
        /// Converts the attached value of a constant to a byte array.
        /// </summary>
        /// <param name="constant">The constant ident that the value should be read from</param>
        /// <param name="targetType">The type that is assigned to the constant</param>
        /// <param name="isLittle">Indicates whether the condition of ILT array is little endian or not.</param>
        /// <returns>Returns the byte array</returns>
        private static byte[] GetByteArrayFromConstant(IConstant constant, TypeClass targetType, bool isLittle)
        {
            if (constant == null)
            {
                throw new InstructionCompilerException("The ConstantValue of the provided constant was null. Please check call parameters of the called function!");
            }

            var constVal = constant.ConstantValue;

            if (constant.ConstantValue == null)
            {
                throw new InstructionCompilerException("The ConstantValue of the provided constant was null. Please check call parameters of the called function!");
            }

            // A type not listed in the switch leaves this empty, so it contributes no bytes to the
            // array.
            byte[] bytes = new byte[0];
            switch (targetType)
            {
                case TypeClass.Bool:
                    {
                        // BitConverter writes a bool as one byte.
                        bytes = BitConverter.GetBytes(constVal.BoolValue);
                        break;
                    }
                case TypeClass.Byte:
                    {
                        // Byte, SInt and USInt are stored as a single byte each.
                        bytes = new byte[] { constVal.ByteValue };
                        break;
                    }
                case TypeClass.Char:
                    {
                        // A Char is stored as a single byte, like Byte.
                        bytes = new byte[] { (byte)constVal.CharValue };
                        break;
                    }
                case TypeClass.SInt:
                    {
                        bytes = new byte[] { unchecked((byte)constVal.SIntValue) };
                        break;
                    }
                case TypeClass.USInt:
                    {
                        bytes = new byte[] { constVal.USIntValue };
                        break;
                    }
                case TypeClass.Int:
                    {
                        // Int narrows the DInt value to 16 bits, so it yields two bytes.
                        bytes = BitConverter.GetBytes(unchecked((Int16)constVal.DintVal));
                        break;
                    }
                case TypeClass.UInt:
                    {
                        bytes = BitConverter.GetBytes(constVal.UIntVal);
                        break;
                    }
                case TypeClass.Word:
                    {
                        bytes = BitConverter.GetBytes(constVal.WordVal);
                        break;
                    }
                case TypeClass.DInt:
                    {
                        bytes = BitConverter.GetBytes(constVal.DintVal);
                        break;
                    }
                case TypeClass.UDInt:
                    {
                        bytes = BitConverter.GetBytes(constVal.UDintVal);
                        break;
                    }
                case TypeClass.DWord:
                    {
                        bytes = BitConverter.GetBytes(constVal.DwordVal);
                        break;
                    }
                case TypeClass.Real:
                    {
                        bytes = BitConverter.GetBytes(constVal.RealVal);
                        break;
                    }
                case TypeClass.LInt:
                    {
                        bytes = BitConverter.GetBytes(constVal.LIntVal);
                        break;
                    }
                case TypeClass.ULInt:
                    {
                        bytes = BitConverter.GetBytes(constVal.ULIntVal);
                        break;
                    }
                case TypeClass.LWord:
                    {
                        bytes = BitConverter.GetBytes(constVal.LWordVal);
                        break;
                    }
                case TypeClass.LReal:
                    {
                        bytes = BitConverter.GetBytes(constVal.LRealVal);
                        break;
                    }
            }



            // BitConverter uses the host byte order; the bytes are reversed only when the target
            // order differs. Example: DInt 1 on a little-endian host with a big-endian target
            // becomes 00 00 00 01.
            if (isLittle != BitConverter.IsLittleEndian)
            {
                // handle BigEndian case
                Array.Reverse(bytes);
            }

            return bytes;
        }
    }
}
