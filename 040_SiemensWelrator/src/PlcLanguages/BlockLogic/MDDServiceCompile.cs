/*
 * Holds two compile settings taken from the MDD property set given to the constructor.
 * ReadProperties lets the base read its values first, then fills NonInterruptableMoveSize with a
 * fallback of 512 and CompileDoesNotSupportTAK with a fallback of false; before that call both
 * keep their type defaults, 0 and false.
 */
#region Using directives

using System.Diagnostics.CodeAnalysis;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceCompile : MDDServiceBase, IMDDServiceCompile
    {
        /// <summary>
        /// Passes null as the second base argument, which the edit services fill with a controller
        /// target.
        /// </summary>
        internal MddServiceCompile(MddPersistentCache.IMddProperties mddProperties)
            : base(mddProperties, null)
        {
        }


        /// <summary>
        /// For <see cref="IMDDServiceCompile.NonInterruptableMoveSize"/>
        /// </summary>
        public int NonInterruptableMoveSize { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceCompile.CompileDoesNotSupportTAK"/>
        /// </summary>
        public bool CompileDoesNotSupportTAK { get; protected set; }


        /// <summary>
        /// <see cref="MDDServiceBase.ReadProperties"/>
        /// </summary>
        [SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType")]
        public override void ReadProperties()
        {
            base.ReadProperties();

            NonInterruptableMoveSize = GetMddPropertyOrDefault("IecplNonInterruptableMoveSize", 512);
            CompileDoesNotSupportTAK = GetMddPropertyOrDefault("IecplCompileDoesNotSupportTAK", false);
        }
    }
}
