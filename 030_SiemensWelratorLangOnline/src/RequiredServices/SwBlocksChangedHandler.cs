/*
 * Reports one batch of block changes as three separate sequences: added, modified and deleted
 * blocks.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.RequiredServices;

internal delegate void SwBlocksChangedHandler(IEnumerable<ISoftwareBlock> addedBlocks, IEnumerable<ISoftwareBlock> modifiedBlocks, IEnumerable<ISoftwareBlock> deletedBlocks);
