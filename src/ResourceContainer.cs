using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.IO;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Acts as an inventory for an object or UI to keep track of the items they are holding. Strictly for items.
/// </summary>
public class ResourceContainer
{
    public class StoredItem
    {

        public StoredItem(string _key, int _amount)
        {
            key = _key;
            amount = _amount;
        }

        /// <summary>
        /// Load a structure in from the saved data.
        /// </summary>
        public StoredItem(BinaryReader reader, int saveVer)
        {
            key = reader.ReadString();
            amount = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(key);
            writer.Write(amount);
        }

        public string key;
        public int amount;
    }

    public int storageCapacity;
    public List<StoredItem> currentItems;
    public UnityEvent onContainerChanged;

    public ResourceContainer(int capacity)
    {
        onContainerChanged = new UnityEvent();
        currentItems = new List<StoredItem>();
        storageCapacity = capacity;
    }

    /// <summary>
    /// Load a container in from the saved data.
    /// </summary>
    public ResourceContainer(BinaryReader reader, int saveVer)
    {
        // The capacity is written first, then the stored list length. Slots past the list length,
        // or saved as an empty key or zero amount, load as null placeholders. After loading, the
        // list holds capacity entries, or the saved length if that is larger.
        int capacity = reader.ReadInt32();

        int totalItems = reader.ReadInt32();

        onContainerChanged = new UnityEvent();
        currentItems = new List<StoredItem>();
        storageCapacity = capacity;

        for (int i = 0; i < Math.Max(storageCapacity, totalItems); i++)
        {
            string key = string.Empty;
            int amount = 0;

            if (totalItems > i)
            {
                key = reader.ReadString();
                amount = reader.ReadInt32();
            }

            if (key != string.Empty && amount > 0)
            {
                currentItems.Add(new StoredItem(key, amount));
            }
            else
            {
                currentItems.Add(null);
            }

        }
    }

    public ResourceContainer(ResourceContainer copiedContainer)
    {
        storageCapacity = copiedContainer.storageCapacity;
        currentItems = new List<StoredItem>();
        onContainerChanged = new UnityEvent();
        for (int i = 0; i < copiedContainer.getRawItems().Count; i++)
        {
            // Null slots are copied as null and items as new objects, so simulated adds cannot
            // change the source. The change event is new and has no listeners.
            if (copiedContainer.getRawItems()[i] == null)
            {
                currentItems.Add(null);
            }
            else
            {
                currentItems.Add(new ResourceContainer.StoredItem(copiedContainer.getRawItems()[i].key, copiedContainer.getRawItems()[i].amount));
            }
        }
    }

    public void Expand(int newCapacity)
    {
        // This only raises the limit. New slots are added by Add as needed, and lowering the
        // capacity does not remove items.
        storageCapacity = newCapacity;
    }

    /// <summary>
    /// Clears the container of all the resources being held (used for unloading)
    /// </summary>
    internal void Clear()
    {
        currentItems.Clear();
    }

    /// <summary>
    /// Adds all the items in this stack to the store, in the first open slot(s).
    /// </summary>
    public AddRecord Add(string itemKey, int amount, int maxStackSize)
    {
        AddRecord record = new AddRecord();

        record.notAdded = amount; //Remove from this as you place it.
        record.firstIndex = -1; //Not set.

        //Attempt to add to existing stacks.
        for (int i = 0; i < currentItems.Count && amount > 0; i++)
        {
            // Filling follows a fixed order: first top up matching stacks, then null gaps, then
            // append new slots up to the capacity.
            if (currentItems[i] != null && currentItems[i].key == itemKey && currentItems[i].amount < maxStackSize)
            {
                if (record.firstIndex == -1)
                {
                    record.firstIndex = i;
                }
                //The full amount cannot fit into this slot. Distribute amongst multiple stacks.
                if ((currentItems[i].amount + amount) > maxStackSize)
                {
                    amount -= (maxStackSize - currentItems[i].amount);
                    currentItems[i].amount = maxStackSize;
                }
                else
                {
                    currentItems[i].amount += amount;
                    amount = 0;
                }
            }
        }

        //Attempt to add to existing slots with no items.
        for (int i = 0; i < currentItems.Count && amount > 0; i++)
        {
            if (currentItems[i] == null)
            {
                currentItems[i] = new StoredItem(itemKey, 0);
                if (currentItems[i].amount < maxStackSize)//Always true
                {
                    if (record.firstIndex == -1)
                    {
                        record.firstIndex = i;
                    }
                    //The full amount cannot fit into this slot. Distribute amongst multiple stacks.
                    if ((currentItems[i].amount + amount) > maxStackSize)
                    {
                        amount -= (maxStackSize - currentItems[i].amount);
                        currentItems[i].amount = maxStackSize;
                    }
                    else
                    {
                        currentItems[i].amount += amount;
                        amount = 0;
                    }
                }
            }
        }

        if (amount > 0)
        {
            //There are more items to place, and no spaces for them to go except new slots.
            while (amount > 0 && storageCapacity > currentItems.Count)
            {
                if (record.firstIndex == -1)
                {
                    // Count is the index the next appended item will get.
                    record.firstIndex = currentItems.Count; //This is where it will be placed before it's added, so don't worry about the "0" element =)
                }
                if (amount > maxStackSize)
                {
                    //The whole amount is too large for one stack.
                    StoredItem item = new StoredItem(itemKey, maxStackSize);
                    currentItems.Add(item);
                    amount -= maxStackSize;
                }
                else
                {
                    //All the amount can fit into one crate.
                    StoredItem item = new StoredItem(itemKey, amount);
                    currentItems.Add(item);
                    amount = 0;
                }
            }
        }

        if (onContainerChanged != null)
        {
            onContainerChanged.Invoke();
        }

        // notAdded is whatever did not fit once the capacity was reached. firstIndex stays -1 if
        // nothing was placed.
        record.notAdded = amount; //Remove from this as you place it.

        return record; //This returns the record of the leftover items, telling you how much didn't make it.
    }

    /// <summary>
    /// The quick version, determines true/false if the amount given can fit into this container.
    /// </summary>
    internal bool CanAddItem(string resourceName, int amount, int maxStackSize)
    {
        return CanAddItemAmount(resourceName, amount, maxStackSize) == amount;
    }

    /// <summary>
    /// The quick version of the other ResourceContainer.Add(). This version simply simulates that kind of placement, and determines how much of the given item can be held before it overflows.
    /// </summary>
    /// <param name="resourceName">The resource being added to this container.</param>
    /// <param name="requestedAmount">The amount of that resource being considered to be placed in this container</param>
    /// <param name="maxStackSize">The max stack size of the given resource.</param>
    /// <returns>Returns the maximum amount of that resource that can be placed within this container, given the max stack size of that resource.</returns>
    public int CanAddItemAmount(string resourceName, int requestedAmount, int maxStackSize)
    {
        // The +0.499 makes this round up. For example, 25 items with a stack size of 10 give
        // 2.999, which rounds to 3 slots.
        int spacesRequired = Mathf.RoundToInt((((float)requestedAmount) / ((float)maxStackSize)) + 0.499f);
        int freeSpaceTotal = CountFreeSlots();
        if (freeSpaceTotal >= spacesRequired)
        { //The amount of open spaces is greater or equal to the amount of items that could THEORETICALLY be added to the store.
            return requestedAmount;
        }
        //Attempt to add to existing stacks.
        int remainingItems = requestedAmount;
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].key == resourceName && currentItems[i].amount < maxStackSize)
            {
                //The full amount cannot fit into this slot. Distribute amongst multiple stacks.
                if ((currentItems[i].amount + remainingItems) > maxStackSize)
                {
                    remainingItems -= (maxStackSize - currentItems[i].amount);
                }
                else
                {
                    remainingItems = 0;
                }
            }
        }
        spacesRequired = Mathf.RoundToInt((((float)remainingItems) / ((float)maxStackSize)) + 0.499f);
        if (freeSpaceTotal >= spacesRequired)
        { //The amount of open spaces is greater or equal to the amount of items that could THEORETICALLY be added to the store.
            return requestedAmount;
        }
        // This caps the result at what fits after topping up and filling every free slot. For
        // example, 30 requested, 10 left over, 0 free slots and a stack size of 10 give 20.
        return requestedAmount - (remainingItems) + (freeSpaceTotal * maxStackSize);
    }

    /// <summary>
    /// Counts the number of unused container slots, as well as checking for empty stacks currently existing in the container.
    /// </summary>
    public int CountFreeSlots()
    {
        int ret = 0;
        for (int i = 0; i < currentItems.Count;
            i++)
        {
            if (currentItems[i] == null ||
                currentItems[i].amount == 0) //In theory you shouldn't have empty storage crates.
            {
                ret += 1;
            }
        }
        // Slots not yet created, up to the capacity, count as free.
        ret += storageCapacity - currentItems.Count; //Count "this amount" for each empty container slot that also exists

        return ret;
    }

    /// <summary>
    /// Checks if this container slot is filled with no items. True if empty.
    /// </summary>
    public bool IsEmpty()
    {
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].amount > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Chooses a random item from the item store, and pass back the index to it.
    /// </summary>
    public int GetRandomItemIndex()
    {
        List<int> items = new List<int>();
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].amount > 0)
            {
                items.Add(i);
            }
        }

        if (items.Count > 0)
        {
            return items[UnityEngine.Random.Range(0, items.Count)];
        }
        return -1;
    }

    /// <summary>
    /// Counts all the items in this item store, getting the total weight.
    /// </summary>
    public int ItemAmount()
    {
        int amount = 0;
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null)
            {
                amount += currentItems[i].amount;
            }
        }
        return amount;
    }

    /// <summary>
    /// Determines if this inventory has the item in question.
    /// </summary>
    public bool hasItem(string key)
    {
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].key == key && currentItems[i].amount > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Determines if this inventory has at least this much of a given item.
    /// </summary>
    public bool hasAmount(string key, int neededAmount)
    {
        return CountAmount(key) >= neededAmount;
    }

    /// <summary>
    /// Counts how much of an item is in this container currently.
    /// </summary>
    public int CountAmount(string key)
    {
        int amount = 0;
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].key == key && currentItems[i].amount > 0)
            {
                amount += currentItems[i].amount;
            }
        }
        return amount;
    }

    /// <summary>
    /// Removes an item from the inventory, checking the first slot occupied.
    /// </summary>
    public StoredItem RemoveNextItemFromStack(bool removeAll)
    {
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].amount > 0)
            {
                if (removeAll)
                {
                    return RemoveAt(i, currentItems[i].amount);
                }
                else
                {
                    return RemoveAt(i, 1);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes a specific amount from a particular slot, counting it and passing it out as a stored item for use.
    /// </summary>
    public StoredItem RemoveAt(int slotNum, int amount)
    {
        if (currentItems.Count > slotNum && slotNum >= 0 && currentItems[slotNum] != null)
        {
            StoredItem itemPile = null;
            //Find this item. Count it. Remove all that item, get the amount for the count output.
            itemPile = new StoredItem(currentItems[slotNum].key, 0);
            // Asking for more than the slot holds removes only what is there. The returned amount
            // tells the real count.
            if (currentItems[slotNum].amount >= amount)
            {
                currentItems[slotNum].amount -= amount;
                itemPile.amount = amount;
            }
            else
            {
                itemPile.amount = currentItems[slotNum].amount; //Record how much was removed.
                currentItems[slotNum].amount = 0;
            }
            // Emptied slots become null rather than being removed, so the indexes of later slots
            // stay the same.
            if (currentItems[slotNum].amount == 0)
            {
                //This stack is now empty. Clear this slot.
                currentItems[slotNum] = null;
            }

            //Call the event for the removal.
            if (onContainerChanged != null)
            {
                onContainerChanged.Invoke();
            }

            return itemPile;
        }
        return null;
    }

    //Removes the total amount specified, or as much as possible of an item specified.
    // amount : the amount of that item to remove.
    // strict : if true, will not remove anything unless there is at least that much to remove.
    public int RemoveItem(string key, int amountNeeded, bool strict)
    {
        int amount = 0;

        // When not strict, as much as exists is removed and the return value may be below
        // amountNeeded.
        if (strict
            && !hasAmount(key, amountNeeded))
        {
            return 0;
        }

        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null && currentItems[i].key == key && currentItems[i].amount > 0)
            {
                amount += currentItems[i].amount;
                // The running total includes earlier stacks, so the leftover kept in this stack is
                // the total minus what is needed. For example, stacks of 3 and 5 with 6 needed
                // leave 2.
                if (amount >= amountNeeded)
                {
                    //Subtract the used amount. Remove the rest.
                    currentItems[i].amount = amount - amountNeeded;
                    amount = amountNeeded;
                    if (currentItems[i].amount == 0) { currentItems[i] = null; }
                    break; //We have found and counted enough.
                }
                else
                {
                    //Remove this stack entirely for now.
                    currentItems[i] = null;
                }
            }
        }
        //Call the event for the removal.
        if (onContainerChanged != null)
        {
            onContainerChanged.Invoke();
        }

        return amount;
    }

    public StoredItem GetItemAt(int slotNum)
    {
        // A negative index is not checked here.
        if (currentItems.Count > slotNum)
        {
            return currentItems[slotNum];
        }
        return null;
    }

    public ReadOnlyCollection<StoredItem> getRawItems()
    {
        return currentItems.AsReadOnly();
    }

    /// <summary>
    /// Tells you if this current container can take on all the items from the origin container in question.
    /// </summary>
    public bool CanMoveAllItemsFrom(ResourceContainer originalContainer)
    {
        bool validToReceiveItems = true;
        // The check runs on a copy, so this container is not changed.
        ResourceContainer resContainer = new ResourceContainer(this);

        for (int i = 0; i < originalContainer.getRawItems().Count; i++)
        {
            if (originalContainer.currentItems[i] != null)
            {
                if (resContainer.Add(originalContainer.currentItems[i].key, originalContainer.currentItems[i].amount, ResourceLoader.GetMaxStackSize(originalContainer.currentItems[i].key)).notAdded > 0)
                {
                    validToReceiveItems = false;
                    break;
                }
            }
        }

        return validToReceiveItems;
    }

    /// <summary>
    /// Moves all the items in this container into the given container.
    /// </summary>
    public void MoveItems(ResourceContainer targetContainer)
    {
        StoredItem stack = null;
        List<StoredItem> notMoved = new List<StoredItem>();
        do
        {
            // The loop takes whole stacks from this container until it is empty. Whatever does
            // not fit in the target is put back here afterwards.
            stack = RemoveNextItemFromStack(true);
            if (stack != null)
            { //Put this item stack into the new storage location.
                stack.amount = targetContainer.Add(stack.key, stack.amount, ResourceLoader.GetMaxStackSize(stack.key)).notAdded;
                if (stack.amount > 0)
                {
                    notMoved.Add(stack);
                }
            }
        } while (stack != null);
        foreach (StoredItem item in notMoved)
        {
            Add(item.key, item.amount, ResourceLoader.GetMaxStackSize(item.key));
        }
    }

    /// <summary>
    /// Save this resource container to the data.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(storageCapacity);

        writer.Write(currentItems.Count);

        // One key and amount pair is written per existing slot, with null saved as an empty key
        // and 0. Slots past a lowered capacity are written too, as the constructor reads them.
        for (int i = 0; i < Math.Max(storageCapacity, currentItems.Count); i++)
        {
            if (currentItems.Count > i)
            {
                if (currentItems[i] != null)
                {
                    writer.Write(currentItems[i].key);
                    writer.Write(currentItems[i].amount);
                }
                else
                {
                    writer.Write(string.Empty);
                    writer.Write(0);
                }
            }
        }
    }

    /// <summary>
    /// The struct for the additional information that is returned during an "Add" attempt.
    /// </summary>
    public struct AddRecord
    {
        public int notAdded;
        public int firstIndex;
    }
}
