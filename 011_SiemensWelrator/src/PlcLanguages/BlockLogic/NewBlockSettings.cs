/*
 * Turns the optional arguments of a command, plus an optional parent object, into filter settings
 * for creating a new block. Create calls one static helper per property, and each property is set
 * only in the constructor. With a null command, the class and language filters take their default
 * values and the subtype list is null. Suppression can still be true in that case, through the
 * parent check. OB subtypes come from a single "SubtypeString" argument or, failing that, a
 * "SubtypeStrings" list; every entry is given an "OB." prefix and empty entries throw
 * BlockLogicException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using HWObjectData = Siemens.Automation.DomainModel.HWObjectData;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class NewBlockSettings : ITypeDetailsSettings
    {
        public BlockClass BlockClassFilter { get; private set; }
        /// <summary>
        /// Null when neither subtype argument is present; otherwise every entry starts with "OB.".
        /// </summary>
        public IList<string> OBSubtypeStrings { get; private set; }
        public ProgrammingLanguage BlockLanguageFilter { get; private set; }
        /// <summary>
        /// True when the parent's target has no Container links, or when the command carries the
        /// suppression argument at all.
        /// </summary>
        public bool SuppressAddNewAndOpenOption { get; private set; } 

        private NewBlockSettings(BlockClass blockClassFilter, 
            ProgrammingLanguage blockLanguageFilter, 
            IList<string> obSubtypeStrings,
            bool suppressAddNewAndOpenOption)
        {
            this.BlockClassFilter = blockClassFilter;
            this.OBSubtypeStrings = obSubtypeStrings;
            this.BlockLanguageFilter = blockLanguageFilter;
            this.SuppressAddNewAndOpenOption = suppressAddNewAndOpenOption;
        }

        public static NewBlockSettings Create(ICommand command = null, ICoreObject coreParent = null)
        {
            return new NewBlockSettings(GetBlockClassFilter(command),
                GetBlockLanguageFilter(command),
                GetOBSubTypeStrings(command),
                GetSuppressAddNewAndOpenOption(command, coreParent));
        }

        /// <summary>
        /// The single-string argument wins over the list; a list is read only when the single
        /// argument is absent or null.
        /// </summary>
        private static IList<string> GetOBSubTypeStrings(ICommand command)
        {
            if (null == command)
            {
                return null;
            }
            string singleSubtype;
            if (command.TryGetArgument<string>("SubtypeString", out singleSubtype) && null != singleSubtype)
            {
                // Null was already excluded above, so only an empty string reaches this throw.
                if (singleSubtype.IsNullOrEmpty())
                {
                    throw new BlockLogicException("Filter string for add new OB is empty or null!");
                }
                return new[]
                           {
                               PrependSubTypePrefixIfMissing(singleSubtype)
                           };
            }
            IList<string> multipleSubtype;
            if (command.TryGetArgument<IList<string>>("SubtypeStrings", out multipleSubtype) && null != multipleSubtype)
            {
                // All entries are checked before any is converted, so one empty entry rejects the
                // whole list rather than giving a partial result.
                if (multipleSubtype.Any(subtype => subtype.IsNullOrEmpty()))
                {
                    throw new BlockLogicException("Filter string for add new OB is empty or null!");
                }
                // ToArray builds a new array, so later changes to the command's list do not reach
                // these settings.
                return multipleSubtype.Select(PrependSubTypePrefixIfMissing).ToArray();
            }
            return null;
        }

        /// <summary>
        /// The check is case-sensitive: "A1" becomes "OB.A1", "OB.A1" stays unchanged, and "ob.A1"
        /// becomes "OB.ob.A1".
        /// </summary>
        private static string PrependSubTypePrefixIfMissing(string subtype)
        {
            return subtype.StartsWith("OB.") ? subtype : "OB." + subtype;
        }

        private static BlockClass GetBlockClassFilter(ICommand command)
        {
            if (null == command)
            {
                // A missing command and a missing argument both give the enum default, so callers
                // cannot tell them apart.
                return default(BlockClass);
            }
            BlockClass value;
            if (command.TryGetArgument("BlockClassFilter", out value))
            {
                return value;
            }
            return default(BlockClass);
        }

        private static ProgrammingLanguage GetBlockLanguageFilter(ICommand command)
        {
            if (null == command)
            {
                return default(ProgrammingLanguage);
            }
            ProgrammingLanguage value;
            if (command.TryGetArgument("BlockLanguageFilter", out value))
            {
                return value;
            }
            return default(ProgrammingLanguage);
        }

        /// <summary>
        /// The parent check runs first, so a target with zero Container links returns true whatever
        /// the command holds. A null parent or null target falls through to the command check.
        /// </summary>
        private static bool GetSuppressAddNewAndOpenOption(ICommand command, ICoreObject coreParent)
        {
            if (coreParent != null)
            {
                var target = coreParent.GetTarget();
                if (target != null && target.GetLinkCount(HWObjectData.InRelations.Container) == 0)
                {
                    return true;
                }
            }
            object dummy;
            // Only the argument's presence counts; its value, even false, is ignored.
            if (command != null && command.TryGetArgument("SuppressAddNewAndOpenOption", out dummy))
            {
                return true;
            }
            return false;
        }
    }
}
