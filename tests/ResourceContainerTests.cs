// The container rules that trading, storage, gathering, crafting and feeding rest on
// (src/ResourceContainer.cs).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResourceContainerTests
{
    /// <summary>
    /// Empty slots are null in currentItems and count as 0 here, so the asserts compare whole slot
    /// layouts, gaps included.
    /// </summary>
    private static int[] Amounts(ResourceContainer c) => c.currentItems.Select(i => i == null ? 0 : i.amount).ToArray();

    [Fact]
    public void AddTopsUpStacksFillsGapsThenOpensSlotsUpToCapacityAsCanAddItemAmountForetells()
    {
        // Capacity 3: apples open slot 0 with a stack size of 30, and wood opens slot 1. Removing
        // all the wood leaves slot 1 as a null gap, and a third slot is not yet opened.
        ResourceContainer c = new ResourceContainer(3);
        c.Add("res_apple", 25, 30);
        c.Add("res_wood", 5, 20);
        c.RemoveItem("res_wood", 5, true);
        // 45 wood with stack size 20 fits only as 20 in the gap plus 20 in the unopened third
        // slot, which gives 40.
        Assert.Equal(40, c.CanAddItemAmount("res_wood", 45, 20));
        // 70 apples fit as 5 to top up slot 0 (25 to 30), 30 in the gap and 30 in a new slot,
        // which gives 65.
        Assert.Equal(65, c.CanAddItemAmount("res_apple", 70, 30));
        Assert.Equal(new[] { 25, 0 }, Amounts(c));

        // Add fills in the same order CanAddItemAmount counts: top-ups first, then gaps, then new
        // slots. The 5 that do not fit come back as notAdded, and firstIndex is the first slot
        // touched, here the topped-up stack 0.
        ResourceContainer.AddRecord record = c.Add("res_apple", 70, 30);

        Assert.Equal(new[] { 30, 30, 30 }, Amounts(c));
        Assert.Equal(5, record.notAdded);
        Assert.Equal(0, record.firstIndex);
        Assert.Equal(90, c.CountAmount("res_apple"));
        Assert.Equal(0, c.CanAddItemAmount("res_apple", 1, 30));
    }

    [Fact]
    public void RemoveItemStrictTakesNothingWhenShortAndLenientTakesWhatThereIs()
    {
        ResourceContainer c = new ResourceContainer(3);
        // With a stack size of 5, the 8 apples split into slots [5, 3], and the wood goes into the
        // third slot.
        c.Add("res_apple", 8, 5);
        c.Add("res_wood", 4, 20);

        Assert.Equal(6, c.RemoveItem("res_apple", 6, true));
        Assert.Equal(2, c.CountAmount("res_apple"));

        // Strict removal of 5 when only 2 remain returns 0 and leaves the 2 in place.
        Assert.Equal(0, c.RemoveItem("res_apple", 5, true));
        Assert.True(c.hasItem("res_apple"));

        // Lenient removal takes the 2 that exist and reports 2. The wood in its own slot is
        // untouched.
        Assert.Equal(2, c.RemoveItem("res_apple", 5, false));
        Assert.False(c.hasItem("res_apple"));
        Assert.Equal(4, c.CountAmount("res_wood"));
    }

    [Fact]
    public void CanMoveAllItemsFromTriesACopyWithTheTableStackSizesAndMoveItemsEmptiesTheSource()
    {
        TestHost.Fresh();
        // The moves look up stack sizes in the resource table, so the loader is created and
        // activated before any container moves items.
        Host.LoadResourceTable(Host.Inactive("ResourceLoader")).gameObject.SetActive(true);
        ResourceContainer ship = new ResourceContainer(2);
        ship.Add("res_apple", 20, 30);
        ship.Add("res_wood", 20, 20);
        ResourceContainer bought = new ResourceContainer(2);
        bought.Add("res_apple", 10, 30);
        bought.Add("res_wood", 5, 20);

        // The apples would fit (20 + 10 = 30), but the wood stack is full and no slot is free, so
        // the check fails. The unchanged amounts show that the trial ran on a copy.
        Assert.False(ship.CanMoveAllItemsFrom(bought));
        Assert.Equal(new[] { 20, 20 }, Amounts(ship));

        bought.RemoveItem("res_wood", 5, true);
        Assert.True(ship.CanMoveAllItemsFrom(bought));
        bought.MoveItems(ship);
        Assert.Equal(new[] { 30, 20 }, Amounts(ship));
        Assert.True(bought.IsEmpty());
    }

    [Fact]
    public void MoveItemsKeepsInTheSourceWhatTheTargetHasNoRoomFor()
    {
        TestHost.Fresh();
        Host.LoadResourceTable(Host.Inactive("ResourceLoader")).gameObject.SetActive(true);
        ResourceContainer ship = new ResourceContainer(1);
        ship.Add("res_apple", 20, 30);
        ResourceContainer bought = new ResourceContainer(2);
        bought.Add("res_apple", 25, 30);
        bought.Add("res_wood", 5, 20);

        // Only 10 of the 25 apples fit on top of the ship's 20. The other 15 and all the wood stay
        // in the source.
        bought.MoveItems(ship);
        Assert.Equal(new[] { 30 }, Amounts(ship));
        Assert.Equal((15, 5), (bought.CountAmount("res_apple"), bought.CountAmount("res_wood")));
    }

    [Fact]
    public void SaveAndLoadKeepEachItemInItsSlotAndTheCapacity()
    {
        ResourceContainer c = new ResourceContainer(4);
        c.Add("res_apple", 30, 30);
        c.Add("res_wood", 5, 20);
        c.Add("res_gem", 3, 10);
        c.RemoveItem("res_wood", 5, true);
        MemoryStream stream = new MemoryStream();
        c.Save(new BinaryWriter(stream));
        stream.Position = 0;

        // The reader consumes exactly what Save wrote. The loaded capacity is the saved 4, not the
        // 6 passed in, and the gap at slot 1 comes back as null.
        ResourceContainer loaded = new ResourceContainer(new BinaryReader(stream), 6);

        Assert.Equal(stream.Length, stream.Position);
        Assert.Equal(4, loaded.storageCapacity);
        Assert.Equal(new[] { "res_apple", null, "res_gem", null }, loaded.currentItems.Select(i => i?.key));
        Assert.Equal(new[] { 30, 0, 3, 0 }, Amounts(loaded));
        // The next Add lands in the restored gap, so the slot positions survived the round trip.
        Assert.Equal(1, loaded.Add("res_wood", 5, 20).firstIndex);

        // Slots past a capacity lowered below them are saved and read back too.
        loaded.Expand(2);
        stream = new MemoryStream();
        loaded.Save(new BinaryWriter(stream));
        stream.Position = 0;
        loaded = new ResourceContainer(new BinaryReader(stream), 6);
        Assert.Equal(stream.Length, stream.Position);
        Assert.Equal(new[] { 30, 5, 3, 0 }, Amounts(loaded));
    }
}
