using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This class defines utility functions for the block service.
    /// </summary>
    [PublicUse]
    public static class BlockLookupUtil
    {
        /// <summary>
        /// Single call instead of inspecting e.g. IBlockLookup.GetFunctionBlocks and looking up each
        /// one for its subtype and filtering out.
        /// </summary>
        /// <param name="bs">Block service</param>
        /// <param name="parent">parent to lookup</param>
        /// <param name="type">block type</param>
        /// <param name="subtype">subtype string</param>
        /// <returns>IList containing blocks</returns>
        [SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters",
            Justification = "User:devuser0 Source:BlockLookupUtil.cs Reason:by design." )]
        public static IList GetBlocksByTypeAndSubtype( this IBlockService bs, ICoreObject parent, BlockClass type, string subtype )
        {
            if( bs == null )
            {
                throw new ArgumentNullException( "bs" );
            }

            // The cast assumes the legacy lookup returns a mutable IList<ICoreObject>, because the
            // filter removes entries in place.
            IList<ICoreObject> blocks = ( IList<ICoreObject> )(( IBlockLookupLegacy )bs).GetBlocksByTypeAndLanguage( parent, type, ProgrammingLanguage.Undefined );
            FilterBySubtype( blocks, subtype );
            return ( IList )blocks;
        }

        /// <summary>
        /// Single call instead of inspecting e.g. IList of blocks, each one is looked up for subtype and filtered out for
        /// missmatches.
        /// </summary>
        /// <param name="blocks">IList of blocks to filter</param>
        /// <param name="subtype">subtype string to filter for</param>
        private static void FilterBySubtype( IList<ICoreObject> blocks, string subtype )
        {
            if( blocks == null )
            {
                throw new ArgumentNullException( "blocks" );
            }

            // Iterating backwards keeps the indices of unvisited items valid while entries are
            // removed.
            for( int i = blocks.Count - 1; i >= 0; i-- )
            {
                ICoreAttributes attrs = blocks[i].GetAttributeSet<ICoreAttributes>();
                // The comparison is ordinal and case-sensitive; a null subtype keeps only blocks
                // whose Subtype is null.
                if( subtype != attrs.Subtype )
                {
                    blocks.RemoveAt( i );
                }
            }
        }

        /// <summary>
        /// Extension method to IBlockProvider to wrap FindBlockByAddress with separate parameters for absolute name and number.
        /// </summary>
        /// <param name="bs">The BlockService reference</param>
        /// <param name="parent">project container where to search in</param>
        /// <param name="absoluteName">absolute name of the block</param>
        /// <returns>guid list of the found blocks (Caller has to manually cast each element into ICoreObject)</returns>
        [SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters",
            Justification = "User:devuser0 Source:BlockLookupUtil.cs Reason:by design." )]
        public static ICoreObject[] FindBlockByAddress( this IBlockService bs, ICoreObject parent, string absoluteName )
        {
            if( parent == null )
            {
                throw new ArgumentNullException( "parent" );
            }
            BlockClass blockType;
            ushort number;
            if( !TryParseBlockAddress( absoluteName, out blockType, out number ) )
            {
                // An unparsable address gives an empty array rather than an exception.
                return new ICoreObject[0];
            }

            return bs.FindBlockByAddress( parent, blockType, number );
        }

        /// <summary>
        /// Tries to parse the given string into a valid block type and block number.
        /// </summary>
        /// <param name="absoluteAdress">Absolute address in the format FB123 or OB1</param>
        /// <param name="blockType">out parameter which holds the block type.</param>
        /// <param name="number">out parameter which holds the number.</param>
        /// <returns>'true' if the parsing was successful, otherwise 'false'.</returns>
        public static bool TryParseBlockAddress( string absoluteAdress, out BlockClass blockType, out ushort number )
        {
            if( absoluteAdress == null )
            {
                throw new ArgumentNullException( "absoluteAdress" );
            }

            number = 0;

            if( absoluteAdress.Length < 3 )
            {
                blockType = BlockClass.UndefinedBlockClass;
                return false;
            }

            // Type prefixes are two or three letters, for example "OB1" or "FB123"; a third
            // character at or above 'A' extends the prefix.
            int index = 2;
            char x = absoluteAdress[index];
            // Any character from 'A' upward, including lowercase letters, counts as a letter here;
            // digits sort below 'A'.
            if( 'A' <= x )
            {
                index++;
            }

            // Parsing ignores case, so "fb12" parses the same as "FB12".
            if( !Enum.TryParse( absoluteAdress.Substring( 0, index ), true, out blockType ) )
            {
                return false;
            }

            // The number must fit in ushort, 0 to 65535; larger values or trailing text fail.
            if( !ushort.TryParse( absoluteAdress.Substring( index ), out number ) )
            {
                blockType = BlockClass.UndefinedBlockClass;
                return false;
            }

            return true;
        }
    }
}
