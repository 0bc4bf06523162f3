/*
 * Builds the plain-text source of a data block: a header line with the block type and
 * namespace-aware name, then an optional title, user-defined attributes, block information, the
 * UNLINKED, READ_ONLY and NON_RETAIN flags, the block comment, CODE_VERSION1 and the interface,
 * closed by the end-of-block text. Before the interface sections a type line may be written, which
 * GetNameOfType builds from the linked generating object, the library type behind it, the THIS
 * member of an interface instance, or the datablock type's class and number.
 * GetUserDefinedAttributes adds library instruction or original-part data and the OPC UA and web
 * server access flags to the attribute string before the base class handles it.
 */
using System;
using System.Text;
using Siemens.Automation.Common.FileSystemAccess;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IO.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.PreProcessor;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic.Units;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Model.TimingTask;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Utilities;
using Siemens.Welrator.Lang.ProgramHandling.DOLExternal;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.LanguagePackages.Siemens.LAD.Model.OnlineBlocks;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Opns.Utilities;
using BlockAttribute = Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    internal class BlockSyntacticalTextProviderForDataBlockBase : BlockSyntacticalTextProviderForBlock
    {
        /// <summary>
        /// The constructor hands an IDataBlockInternal to the base class, and this cast relies on
        /// that.
        /// </summary>
        private IDataBlockInternal DataBlock => (IDataBlockInternal) IIECPLObject;

        /// <summary>
        /// Read again on each access, so the methods below copy it into a local before testing it
        /// more than once.
        /// </summary>
        private DatablockTypeStructure DatablockType => DataBlock.DatablockType;

        public BlockSyntacticalTextProviderForDataBlockBase(IDataBlockInternal dataBlock)
            : base(dataBlock)
        {
        }

        /// <summary>
        /// The order of the appends below fixes the line order of the generated text, and each flag
        /// line appears only when its block attribute is set.
        /// </summary>
        public override string SyntacticalText
        {
            get
            {
                var stringWriter = new StringBuilder();

                // Ident registration stays in force until the whole text, including the end of
                // block, has been written.
                using (IdentManager.Register(IdentManagerRegisterMode.CreateAll))
                {
                    // The namespace scope encloses every line of the block and is disposed only
                    // after the end-of-block text.
                    using (WriteNamespace(stringWriter, Namespace))
                    {
                        stringWriter.AppendLine(GetBlockTypeText() + " " + GetNameNamespaceAware());

                        // The header is read once into a local and is also handed to
                        // WriteBlockInformationProperties.
                        var header = Header;
                        if (!string.IsNullOrEmpty(header.Title))
                        {
                            stringWriter.AppendLine("TITLE = " + header.Title);
                        }

                        WriteUserDefinedAttributes(stringWriter);
                        WriteBlockInformationProperties(stringWriter, header);

                        if (GetBlockAttribute(BlockAttribute.Unlinked))
                        {
                            stringWriter.AppendLine("UNLINKED");
                        }

                        if (GetBlockAttribute(BlockAttribute.ReadOnly))
                        {
                            stringWriter.AppendLine("READ_ONLY");
                        }

                        if (GetBlockAttribute(BlockAttribute.NonRetain))
                        {
                            stringWriter.AppendLine("NON_RETAIN");
                        }

                        WriteBlockComment(stringWriter);

                        if (GetBlockAttribute(BlockAttribute.CodeVersion1))
                        {
                            stringWriter.AppendLine("CODE_VERSION1");
                        }

                        WriteTextInterface(stringWriter);

                        WriteTextEndBlock(stringWriter);
                    }
                }

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Checks the builder, writes the type line when one applies, then lets the base class
        /// write the interface sections.
        /// </summary>
        protected override void WriteTextInterface(StringBuilder stringWriter)
        {
            if (stringWriter == null)
            {
                throw new ArgumentNullException(nameof(stringWriter));
            }

            var datablockType = DatablockType;

            // NCT and Instance data blocks get no type line, and every other datablock type gets
            // the text from GetNameOfType.
            if (datablockType.Type != BlockHandling.DOLExternal.DatablockType.NCT)
            {
                if (datablockType.Type != BlockHandling.DOLExternal.DatablockType.Instance)
                {
                    stringWriter.AppendLine(GetNameOfType());
                }
            }

            base.WriteTextInterface(stringWriter);
        }

        /// <summary>
        /// Resolves the text of the type line. The generating object is looked up first through
        /// IsGeneratedFrom and then through GeneratedFromMaster; if one is found and is not a TRef,
        /// a library type behind it supplies its bare name, otherwise the object's own name is
        /// used. The datablock type is consulted only when no such object exists or it is a TRef.
        /// </summary>
        private string GetNameOfType()
        {
            ICoreObject instanceOf = CoreObject.GetLinkedObject(DataBlockData.IsGeneratedFrom)
                ?? CoreObject.GetLinkedObject(DataTypeData.InRelations.GeneratedFromMaster);

            if (instanceOf != null && !instanceOf.IsTRef)
            {
                // TryGetDerivedFromObject can return true with a null object when an instruction
                // proxy has no further link, so the null check is needed before the name is taken.
                if (TryGetDerivedFromObject(instanceOf, out ICoreObject derivedFromObject) && derivedFromObject != null)
                {
                    return derivedFromObject.GetName();
                }

                // Example: a generating object named Motor gives "Motor" in quotes when there is
                // no namespace, and _.Motor inside one.
                if (string.IsNullOrEmpty(Namespace))
                {
                    return  "\"" + instanceOf.GetName() + "\"";
                }
                else
                {
                    return "_" +  "."   + instanceOf.GetName(); 
                }

            }

            var datablockType = DatablockType;
           
            // For an interface instance the type comes from the interface's THIS member, e.g. type
            // IFoo with comment speed gives IFoo; //speed, and without a comment just IFoo;.
            if (datablockType.Type == BlockHandling.DOLExternal.DatablockType.InterfaceInstance)
            {
                var xThis = ((IMemberRoot)BlockInterface.GetService<IMemberStructuralView>()).Children["THIS"];
                if (xThis.Comment != null)
                {
                    return xThis.TypeName + "; //" + xThis.Comment;
                }

                return xThis.TypeName + ";";
            }

            // A UDT data block whose type is an FB with a non-empty name gets that name in quotes;
            // any other case falls through to class plus number.
            if (datablockType.Type == BlockHandling.DOLExternal.DatablockType.UDT)
            {
                     if (datablockType.OfType.BlockClass == BlockClass.FB)
                {
                    if (!string.IsNullOrEmpty(datablockType.OfType.Name))
                    {
                        return "\"" + datablockType.OfType.Name + "\"";
                    }  
                }
            }

            // Concatenates the block class and the number, e.g. class FB with number 12 gives
            // FB12.
            return datablockType.OfType.BlockClass + datablockType.OfType.Number.ToString();
        }

        /// <summary>
        /// Follows IsDerivedFrom once. If that reaches an instruction proxy, it follows one more
        /// IsDerivedFrom link and reports true whatever that link yields, while a library type is
        /// returned directly. Any other target, or none, yields false with derivedFrom set to null.
        /// </summary>
        private static bool TryGetDerivedFromObject(ICoreObject typeObject, out ICoreObject derivedFrom)
        {
            derivedFrom = typeObject.GetLinkedObject(CodeBlockData.IsDerivedFrom);
            if (derivedFrom != null)
            {
                if (derivedFrom.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    derivedFrom = derivedFrom.GetLinkedObject(CodeBlockData.IsDerivedFrom);
                    return true;
                }

                if (derivedFrom.IsTypeOf(IECPLLibraryTypeData.FullName))
                {
                    return true;
                }
            }

            derivedFrom = null;
            return false;
        }
        /// <summary>
        /// Builds the attribute text from the object the IDB is sourced from. If that object has a
        /// base class, a library type adds InstructionName and LibVersion, while a base class of
        /// any other type hands over to the base implementation and returns early, so the access
        /// flags below are not added on that path.
        /// </summary>
        protected override void GetUserDefinedAttributes(ref string udaString)
        {
            var instanceOf = CoreObject.GetSourceOfIDB();
            ICoreObject baseClass = null;
            if (instanceOf != null && !instanceOf.IsTRef)
            {
                baseClass = instanceOf.GetLinkedObject(CodeBlockData.IsDerivedFrom);
            }

            if (baseClass != null)
            {
                if (baseClass.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    // An instruction proxy stands between the source and the library type, so one
                    // more link is followed, and it may come back null.
                    baseClass = baseClass.GetLinkedObject(CodeBlockData.IsDerivedFrom);
                }

                if (baseClass == null || !baseClass.IsTypeOf(IECPLLibraryTypeData.FullName))
                {
                    base.GetUserDefinedAttributes(ref udaString);
                    return;
                }
                else
                {
                    udaString =  udaString + "InstructionName := '" + baseClass.GetName() + "';\r\n"
                        + " LibVersion := '" + PLCLibraryUtilities.GetVersionNo(baseClass, false, false) + "';\r\n";
                }
            }
            else
            {
                // Without a base class, only an interface instance adds data, taken from the
                // library reference of its THIS member.
                var datablockType = DatablockType;
                
                if (datablockType.Type == BlockHandling.DOLExternal.DatablockType.InterfaceInstance)
                {
                    var xThis = ((IMemberBase)((IMemberRoot)BlockInterface.CreateStructuralView()).Children["THIS"]).TypeData.LibBlockRef;
                    if (xThis != null)
                    {
                        var currentBlockVersionParts = xThis.Version.Split('.');
                        string libVersionValue = currentBlockVersionParts.Length != 3
                            ? xThis.Version : currentBlockVersionParts[0] + "." + currentBlockVersionParts[1];
                        udaString = udaString + "OriginalPartName := '" + xThis.PartName + "';\r\n LibVersion := '"
                            + libVersionValue + "';\r\n";
                    }
                }
            }

            // Both expando flags default to true when unset, so their attribute is written only
            // when access has been turned off.
            bool dbAccessibleFromOPCUA = CoreObject.GetIECPLExpandoData("DBAccessibleFromOPCUA", true);
            if (!dbAccessibleFromOPCUA)
            {
                udaString = udaString + " DB_Accessible_From_OPC_UA := 'FALSE' ;\r\n";
            }

            bool dbAccessibleFromwebserver = CoreObject.GetIECPLExpandoData("DBAccessibleFromWebserver", true);
            if (!dbAccessibleFromwebserver)
            {
                udaString = udaString + " DB_Accessible_From_Webserver := 'FALSE' ;\r\n";
            }
            // The base implementation runs last, after the text built here has been added to
            // udaString.
            base.GetUserDefinedAttributes(ref udaString);
        }
    }
}
