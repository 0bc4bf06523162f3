/*
 * Provides a lightweight IOperand that carries only a bit size, a type class, an optional width
 * and a reference id. Only BitSize, Type, Width, RefId, NumLocations, Locations, IdentManager and
 * IsDeleted return values; every other member throws NotImplementedException. Width is either set
 * explicitly or derived from BitSize on first read and then stored, so the order in which BitSize
 * and Width are touched affects the result.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.API.TypeSystem;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal sealed class OperandTemp: IOperand
    {
        /// <summary>
        /// Stays 0 unless the constructor taking a reference id is used.
        /// </summary>
        private readonly int m_RefId;  
        /// <summary>
        /// Null means no width is known yet, and the Width getter derives one from BitSize.
        /// </summary>
        private OperandWidth? m_Width = null;
        private uint m_BitSize = 0;
        /// <summary>
        /// Remains Undetermined when the parameterless constructor is used.
        /// </summary>
        private readonly TypeClass m_Type = TypeClass.Undetermined;

        #region contructors

        /// <summary>
        /// Gives bit size 0, type Undetermined and RefId 0, so Width reads as None.
        /// </summary>
        public OperandTemp()
        {
        }

        public OperandTemp(uint bitSize, TypeClass operandType)
        {
            m_BitSize = bitSize;
            m_Type = operandType;
        }

        /// <summary>
        /// The given width wins over the bit size even when they disagree; for example, bitSize 8
        /// with OperandWidth.Word reads back as Word.
        /// </summary>
        public OperandTemp(uint bitSize, TypeClass operandType, OperandWidth width)
        {
            m_BitSize = bitSize;
            m_Type = operandType;
            m_Width = width;
        }

        /// <summary>
        /// Only this constructor sets RefId; the width is left to be derived from bitSize.
        /// </summary>
        public OperandTemp(int refId, uint bitSize, TypeClass operandType)
        {
            m_RefId = refId;
            m_BitSize = bitSize;
            m_Type = operandType;
        }
        #endregion contructors

        #region API PlusLanguage

        public string GetAbsDispString(Mnemonic mnemonic = Mnemonic.Uninitialized)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public string AbsDispString
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Changing BitSize affects Width only while m_Width is still null.
        /// </summary>
        public uint BitSize
        {
            get
            {
                return m_BitSize;
            }
            set
            {
                m_BitSize = value;
            }
        }

        ITypeOperand IOperand.DataTypeReference 
        { 
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Each read calls the compatibility wrapper factory with m_Type and fixed arguments 0u and
        /// an empty string.
        /// </summary>
        ISplSwType IOperand.Type
        {
            get 
            {
                return API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(m_Type, 0u, "");
            }
        }

        public OperandWidth Width
        {
            get 
            {
                if (m_Width != null)
                {
                    return m_Width.Value;
                }
                else
                {
                    // Maps the exact sizes 1, 8, 16, 32 and 64 bits; for example, BitSize 0x10
                    // (16) gives Word and 0x40 (64) gives DoubleWord.
                    switch (BitSize)
                    {
                        // The derived width is stored in m_Width, so later reads skip BitSize;
                        // BitSize 16 caches Word, and a later BitSize of 32 still reads as Word
                        // until Width is set.
                        case 0x1: m_Width = OperandWidth.Bit;
                            break;
                        case 0x8: m_Width = OperandWidth.Byte;
                            break;
                        case 0x10: m_Width = OperandWidth.Word;
                            break;
                        case 0x20: m_Width = OperandWidth.DWord;
                            break;
                        case 0x40: m_Width = OperandWidth.DoubleWord;
                            break;
                        default: 
                            {
                                // Other sizes, including 0, leave m_Width null, so nothing is
                                // cached and each read evaluates BitSize again and returns None.
                                m_Width = null;
                            }
                            break;
                    } 

                    if (m_Width != null)
                    {
                        return m_Width.Value;
                    }
                    return OperandWidth.None; 
                }
            }

            // A stored width overrides BitSize for all later reads.
            set
            {
                m_Width = value;
            }
        }

        public void AddLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation crossRefLocation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void AddLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation crossRefLocation, bool exchangeXref)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public IIdentXRefLookupResult GetLocations(int netID, int uid)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void CleanLocations()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void DeleteLocation(int netId, int Uid)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void AddReference()
        {
            throw new System.NotImplementedException();
        }

        public void DeleteReference()
        {
            throw new System.NotImplementedException();
        }

        public IdentStates IdentState
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool IsValid()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public string Name
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Reports zero locations without throwing, even though the location methods above throw.
        /// </summary>
        public int NumLocations
        {
            get { return 0; }
        }

        public int RefId
        {
            get
            {
                return m_RefId;
            }
        }

        public OperandScope Scope
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool UpdateLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation crossRefLocation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so callers that enumerate it must test for
        /// null first.
        /// </summary>
        public IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> Locations
        {
            get { return null; }
        }



        public bool Used
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        public string Display()
        {
            throw new System.NotImplementedException();
        }

        public bool FailSafe
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Returns null, so the operand is not linked to any ident manager.
        /// </summary>
        public IBaseIdentManager IdentManager
        {
            get { return null; }
        }

        /// <summary>
        /// Always false, since nothing in this type marks the operand as deleted.
        /// </summary>
        public bool IsDeleted
        {
            get { return false; }
        }
        #endregion API PlusLanguage
    }
}
