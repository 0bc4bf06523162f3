using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Common.Utilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    ///     This class is a type converter for IBlock objects. This converter can be used to determine the correct
    ///     text representation for a safety portal.
    /// </summary>
    public class BlockConverter : TypeConverter
    {
        /// <summary>
        /// When set, names of non-OB blocks get a suffix listing the calling OBs.
        /// </summary>
        private readonly bool m_ShowOBs;

        /// <summary>
        /// Stays null without a working context; the OB suffix is then skipped.
        /// </summary>
        private readonly IFailsafeData m_FailsafeData;

        private readonly IGenericBrowser m_GenericBrowser;

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        ///     Initialize a new instance of the <see cref="BlockConverter" /> class. The working context is needed to get the
        ///     generic browser.
        /// </summary>
        /// <param name="workingContext">the current working context</param>
        /// <param name="failsafeObjectFactory">the failsafe object factory</param>
        public BlockConverter(IWorkingContext workingContext, IFailsafeObjectFactory failsafeObjectFactory) :
            this(BusinessLogicHelper.GetGenericBrowser(workingContext), false, workingContext, failsafeObjectFactory)
        {
        }

        /// <summary>
        ///     Initialize a new instance of the <see cref="BlockConverter" /> class. The instance will use the given
        ///     <paramref name="genericBrowser" />.
        /// </summary>
        /// <param name="genericBrowser">the generic browser</param>
        /// <param name="failsafeObjectFactory">the failsafe object factory</param>
        public BlockConverter(IGenericBrowser genericBrowser, IFailsafeObjectFactory failsafeObjectFactory) :
            this(genericBrowser, false, null, failsafeObjectFactory)
        {
        }

        /// <summary>
        ///     Initialize a new instance of the <see cref="BlockConverter" /> class. The instance will use the given
        ///     <paramref name="genericBrowser" />. Additionally the extendedname is extended by the calling obs if the parameter
        ///     <paramref name="showOBs" /> is true.
        /// </summary>
        /// <param name="genericBrowser">the generic browser</param>
        /// <param name="showOBs">switch for adding the calling OBS' to the extendedname</param>
        /// <param name="workingContext">the current working context</param>
        /// <param name="failsafeObjectFactory">the failsafe object factory</param>
        public BlockConverter(IGenericBrowser genericBrowser, bool showOBs, IWorkingContext workingContext,
            IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory;
            m_ShowOBs = showOBs;
            m_GenericBrowser = genericBrowser;
            if (workingContext != null)
            {
                // Loaded only when a working context is given, so the generic-browser-only
                // constructor never shows calling OBs for IBlock values.
                m_FailsafeData =
                    workingContext.DlcManager.Load(Interface.Dlcs.Failsafe, true) as IFailsafeData;
            }
        }

        /// <summary>
        ///     Returns whether the given value object can be converted to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="destinationType">A System.Type object that specifies the type to which you want to convert.</param>
        /// <returns>
        ///     <c>true</c> if this converter can convert the object to the specified type, <c>false</c> otherwise.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(MultiLanguageString) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        ///     Converts the given <paramref name="value" /> object to the specified <paramref name="destinationType" />
        ///     object, using the specified context, using the specifed <paramref name="culture" />.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The <see cref="object" /> to convert.</param>
        /// <param name="destinationType">A <see cref="Type" /> that specifies the type to which you want to convert.</param>
        /// <returns>
        ///     The <see cref="MultiLanguageString" /> that represents the same value as the passed in
        ///     <paramref name="value" />.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     If the given <paramref name="value" /> is nor of type IBlock nor ICoreObject
        ///     oder string
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (value == null)
            {
                return null;
            }

            // Accepted types are offline blocks, blocks, core objects and strings; anything else
            // throws.
            if (!(value is IOfflineBlockBase) && !(value is IBlock) && !(value is ICoreObject) && !(value is string))
            {
                throw new ArgumentException("The object is neiher of type IBlock nor ICoreObject", "value");
            }

            // Is it an MSS connection partner instead of a collection?
            if (value is string propValue)
            {
                return new MultiLanguageString(propValue);
            }

            // Starts empty, so a deleted core object with no block yields an empty name.
            var multiLanguageString = new MultiLanguageString(string.Empty);

            // ICoreObject is needed for accessing global blocks even if the object is not bound to
            // a logic object.
            ICoreObject coreObject = null;
            IBlock block = null;

            // It might be possible that the value passed in is an IOfflineBlockBase from a SAE project.
            if (value is IOfflineBlockBase offlineBlock)
            {
                var extendedName = string.Empty;
                // The OB suffix is skipped when no failsafe data is available.
                if (m_ShowOBs && m_FailsafeData != null && offlineBlock.BlockType != BlockClass.OB)
                {
                    extendedName = GetCallingBlocks(offlineBlock);
                }

                multiLanguageString = new MultiLanguageString($"{offlineBlock.GetExtendedName()}{extendedName}");
            }
            else if (value is ICoreObject)
            {
                coreObject = value as ICoreObject;

                // Get corresponding IBlock object for block
                if (!coreObject.IsTRef && !coreObject.IsDeleted)
                {
                    block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreObject) as IBlock;
                }
            }
            else
            {
                block = (IBlock)value;
                coreObject = block.CoreObject;
            }

            if (block != null)
            {
                // Get ExtendedName of block
                var b = FailsafeObjectFactory.Create<ICommonBlockBase>(block.CoreObject);
                var extendedName = string.Empty;
                // OBs themselves get no caller suffix.
                if (m_ShowOBs && m_FailsafeData != null && b != null && b.BlockType != BlockClass.OB)
                {
                    extendedName = GetCallingBlocks(block.CoreObject);
                }

                multiLanguageString = new MultiLanguageString(block.GetExtendedName() + extendedName);
            }
            else if (coreObject is { IsTRef: true })
            {
                // handle external blocks
                multiLanguageString = coreObject.ExtendedNameValue(m_GenericBrowser);
            }

            // Return the type the client would like to have
            if (destinationType == typeof(MultiLanguageString))
            {
                return multiLanguageString;
            }

            if (destinationType == typeof(string))
            {
                return multiLanguageString.ToString();
            }

            // Destination types other than MultiLanguageString and string give null.
            return null;
        }

        /// <summary>
        ///     Returns whether this converter supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <returns>
        ///     By default, this method returns <c>true</c>. You must override this method to return <c>true</c> if the
        ///     <c>GetStandardValues</c> method is supported.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        ///     Returns a collection of standard valid values, obtained from another source.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <returns>
        ///     A <see cref="TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values.
        /// </returns>
        /// <exception cref="ArgumentNullException">if the parameter context is null.</exception>
        /// <exception cref="InvalidOperationException">
        ///     if the underlying property adapter does not implement the IStandardValues
        ///     interface.
        /// </exception>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Assumes a PETypeDescriptorContext; another context type throws InvalidCastException.
            var adapter = ((PETypeDescriptorContext)context).PropertyAdapter;
            if (!(adapter is IStandardValues))
            {
                throw new InvalidOperationException(
                    "The given property adapter does not implement the IStandardValues interface.");
            }

            return new StandardValuesCollection(((IStandardValues)adapter).GetStandardValues());
        }

        /// <summary>
        ///     Returns whether the collection of standard values returned from
        ///     <see cref="Siemens.Simatic.Safety.Core.BlockConverter.GetStandardValues" /> is an exclusive list of possible values,
        ///     using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <returns>
        ///     By default, this method returns <c>true</c>. You must override this method to return <c>false</c> if the
        ///     user can provide other values besides those in the standard values collection from
        ///     <see cref="Siemens.Simatic.Safety.Core.BlockConverter.GetStandardValues" />.
        /// </returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        ///     Get the calling OBs from the Core Object by using the failsafe data dlc.
        /// </summary>
        /// <param name="block">the core object</param>
        /// <returns>the formated extended name of the calling OBs</returns>
        private string GetCallingBlocks(ICoreObject block)
        {
            var callingBlocks = m_FailsafeData!.GetCallingOBs(block);
            return GetCallingBlocks(callingBlocks);
        }

        /// <summary>
        ///     Get the calling OBs from the offline block by using the failsafe data dlc.
        /// </summary>
        /// <param name="block">the offline block</param>
        /// <returns>the formated extended name of the calling OBs</returns>
        private string GetCallingBlocks(IOfflineBlockBase block)
        {
            var callingBlocks = m_FailsafeData!.GetCallingOBs(block);
            return GetCallingBlocks(callingBlocks);
        }

        /// <summary>
        ///     Get the calling OBs from list of offline blocks.
        /// </summary>
        /// <param name="blocks">the list of OBs</param>
        /// <returns>the formated extended name of the calling OBs</returns>
        private string GetCallingBlocks(List<IOfflineBlockBase> blocks)
        {
            // Builds, for example, "(OB1,OB35)" and returns an empty string when there are no
            // callers.
            var sb = new StringBuilder();
            if (blocks.Any())
            {
                sb.Append("(");
                for (var i = 0; i < blocks.Count; i++)
                {
                    // Non-OB entries are skipped, but the comma depends only on the index, so a
                    // skipped last entry leaves a trailing comma, as in "(OB1,)".
                    if (blocks[i].BlockType == BlockClass.OB)
                    {
                        sb.Append($"OB{blocks[i].BlockNumber}{(i < (blocks.Count - 1) ? "," : string.Empty)}");
                    }
                }

                sb.Append(")");
            }

            return sb.ToString();
        }
    }
}
