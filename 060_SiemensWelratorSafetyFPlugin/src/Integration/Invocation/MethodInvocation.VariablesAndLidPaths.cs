using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using IStructureRefBase = global::Siemens.Welrator.Lang.BlockInterface.IStructureRefBase;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        /// <summary>
        ///     View id of the start values of a failsafe block
        /// </summary>
        private const uint StartValueViewLid = 2548u;

        /// <summary>
        ///     View id of the actual values of a failsafe block
        /// </summary>
        private const uint ActualValueViewLid = 2550u;

        /// <summary>
        /// Calls recursive functions for fetching variables recursive
        /// </summary>
        /// <param name="block"></param>
        /// <param name="iCHK_variables"></param>
        /// <param name="offline"></param>
        private void HandleSharedDB(IOfflineBlockBase block, ref List<Variable> iCHK_variables, bool offline)
        {
            // Get the variables from Shared_DB recursive
            if (block is IFUdtFDataBlock)
            {
                // The variables already collected are renamed before the F_CTRL_D values are
                // appended below, so only the earlier entries get the block prefix. A coded block
                // uses its name as prefix. Otherwise the prefix is "DB" plus the number, and names
                // ending in "_C" get "_C." instead of ".".
                bool isSharedDB = IsCodedDB(block) != null;
                foreach (Variable var in iCHK_variables)
                {
                    if (isSharedDB)
                    {
                        var.Name = block.BlockName + "." + var.Name;
                    }
                    else
                    {
                        var.Name = "DB" + block.BlockNumber + (var.Name.EndsWith("_C") ? "_C." : ".") + var.Name;
                    }
                }
            }

            var codeBlocks =
                block.Cpu.ProgamBlockFolder
                    .SafetyCompilerBlocksFolder.FailsafeBlocks
                    .Where(codeBlock => codeBlock.BlockType == BlockClass.INSTANCE_DATA_BLOCK
                                        && codeBlock is FInstanceDataBlock
                                        && ((FInstanceDataBlock)codeBlock).FunctionBlock.BlockName.Equals("F_CTRL_D"));

            // get f input values
            if (codeBlocks.Any())
            {
                // Only the first F_CTRL_D instance block is read, even if several match.
                var instanceDataBlock = codeBlocks.First();
                GetVars(instanceDataBlock, ref iCHK_variables, offline, string.Empty);
                // This assumes GetVars left at least one entry. An empty list would make the index
                // -1 and the access would throw.
                var lastmember = iCHK_variables.Count - 1;

                // The last entry is reduced to the bare name "lnD" when its full path ends with
                // ".lnD".
                if (iCHK_variables[lastmember].Name.EndsWith(".lnD"))
                {
                    iCHK_variables[lastmember].Name = "lnD";
                }
            }
        }



        /// <summary>
        /// Fetch one block's variables and saves in iCHK_variables 
        /// </summary>
        /// <param name="block">Raw data block</param>
        /// <param name="iCHK_variables">Saving place for Variables</param>
        /// <param name="offline">Set to false to fetch actual and start values as well via omslib</param>
        /// <param name="variablePath">Additional preamble for Variables (e.g. for shared DBs)</param>
        private void GetVars(IOfflineBlockBase block, ref List<Variable> iCHK_variables, bool offline,
            string variablePath)
        {
            try
            {
                // Get Onlineaccess Informations
                //try to use onlineaccess, but if we can not connect to the opc server, we want to do it offline
                GetOnlineAccess(block);
                FillLidPathList(offline);
            }
            catch (InvalidOperationException)
            {
                // A failure to reach online access only switches this call to offline mode. The
                // caller's flag is a value parameter, so it stays unchanged.
                offline = true;
            }

            // Multi-instance members and the start/actual value sections are excluded. Only plain
            // interface members are turned into variables.
            foreach (
                IFDataMember member in
                block.BlockInterface.Children
                    .Where(
                        dM =>
                            !dM.IsMultiInstance && dM.Section != Section.BLOCK_STARTVALUE_IDENTIFIER &&
                            dM.Section != Section.BLOCK_ACTVALUE_IDENTIFIER))
            {
                ConstructVariable(member, ref iCHK_variables, offline, member, GetVariablePath(member, variablePath));
            }
        }



        private void ConstructVariable(IFDataMember member, ref List<Variable> variableList, bool offline,
            IFDataMember dataMember, string sPath)
        {
            // Tabs stand in for dots inside a single member name, so nested names can't collide
            // while the path is being built. They are turned back into dots here, so the path
            // matches the dot-joined keys of the lid dictionaries. Example: block "DB1" with
            // member "a.b" gives "DB1.a\tb", then "DB1.a.b".
            string path = sPath.Replace("\t", ".");
            string sType = member.TypeName.ToUpper(CultureInfo.InvariantCulture);
            //don't add actvalue for in_out variable
            if (sType.Contains("ARRAY") || sType.Contains("STRUCT") || member.IsUdt)
            {
                // Aggregate members in the in/out section are skipped entirely, with no recursion
                // and no entry in the list.
                if (member.Section == Section.InOut)
                {
                    return;
                }
            }
            // Check for Array type
            if (sType.Contains("ARRAY"))
            {
                foreach (IFDataMember childMember in member.Children)
                {
                    // Array children keep the array's own dataMember, so GetValueFromOmsValue
                    // picks the value width from the array's TypeName and the element from
                    // arrayIndex. The path is not extended, because the index is appended to the
                    // name later.
                    ConstructVariable(childMember, ref variableList, offline, dataMember, path);
                }
            }
            // Check for Struct type
            else if (sType.Contains("STRUCT") || member.IsUdt)
            {
                // if array has members of type struct
                foreach (IFDataMember childMember in member.Children)
                {
                    // Struct or UDT children become their own dataMember and extend the path with
                    // their own name.
                    ConstructVariable(childMember, ref variableList, offline, childMember,
                        GetVariablePath(childMember, path));
                }
            }
            else
            {
                var var = new Variable { Name = path };

                #region Get index

                int arrayIndex;
                // Only the first index of the first dimension is used. The name then gets a suffix
                // such as "[3]".
                if (member.DataMemberContext.ToString().ToUpper(CultureInfo.InvariantCulture).Contains("MEMBEROFARRAY"))
                {
                    arrayIndex = member.ArrayIndices[0][0];
                    var.Name += string.Format("[{0}]", arrayIndex);
                }
                else
                {
                    arrayIndex = -1;
                }

                #endregion

                #region Get Type

                if (!member.IsUdt)
                {
                    TypeClass secondType;
                    // Matching is case-insensitive. A type name that is not a TypeClass member
                    // becomes UNDEFINED instead of throwing.
                    if (!Enum.TryParse(member.TypeName, true, out secondType))
                    {
                        secondType = TypeClass.UNDEFINED;
                    }
                    var.Type = secondType;
                }
                else
                {
                    //UDT don't have any typeclass so we set it to udt
                    var.Type = TypeClass.UDT;
                }

                #endregion

                #region Check values

                #region StartValue

                if (offline)
                {
                    // An empty offline value falls back to the type's default value.
                    var.StartValue = string.IsNullOrEmpty(member.Value) ? member.TypeDefaultValue : member.Value;
                }
                else
                {
                    uint[] initLid = GetInitLidPathOfMember(path);
                    Value initValue = GetMemberValueFromOmsBlock(initLid);
                    // The start value is read online only when both a lid path exists for this
                    // path and the read succeeds. Otherwise the type default is used.
                    if (initValue != null && initLid != null)
                    {
                        var.StartValue = GetValueFromOmsValue(dataMember, initValue, arrayIndex);
                    }
                    else
                    {
                        var.StartValue = member.TypeDefaultValue;
                    }
                }

                #endregion

                #region ActValue

                if (offline)
                {
                    // Offline runs always yield "0" as the actual value. An online member whose
                    // value can't be read yields "1", so the two cases stay distinguishable in the
                    // list.
                    var.ActualValue = "0";
                }
                else
                {
                    uint[] lid = GetActLidPathOfMember(path);
                    Value value = GetMemberValueFromOmsBlock(lid);
                    if (value != null && lid != null)
                    {
                        var.ActualValue = GetValueFromOmsValue(dataMember, value, arrayIndex);
                    }
                    else
                    {
                        var.ActualValue = "1";
                    }
                }

                #endregion

                #endregion

                #region hex conversion and remove datatype

                // convert act - values to hex except bool Values
                if (!var.ActualValue.Contains("16#") && UnsignedValueType(var.Type))
                {
                    try
                    {
                        var.ActualValue = string.Format("{0:X}", long.Parse(var.ActualValue));
                    }
                    catch
                    {
                        throw new
                            InvalidDataException(
                            "Konvertierung von Aktualwert " + var.ActualValue +
                            " fehlgeschlagen (Methode: ConstructVariable, Module: InconsistencyCheck.cs)");
                    }
                }

                // convert init - values to hex except bool Values
                if (!var.StartValue.Contains("16#") && UnsignedValueType(var.Type))
                {
                    try
                    {
                        var.StartValue = String.Format("{0:X}", long.Parse(var.StartValue));
                    }
                    catch
                    {
                        throw new
                            InvalidDataException(
                            "Konvertierung von Initalwert " + var.StartValue +
                            " fehlgeschlagen (Methode: ConstructVariable, Module: InconsistencyCheck.cs)");
                    }
                }

                #endregion

                // The datatype prefix is stripped only from the start value, and only after the
                // hex conversion.
                var.StartValue = IDBTxtParser.RemoveDatatype(var.StartValue);
                variableList.Add(var);
            }
        }



        /// <summary>
        ///     Determines whether values of the datatype are converted to hex code
        /// </summary>
        /// <param name="operandType">Datatype of Operand</param>
        private bool UnsignedValueType(TypeClass operandType)
        {
            // The types that get hex conversion are exactly BYTE, USINT and SINT.
            return operandType.Equals(TypeClass.BYTE) || operandType.Equals(TypeClass.USINT) ||
                   operandType.Equals(TypeClass.SINT);
        }



        private void OrderIdbList(ref List<IIDB> orderedList, List<IIDB> mulitinstances, int level, IIDB parent,
            string rootPath)
        {
            if (mulitinstances.Count == 0)
            {
                return;
            }

            // Depth is the number of dot-separated segments in Path. This picks the shallowest
            // entries that are deeper than the current level. Example: at level 0, with paths "A"
            // and "A.B", level becomes 0 and the one-segment entries are handled.
            var maxLevel =
                mulitinstances.Where(x => x.Path.Split('.').Length > level).OrderBy(x => x.Path.Split('.').Length)
                              .FirstOrDefault();
            if (maxLevel == null)
            {
                return;
            }
            level = maxLevel.Path.Split('.').Length - 1;

            foreach (IIDB mulitinstance in mulitinstances.Where(x => x.Path.Split('.').Length == level + 1))
            {
                // At the top level no root is given yet, so the first entry's own path becomes the
                // root. Later entries at this depth are only taken if they start with it.
                if (string.IsNullOrEmpty(rootPath))
                {
                    rootPath = mulitinstance.Path;
                }

                // Children are matched by string prefix. Each match is parented, appended after
                // its parent, and then recursed into, which gives depth-first order.
                if (mulitinstance.Path == rootPath || mulitinstance.Path.StartsWith(rootPath + "."))
                {
                    mulitinstance.Parent = (IDB)parent;
                    orderedList.Add(mulitinstance);
                    OrderIdbList(ref orderedList, mulitinstances, level + 1, mulitinstance, mulitinstance.Path);
                }
            }
        }

        /// <summary>
        ///     Nested Variables can have the same Name, but different Lids, so we Replace the "." with "\t" for the path in
        ///     IDB.
        /// </summary>
        /// <param name="dataMember"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private string GetVariablePath(IFDataMember dataMember, string path)
        {
            // With an empty path, the block name becomes the root segment. Example: block "DB5"
            // with member "x" gives "DB5.x".
            return (string.IsNullOrEmpty(path) ? dataMember.Block.BlockName : path) + "." + dataMember.Name.Replace(".", "\t");
        }



        /// <summary>
        /// Converts the Oms Value to a string, it is important to use a invariant Culture, because of the parsing of the string
        /// </summary>
        /// <param name="dataMember"></param>
        /// <param name="omsValue"></param>
        /// <param name="arrayIndex"></param>
        /// <returns>Value as String</returns>
        private string GetValueFromOmsValue(IFDataMember dataMember, Value omsValue, int arrayIndex)
        {
            Value value;
            // An index of -1 means the member is not an array element, so the whole value is
            // converted. Otherwise only the element at that index is extracted first.
            if (arrayIndex == -1)
            {
                value = omsValue;
            }
            else
            {
                var singleValue = new Value();
                omsValue.GetValue((uint)arrayIndex, ref singleValue);
                value = singleValue;
            }

            // Type names are matched with Contains, so the order of these checks matters. "LInt"
            // must come before "DInt" and "Int", "DWord" before "Word", and "UInt" before "Int".
            // Otherwise a longer name is read with the width of a shorter type it contains.
            if (dataMember.TypeName.Contains("LInt"))
            {
                long longValue = 0;
                value.GetValue(ref longValue);
                return longValue.ToString(CultureInfo.InvariantCulture);
            }
            if (dataMember.TypeName.Contains("DWord"))
            {
                var bitSet32 = new Bitset32();
                value.GetValue(ref bitSet32);
                return bitSet32.UInt32Value.ToString(CultureInfo.InvariantCulture);
            }
            // "Time" and "DInt" share this branch, so both are read as a 32-bit signed int.
            if (dataMember.TypeName.Contains("Time") || dataMember.TypeName.Contains("DInt"))
            {
                int intValue = 0;
                value.GetValue(ref intValue);
                return intValue.ToString(CultureInfo.InvariantCulture);
            }
            // "Word" here only catches names that did not already contain "DWord". Both it and
            // "UInt" are read as an unsigned 16-bit bitset.
            if(dataMember.TypeName.Contains("Word") || dataMember.TypeName.Contains("UInt"))
            {
                var bitSet = new Bitset16();
                value.GetValue(ref bitSet);
                return bitSet.UInt16Value.ToString(CultureInfo.InvariantCulture);
            }
            // Any name still containing "Int" after the checks above is read as a signed 16-bit
            // value.
            if (dataMember.TypeName.Contains("Int"))
            {
                Int16 intValue = 0;
                value.GetValue(ref intValue);
                return intValue.ToString(CultureInfo.InvariantCulture);
            }
            if (dataMember.TypeName.Contains("Byte"))
            {
                var bitSet = new Bitset8();
                value.GetValue(ref bitSet);
                return bitSet.UInt8Value.ToString(CultureInfo.InvariantCulture);
            }
            if (dataMember.TypeName.Contains("Bool"))
            {
                bool bitSet = false;
                value.GetValue(ref bitSet);
                return bitSet.ToString(CultureInfo.InvariantCulture);
            }

            // Type names matching none of the checks give an empty string rather than an
            // exception.
            return string.Empty;
        }

        /// <summary>
        /// Reads out the Value from the Offline Block
        /// </summary>
        /// <param name="lid"></param>
        /// <returns></returns>
        private Value GetMemberValueFromOmsBlock(uint[] lid)
        {
            if (lid != null)
            {
                var omsValue = new Value();
                var errIdx = -1;
                // we are connecting to rt target so we use direct remote access because it is faster then the other function
                Error err = lid[0] == ActualValueViewLid
                    ? m_ClientSession.GetVariableSubrangeRemote(m_OmsBlock.RID, lid, ref omsValue, ref errIdx)
                    : m_OmsBlock.GetVariableSubrange(lid, omsValue);

                if (err.Succeeded)
                {
                    return omsValue;
                }
            }

            // A null lid or a failed read both return null, and callers then use fallback values.
            return null;
        }

        /// <summary>
        /// Gets Act Offline-Block LidPath from Dictionary
        /// </summary>
        /// <param name="variablePath">Path of Variable</param>
        /// <returns></returns>
        private uint[] GetActLidPathOfMember(string variablePath)
        {
            // An unknown path returns null, and callers treat that like a failed read.
            if (!m_ActValueLidPaths.ContainsKey(variablePath))
            {
                return null;
            }

            return m_ActValueLidPaths[variablePath];
        }



        /// <summary>
        /// Gets Init Offline-Block LidPath from Dictionary
        /// </summary>
        /// <param name="variablePath">Path of Variable</param>
        /// <returns></returns>
        private uint[] GetInitLidPathOfMember(string variablePath)
        {
            if (!m_InitValueLidPaths.ContainsKey(variablePath))
            {
                return null;
            }

            return m_InitValueLidPaths[variablePath];
        }

        /// <summary>
        /// Determines the path of each member using lids of the offline block
        /// </summary>
        /// <param name="actValueType">To identify path of start or actual value</param>
        private void DetermineAllLidPaths(ActValueType actValueType)
        {
            TypeInfo rootTypeInfo = GetTypeInfoFromOmsBlock(actValueType);
            ParseTypeInfoAndAddStringAndLidPath(rootTypeInfo, new List<uint>(),
                new List<string> { m_BlockName }, actValueType);
        }

        /// <summary>
        /// Recursively parse a TypeInfo object of the offline block to determine the paths of a member of the variable table
        /// </summary>
        /// <param name="rootTypeInfo">Info of actual or start value of an offline block</param>
        /// <param name="lidPath">List of lids: lid path of the actual member</param>
        /// <param name="stringPath">List of strings: string path of the actual member</param>
        /// <param name="actValueType">Actual or Start value to determine the path of member</param>
        private void ParseTypeInfoAndAddStringAndLidPath(TypeInfo rootTypeInfo, IList<uint> lidPath,
            IList<string> stringPath, ActValueType actValueType)
        {
            // lidPath and stringPath are shared across the recursion. Every child appends one
            // entry and removes it again afterwards, so on return both lists are as the caller
            // passed them.
            foreach (IMember child in rootTypeInfo.GetMembers<IMember>().ToList())
            {
                lidPath.Add(child.Lid);
                stringPath.Add(child.Name);

                var structRef = child as IStructureRefBase;
                if (structRef != null)
                {
                    // A structure reference is followed into its nested type info, so the member
                    // lids come after the lid of the reference.
                    TypeInfo nestedTypeInfo = GetTypeInfoFromStruct(structRef.RidOfNestedTypeInfo);
                    ParseTypeInfoAndAddStringAndLidPath(nestedTypeInfo, lidPath, stringPath, actValueType);
                    nestedTypeInfo.Dispose();
                    RemoveLastEntries(stringPath, lidPath);
                    child.Dispose();
                }
                else
                {
                    //we found member 
                    AddLidPathOfMember(GetCompleteMemberPath(stringPath), lidPath, actValueType);
                    RemoveLastEntries(stringPath, lidPath);
                    child.Dispose();
                }
            }
        }



        /// <summary>
        /// Removes the last member of paths, because we need to reach the next at the same level
        /// </summary>
        /// <param name="stringPath">List of Strings as Path</param>
        /// <param name="lidPath">List of Lids as Path</param>
        private void RemoveLastEntries(IList<string> stringPath, IList<uint> lidPath)
        {
            stringPath.RemoveAt(stringPath.Count - 1);
            lidPath.RemoveAt(lidPath.Count - 1);
        }

        /// <summary>
        /// Combines all strings of list to one string with dot as separator
        /// </summary>
        /// <param name="stringPath">List of strings as Variable Path</param>
        /// <returns>Path of member in offline block as string</returns>
        private string GetCompleteMemberPath(IList<string> stringPath)
        {
            // Aggregate throws on an empty list. Here the list always holds at least the block
            // name and the current child.
            return stringPath.Aggregate((current, next) => current + "." + next);
        }

        /// <summary>
        /// Gets the typeinfo from using a rid of a struct
        /// </summary>
        /// <param name="structRid">Id of struct</param>
        /// <returns>TypeInfo object of a struct</returns>
        private TypeInfo GetTypeInfoFromStruct(uint structRid)
        {
            var guardedStruct = new GuardedObject();
            HandleOmsResult(m_ClientSession.ProxyObjectRoot.GetObjectFromID(structRid, ref guardedStruct));
            var subStruct = new TypeInfo();
            HandleOmsResult(subStruct.SetObject(guardedStruct.ObjectGuarded));
            guardedStruct.Dispose();

            return subStruct;
        }

        /// <summary>
        /// Gets the type info(actual or start values) of an offline block on databus
        /// </summary>
        /// <param name="valueType">Actual or start value</param>
        /// <returns>TypeInfo of actual or start values of an offline block</returns>
        private TypeInfo GetTypeInfoFromOmsBlock(ActValueType valueType)
        {
            var result = new uint[2];
            if (valueType == ActValueType.ValueStart)
            {
                result[0] = StartValueViewLid;
            }
            else
            {
                result[0] = ActualValueViewLid;
            }

            // The second lid is fixed at 1. Together with the view lid it addresses the value that
            // holds the Rid of the view's type info.
            result[1] = 1; //1 means onlineaccess is always connecting to the rt part

            var offlineBlockValueRoot = new GuardedObject();
            var blockTypeValue = new Value();
            // Every call is checked with HandleOmsResult, so any failure throws
            // InvalidOperationException. GetVars relies on this to fall back to offline.
            HandleOmsResult(m_OmsBlock.GetVariableSubrange(result, blockTypeValue));

            var rid = new Rid();
            HandleOmsResult(blockTypeValue.GetValue(ref rid));

            HandleOmsResult(m_ClientSession.ProxyObjectRoot.GetObjectFromID(rid.RID, ref offlineBlockValueRoot));
            var offlineBlockType = new TypeInfo();
            HandleOmsResult(offlineBlockType.SetObject(offlineBlockValueRoot.ObjectGuarded));
            offlineBlockValueRoot.Dispose();

            return offlineBlockType;
        }

        /// <summary>
        /// Adds the lid path of a member to the dictionary of actual or start values
        /// </summary>
        /// <param name="variablePath">Path which is to be added</param>
        /// <param name="lids">LidPath of Variable</param>
        /// <param name="actValueType">Saves path of member to appropriate Dictionary(act or init values ?)</param>
        private void AddLidPathOfMember(string variablePath, IList<uint> lids, ActValueType actValueType)
        {
            if (actValueType == ActValueType.ValueActual)
            {
                // The stored path starts with the view lid, followed by the member lids. Example:
                // member lids [4, 7] become [2550, 4, 7]. That leading lid is also what
                // GetMemberValueFromOmsBlock uses to pick remote access.
                var actLidFull = new uint[lids.Count + 1];
                actLidFull[0] = ActualValueViewLid;
                for (int i = 1; i < lids.Count + 1; i++)
                {
                    actLidFull[i] = lids[i - 1];
                }

                // Dictionary.Add throws if the same variable path is added twice.
                m_ActValueLidPaths.Add(variablePath, actLidFull);
            }
            else
            {
                var initLidFull = new uint[lids.Count + 1];
                initLidFull[0] = StartValueViewLid;
                for (int i = 1; i < lids.Count + 1; i++)
                {
                    initLidFull[i] = lids[i - 1];
                }

                m_InitValueLidPaths.Add(variablePath, initLidFull);
            }
        }



        /// <summary>
        /// Error Handling when using onlineaccess methods
        /// </summary>
        /// <param name="omsResult">Returned Error of ONLACCESS call</param>
        private void HandleOmsResult(Error omsResult)
        {
            if (omsResult.Failed)
            {
                throw new InvalidOperationException(String.Format("Onlineaccess error code: {0}",
                    omsResult.CodeNumber));
            }
        }
    }
}
