/*
 * Offers two kinds of lookup. One is a table of yy_lol.yy_errmsg_dflt_obj entries indexed by their
 * error number. The others are helpers that map an operand type class to a block class and derive
 * a project name from a block's persisted project path. The error table is read from
 * yy_myerr_lookup_tbl_obj.yy_myerr_tbl once, when the static constructor runs, so later lookups
 * are dictionary hits with no further scanning. The helpers hold no state.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.IO;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal static class yy_myerr_tbl_lookup
    {
        private static System.Collections.Generic.IDictionary<int, yy_lol.yy_errmsg_dflt_obj> m_ErrMsgNumberToObj;

        static yy_myerr_tbl_lookup()
        {
            // Sized from the table length. Add throws on a repeated error number, so the table
            // must hold each number once or the type fails to initialize.
            m_ErrMsgNumberToObj = new System.Collections.Generic.Dictionary<int, yy_lol.yy_errmsg_dflt_obj>(Yy_myerr_tbl.Length);
            foreach (var errMsg in Yy_myerr_tbl)
            {
                m_ErrMsgNumberToObj.Add(errMsg.yy_errmsg_number(), errMsg);
            }
        }

        private static yy_lol.yy_errmsg_dflt_obj[] Yy_myerr_tbl
        {
            get { return yy_myerr_lookup_tbl_obj.yy_myerr_tbl; }
        }

        /// <summary>
        /// Returns null for any number not in the table instead of throwing.
        /// </summary>
        public static yy_lol.yy_errmsg_dflt_obj Getyy_errmsg_dflt_obj(int errorNumber)
        {
            yy_lol.yy_errmsg_dflt_obj errorMessage;
            if (!m_ErrMsgNumberToObj.TryGetValue(errorNumber, out errorMessage))
            {
                errorMessage = null;
            }
            return errorMessage;
        }
    }

    internal static class BlockUtilities
    {
        /// <summary>
        /// Several type classes share a target. FB and DB give FBBlock, SFB and XDB give SFBBlock,
        /// and UDT and SignedSDT give UDTBlock. The scalar, reference and connector classes all
        /// give BlockClass.TypeClass.
        /// </summary>
        public static BlockClass OperandTypeToBlockType(TypeClass operandType)
        {
            // Any type class not named in the switch returns this zero value of BlockClass.
            var blockType = (BlockClass)0;
            switch (operandType)
            {
                case TypeClass.TypeClassSDB:
                    blockType = BlockClass.SDBBlock;
                    break;
                case TypeClass.TypeClassFB:
                case TypeClass.TypeClassDB:
                    blockType = BlockClass.FBBlock;
                    break;
                case TypeClass.TypeClassFC:
                    blockType = BlockClass.FCBlock;
                    break;
                case TypeClass.TypeClassSFB:
                case TypeClass.TypeClassXDB:
                    blockType = BlockClass.SFBBlock;
                    break;
                case TypeClass.TypeClassTemp:
                    blockType = BlockClass.TemporaryCodeBlock;
                    break;
                case TypeClass.TypeClassArrayDB:
                    blockType = BlockClass.DBBlock;
                    break;
                case TypeClass.TypeClassVar:
                    blockType = BlockClass.StandardTypeBlock;
                    break;
                case TypeClass.TypeClassSDT:
                    blockType = BlockClass.SDTBlock;
                    break;
                case TypeClass.TypeClassUDT:
                case TypeClass.TypeClassSignedSDT:
                    blockType = BlockClass.UDTBlock;
                    break;
                case TypeClass.TypeClassBit:
                case TypeClass.TypeClassInt:
                case TypeClass.TypeClassDWord:
                case TypeClass.TypeClassConnector:
                case TypeClass.TypeClassGRef1:
                case TypeClass.TypeClassGRef2:
                case TypeClass.TypeClassGRef3:
                case TypeClass.TypeClassGRef4:
                case TypeClass.TypeClassGRef5:
                case TypeClass.TypeClassGRef6:
                case TypeClass.TypeClassGRef7:
                case TypeClass.TypeClassGRef8:
                case TypeClass.TypeClassGRef9:
                case TypeClass.TypeClassPortConnection:
                case TypeClass.TypeClassSignedConstant:
                case TypeClass.TypeClassSignedBitBlock:
                case TypeClass.TypeClassPIPTemp:
                    blockType = BlockClass.TypeClass;
                    break;
            }
            return blockType;
        }

        public static string GetProjectName(IBlock leafObject)
        {
            if (leafObject == null)
            {
                return string.Empty;
            }
            // use the path-convention in ULI
            var projectpath = ((IBusinessLogicObject)leafObject).CoreObject.Persistence.ProjectPath;

            // RemoveEmptyEntries drops the empty pieces from leading, trailing or doubled
            // separators, so only real path segments are counted.
            var projpath = projectpath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            if (projpath.Length < 3)
            {
                return string.Empty;
            }
            // The third segment from the end is taken. With segments A, B, C and D the length is 4
            // and index 1 gives B. Fewer than three segments give an empty string.
            return projpath[projpath.Length - 3];
        }
    }
}
