/*
 * Works out and applies crafting recipes against a resource container. DetermineCraftResult cuts
 * the requested batch count down to what the stock allows. It then tries that count for real,
 * records the amounts that actually moved, and reverts them. CraftItem replays the recorded
 * removals and additions only when the trial reports that something can be made. The status tells
 * the caller whether all, part or none of the request was made, and why.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCraft
{

    /// <summary>
    /// Per-batch quantities; each requirement and result amount is multiplied by the number of
    /// batches made.
    /// </summary>
    public class Recipe
    {
        public ResourceContainer.StoredItem[] requirements;
        public ResourceContainer.StoredItem[] results;


        public Recipe(ResourceContainer.StoredItem[] _requirements, ResourceContainer.StoredItem[] _results)
        {
            requirements = _requirements;
            results = _results;
        }
    }

    public enum CRAFT_STATUS
    {
        CANT_PLACE_NO_RESOURCES,
        CANT_PLACE_INVENTORY_FULL,
        FULLY_DONE,
        PARTIALLY_DONE,
    }
    /// <summary>
    /// Starts as FULLY_DONE with empty lists. The lists hold the amounts that really moved, which
    /// CraftItem replays.
    /// </summary>
    public class CraftResultRecord
    {
        public List<ResourceContainer.StoredItem> producedItems;
        public List<ResourceContainer.StoredItem> takenItems;

        public CRAFT_STATUS craftStatus;

        public CraftResultRecord()
        {
            producedItems = new List<ResourceContainer.StoredItem>();
            takenItems = new List<ResourceContainer.StoredItem>();
            craftStatus = CRAFT_STATUS.FULLY_DONE;
        }
    }
    /// <summary>
    /// This is a dry run: it really removes and adds items, then undoes both, leaving the container
    /// as before; extraAmount is added to each result of a craft that makes anything.
    /// </summary>
    public static CraftResultRecord DetermineCraftResult(Recipe recipe, int requestedAmount, ResourceContainer activeContainer, ResourceLoader activeLoader, int extraAmount )
    {
        CraftResultRecord returnable = new CraftResultRecord();
        returnable.craftStatus = CRAFT_STATUS.FULLY_DONE;

        // The count is cut to the tightest requirement, and later checks use the cut value.
        // Example: asking for 5 batches of 3 wood plus 2 stone with 10 wood and 20 stone gives
        // 10/3 = 3 batches, PARTIALLY_DONE.
        int calculatedAmountForRequest = requestedAmount;
        for (int j = 0; j < recipe.requirements.Length; j++)
        {
            int available = activeContainer.CountAmount(recipe.requirements[j].key);
            if (available < (recipe.requirements[j].amount * calculatedAmountForRequest))
            {
                calculatedAmountForRequest = available / recipe.requirements[j].amount;
                // Zero batches ends the scan with CANT_PLACE_NO_RESOURCES, even if earlier
                // requirements were met.
                if(calculatedAmountForRequest == 0)
                {
                    returnable.craftStatus = CRAFT_STATUS.CANT_PLACE_NO_RESOURCES;
                    break;
                }
                returnable.craftStatus = CRAFT_STATUS.PARTIALLY_DONE;
            }
        }
        // A request of zero passes every check, skips this block and returns FULLY_DONE with empty
        // lists, so CraftItem changes nothing.
        if(calculatedAmountForRequest > 0)
        {
            for (int j = 0; j < recipe.requirements.Length; j++)
            {
                // Records the amount RemoveItem reports rather than the amount asked for, so the
                // rollback and the replay move exactly that.
                int removed = activeContainer.RemoveItem(recipe.requirements[j].key, recipe.requirements[j].amount * calculatedAmountForRequest, false);
                returnable.takenItems.Add(new ResourceContainer.StoredItem(recipe.requirements[j].key, removed));
            }

            for (int j = 0; j < recipe.results.Length; j++)
            {
                // extraAmount is added once per result, not per batch: 3 batches of a result worth
                // 2 with extraAmount 1 try to add 7.
                int amount = recipe.results[j].amount * calculatedAmountForRequest + extraAmount;
                ResourceContainer.AddRecord record =
                    activeContainer.Add(recipe.results[j].key, amount, activeLoader.GetStackSize(recipe.results[j].key));
                // A result that cannot be added at all sets CANT_PLACE_INVENTORY_FULL and stops.
                // Results already added stay in producedItems for the rollback below, and
                // CraftItem then applies nothing.
                if (record.notAdded == amount)
                {
                    returnable.craftStatus = CRAFT_STATUS.CANT_PLACE_INVENTORY_FULL;
                    calculatedAmountForRequest = 0;
                    break;
                }
                else
                if (record.notAdded > 0)
                {
                    returnable.craftStatus = CRAFT_STATUS.PARTIALLY_DONE;
                }
                returnable.producedItems.Add(new ResourceContainer.StoredItem(recipe.results[j].key, (amount - record.notAdded)));
            }
        }
        // Results are taken out before requirements are returned, which frees the space the
        // returned items may need.
        for (int j = 0; j < returnable.producedItems.Count; j++)
        {
            activeContainer.RemoveItem(returnable.producedItems[j].key, returnable.producedItems[j].amount, false);
        }
        for (int j = 0; j < returnable.takenItems.Count; j++)
        {
            activeContainer.Add(returnable.takenItems[j].key, returnable.takenItems[j].amount, activeLoader.GetStackSize(returnable.takenItems[j].key));
        }

        return returnable;
    }

    /// <summary>
    /// Replays the recorded amounts only for FULLY_DONE or PARTIALLY_DONE. On either failure status
    /// the container keeps the state DetermineCraftResult restored, and the record is still
    /// returned.
    /// </summary>
    public static CraftResultRecord CraftItem(Recipe recipe, int requestedAmount, ResourceContainer activeContainer, ResourceLoader activeLoader, int extraAmount = 0)
    {
        CraftResultRecord relevantRecord = DetermineCraftResult(recipe, requestedAmount, activeContainer, activeLoader, extraAmount);

        if(relevantRecord.craftStatus == CRAFT_STATUS.FULLY_DONE || 
            relevantRecord.craftStatus == CRAFT_STATUS.PARTIALLY_DONE)
        {
            foreach (ResourceContainer.StoredItem item in relevantRecord.takenItems)
            {
                activeContainer.RemoveItem(item.key, item.amount, true);
            }
            foreach (ResourceContainer.StoredItem item in relevantRecord.producedItems)
            {
                activeContainer.Add(item.key, item.amount, activeLoader.GetStackSize(item.key));
            }
        }

        return relevantRecord;
    }
}
