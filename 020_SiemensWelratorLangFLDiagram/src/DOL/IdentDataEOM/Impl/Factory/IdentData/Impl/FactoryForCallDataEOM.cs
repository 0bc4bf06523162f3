/*
 * Turns call information into ident data. It puts the block type, name, parameter modification
 * time and block number into a CallDataEOM, wraps that in a new IdentDataEOM, and then appends the
 * call parameters to it. The interface-based overload reads these values from a block interface
 * and a type operand. It then appends one parameter entry per block parameter info, using the
 * factory reference held by the base class.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

    internal class FactoryForCallDataEOM : FactoryForDataEOMBase
    {
        #region Construction

        public FactoryForCallDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
          : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        #endregion

        /// <summary>
        /// Builds from raw values; any of them may be null. Parameters are appended in enumeration
        /// order, and a null sequence appends none.
        /// </summary>
        public bool TryCreateCallData(BlockClass? blockType,
                                       string name,
                                       DateTime? parameterModified,
                                       int? blockNumber,
                                       IEnumerable<ICallParameterDataEOM> parameters,
                                       out IIdentDataEOM callData)
        {
            var callDataEOM = new CallDataEOM()
            {
                BlockType=blockType,
                Name=name,
                ParameterModified=parameterModified,
                BlockNumber=blockNumber
            };
            // The CallDataEOM goes into the second constructor argument and every other data
            // argument is null.
            callData = new IdentDataEOM(FactoryForIdentDataEOM, null, callDataEOM, null, null, null, null, null, null, null, null, null);

            if (parameters!=null)
            {
                foreach (var item in parameters)
                {
                    callData.Call.AppendCallParameterData(item);
                }
            }

            return callData!=null;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null bii. The name and number come from typeOperand,
        /// and the block type and modification time from bii. Parameters are passed as null so the
        /// raw overload appends none, and they are added from BlockParameterInfos below once
        /// creation succeeds.
        /// </summary>
        public bool TryCreateCallData(IBlockInterfaceInfoInternal bii, ITypeOperand typeOperand, out IIdentDataEOM identData)
        {
            if (bii==null)
                throw new ArgumentNullException(nameof(bii));

            var retValue = TryCreateCallData(bii.BlockType,typeOperand.Name,
                            bii.ParameterModified,typeOperand.Number,null,out identData);

            if (retValue)
            {
                foreach (var item in bii.BlockParameterInfos)
                {
                    // Type name fallback chain, where null, empty or whitespace counts as missing:
                    // the member's TypeName, then item.Type.Name, then the name of the TypeClass
                    // enum value. A parameter with no member type name and a blank Type.Name ends
                    // up with its TypeClass value's name.
                    string typeNameString=item.GetMember()?.TypeName;
                    if (string.IsNullOrWhiteSpace(typeNameString))
                    {
                        typeNameString=item.Type.Name;
                    }
                    if (string.IsNullOrWhiteSpace(typeNameString))
                    {
                        typeNameString=item.Type.TypeClass.ToString();
                    }
                    identData.Call.AppendCallParameterData(item.Name,item.Section,typeNameString,item.InterfaceFlags);
                }
            }

            return retValue;
        }

    }
}
