/*
 * Reads and writes a compile unit's attributes. Most properties pass straight through to its
 * ICompileUnitData set, while the three version properties convert between Version and the 64-bit
 * encoding of VersionEncoding. Debug information sits on a separate object reached through the
 * CompileUnitToDebugInformations link; it is resolved once in the constructor and may be absent.
 * The getters tolerate a missing debug object by returning null or version 0.0.0.0. The factory
 * wraps an existing object and reports it as present only if it carries ICompileUnitData.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.ModelAccess;

namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    [Obsolete("Will be dropped in V17.")]
    public class CompileUnitDataAccess : ICompileUnitDataAccess
    {
        #region ICompileUnitDataAccess Members

        Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage ICompileUnitDataAccess.ProgrammingLanguage
        {
            get
            {
                return CompileUnitDataAttributes.ProgrammingLanguage;
            }
            set
            {
                CompileUnitDataAttributes.ProgrammingLanguage = value;
            }
        }

        string ICompileUnitDataAccess.ProgrammingContext
        {
            get
            {
                return CompileUnitDataAttributes.ProgrammingContext;
            }
            set
            {
                CompileUnitDataAttributes.ProgrammingContext = value;
            }
        }

        Mnemonic ICompileUnitDataAccess.Mnemonic
        {
            get
            {
                return CompileUnitDataAttributes.Mnemonic;
            }
            set
            {
                CompileUnitDataAttributes.Mnemonic = value;
            }
        }

        /// <summary>
        /// The interface calls this NetId, but it maps onto the attribute named RefID.
        /// </summary>
        int ICompileUnitDataAccess.NetId
        {
            get
            {
                return CompileUnitDataAttributes.RefID;
            }
            set
            {
                CompileUnitDataAttributes.RefID = value;
            }
        }

        string ICompileUnitDataAccess.CompilerVersion
        {
            get
            {
                return CompileUnitDataAttributes.CompilerVersion;
            }
            set
            {
                CompileUnitDataAttributes.CompilerVersion = value;
            }
        }

        string ICompileUnitDataAccess.LanguageVersion
        {
            get
            {
                return CompileUnitDataAttributes.LanguageVersion;
            }
            set
            {
                CompileUnitDataAttributes.LanguageVersion = value;
            }
        }

        /// <summary>
        /// Stored as a long. The setter throws ArgumentException if any component exceeds 65535,
        /// and an undefined component (-1) is stored as 0, so setting 2.1 reads back as 2.1.0.0.
        /// </summary>
        Version ICompileUnitDataAccess.DataVersion
        {
            get
            {
                return VersionEncoding.DecodeVersion(CompileUnitDataAttributes.DataVersion);
            }
            set
            {
                CompileUnitDataAttributes.DataVersion = VersionEncoding.EncodeVersion(value);
            }
        }

        CoreXmlBlob ICompileUnitDataAccess.Data
        {
            get
            {
                return CompileUnitDataAttributes.Data;
            }
            set
            {
                CompileUnitDataAttributes.Data = value;
            }
        }

        Version ICompileUnitDataAccess.AdditionalDataVersion
        {
            get
            {
                return VersionEncoding.DecodeVersion(CompileUnitDataAttributes.AdditionalDataVersion);
            }
            set
            {
                CompileUnitDataAttributes.AdditionalDataVersion = VersionEncoding.EncodeVersion(value);
            }
        }

        CoreXmlBlob ICompileUnitDataAccess.AdditionalData
        {
            get
            {
                return CompileUnitDataAttributes.AdditionalData;
            }
            set
            {
                CompileUnitDataAttributes.AdditionalData = value;
            }
        }

        Version ICompileUnitDataAccess.DebugInformationDataVersion
        {
            get
            {
                if (DebugInformationDataAttributes?.Data != null)
                {
                    return VersionEncoding.DecodeVersion(DebugInformationDataAttributes.DataVersion);
                }
                return new Version(0, 0, 0, 0);
            }
            set
            {
                // Precondition: the compile unit must have a linked debug information object,
                // because this setter dereferences it directly.
                DebugInformationDataAttributes.DataVersion = VersionEncoding.EncodeVersion(value);
            }
        }

        CoreXmlBlob ICompileUnitDataAccess.DebugInformationData
        {
            get
            {
                // Returns null both when no debug object is linked and when the linked object has
                // no data.
                return DebugInformationDataAttributes?.Data;               
            }
            set
            {
                DebugInformationDataAttributes.Data = value;
            }
        }

        #endregion

        private ICompileUnitData CompileUnitDataAttributes { get; }
        /// <summary>
        /// Set only in the constructor, so it stays null if no debug object was linked at that
        /// time, and links made later are not seen by this accessor.
        /// </summary>
        private IDebugInformationData DebugInformationDataAttributes { get; }

        private CompileUnitDataAccess(ICoreObject compileUnitCoreObject)
        {
            if (compileUnitCoreObject == null)
            {
                throw new ArgumentNullException("compileUnitCoreObject");
            }

            CompileUnitDataAttributes = compileUnitCoreObject.GetAttributeSet<ICompileUnitData>();

            // The linked object may be missing, hence the null-conditional below.
            var debugInfo = compileUnitCoreObject.GetLinkedObject(CompileUnitData.CompileUnitToDebugInformations);

            DebugInformationDataAttributes = debugInfo?.GetAttributeSet<IDebugInformationData>();
        }              

        public static IModelAccess<ICompileUnitDataAccess> FromCompileUnit(ICoreObject compileUnit)
        {
            return new ModelAccessImpl<ICompileUnitDataAccess>(
                        AttributeSetAwareInstanceProvider.Implementing<ICompileUnitData>(new ExistingInstanceProvider(compileUnit)),
                        coreObject => new CompileUnitDataAccess(coreObject));
        }
    }
}
