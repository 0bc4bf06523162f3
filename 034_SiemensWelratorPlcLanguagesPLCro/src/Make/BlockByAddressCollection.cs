/*
 * Keeps a mapping from address strings to the blocks found at each address, so that several blocks
 * can share one address. Add creates an address's list when first needed and skips blocks already
 * listed there. Removing a single block also drops its address once that address's list becomes
 * empty, so stored lists stay non-empty. GetDuplicates gathers every block whose address holds
 * more than one block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
  public class BlockByAddressCollection
  {
    /// <summary>
    /// Each key owns a list of distinct blocks; Add and Remove(address, block) keep every stored
    /// list non-empty.
    /// </summary>
    readonly Dictionary<String, List<ICoreObject>> m_BlockByAddress;

    public int Count
    {
      get
      {
        return m_BlockByAddress.Count;
      }
    }

    public Dictionary<String, List<ICoreObject>>.KeyCollection Keys
    {
      get
      {
        return m_BlockByAddress.Keys;
      }
    }

    public Dictionary<String, List<ICoreObject>>.ValueCollection Values
    {
      get
      {
        return m_BlockByAddress.Values;
      }
    }

    public BlockByAddressCollection()
    {
      m_BlockByAddress = new Dictionary<String, List<ICoreObject>>();
    }

    /// <summary>
    /// The new dictionary copies only key-to-list references, so both collections share the same
    /// list objects and a block added to an existing address shows up in both.
    /// </summary>
    internal BlockByAddressCollection(BlockByAddressCollection initCollection)
    {
      m_BlockByAddress = new Dictionary<String, List<ICoreObject>>(initCollection.m_BlockByAddress);
    }

    /// <summary>
    /// Adds a block to the specified address in the cache.
    /// </summary>
    public void Add(string address, ICoreObject block)
    {
      // An empty address is rejected the same way as a null one, with ArgumentNullException.
      if (String.IsNullOrEmpty(address))
      {
        throw new ArgumentNullException("address");
      }
      else if (block == null)
      {
        throw new ArgumentNullException("block");
      }

      List<ICoreObject> blocks;
      if (TryGetBlock(address, out blocks)) // address already exists
      {
        if (!blocks.Contains(block))
        {
          blocks.Add(block);
        }
      }
      else
      {
        blocks = new List<ICoreObject> { block };
        m_BlockByAddress.Add(address, blocks);
      }
    }

    public bool TryGetBlock(string address, out List<ICoreObject> blocks)
    {
      return m_BlockByAddress.TryGetValue(address, out blocks);
    }

    public bool Contains(string address)
    {
      return m_BlockByAddress.ContainsKey(address);
    }

    /// <summary>
    /// Scans every address's list in turn, so the cost grows with the total number of stored
    /// blocks.
    /// </summary>
    public bool Contains(ICoreObject block)
    {
      return m_BlockByAddress.Values.Any(value => value.Contains(block));
    }

    /// <returns>true if item was successfully removed, otherwise false.</returns>
    public bool Remove(string address)
    {
      return m_BlockByAddress.Remove(address);
    }

    /// <returns>true if item was successfully removed, otherwise false.</returns>
    public bool Remove(string address, ICoreObject block)
    {
      bool result = false;
      List<ICoreObject> blocks;
      if (TryGetBlock(address, out blocks))
      {
        result = blocks.Remove(block);
        // Also runs when the block was not found, but a stored list is never empty, so the address
        // is dropped only after its last block goes.
        if (blocks.Count == 0)
        {
          Remove(address);
        }
      }
      return result;
    }

    public void Clear()
    {
      m_BlockByAddress.Clear();
    }

    /// <summary>
    /// Get duplicated addressing results as list.
    /// </summary>
    public IList<ICoreObject> GetDuplicates()
    {
      // With "A" holding b1 and b2 and "B" holding only b3, the result is b1, b2. The order
      // follows dictionary enumeration.
      List<ICoreObject> duplicateAddresses = new List<ICoreObject>();
      foreach (var blocks in m_BlockByAddress.Values)
      {
        if (blocks.Count > 1)
        {
          duplicateAddresses.InsertRange(duplicateAddresses.Count, blocks);
        }
      }
      return duplicateAddresses;
    }
  }
}
