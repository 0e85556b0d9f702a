/*
 * Holds a fixed table of nine crafting recipes keyed by the item each one makes: the key always
 * matches the single item in the recipe's second array, and the first array lists the other items
 * with their counts. Some recipes chain through others, so glass feeds bottles, bottles feed both
 * apple juice and medicine, and iron ingots feed gears. For example, 5 sand gives 2 glass, and 1
 * of that glass gives 3 bottles, so 5 sand can end up as 6 bottles.
 */
using System.Collections.Generic;

/// <summary>
/// Only the static table is declared here, so callers reach it as
/// MerchantCraftingRecipes.CRAFTING_ITEMS without making an instance.
/// </summary>
public class MerchantCraftingRecipes {
    /// <summary>
    /// Set of all possible item crafting operations.
    /// </summary>
    public static readonly Dictionary<string, ItemCraft.Recipe> CRAFTING_ITEMS = new Dictionary<string, ItemCraft.Recipe>
    {
         //Tier 1 Craftables
        { "res_brick",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] {new ResourceContainer.StoredItem("res_sand", 2), new ResourceContainer.StoredItem("res_stone", 1) },
            new ResourceContainer.StoredItem[] {new ResourceContainer.StoredItem("res_brick", 1)})
        },
         { "res_iron_ingot",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_iron", 2)},
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_iron_ingot", 1)})
        },
         { "res_glass",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] {new ResourceContainer.StoredItem("res_sand", 5) },
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_glass", 2)})
        },
        { "res_lumber",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_wood", 1)},
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_lumber", 2)})
        },
        { "res_bottle",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_glass", 1)},
            new ResourceContainer.StoredItem[] {new ResourceContainer.StoredItem("res_bottle", 3)})
        },
        { "res_apple_juice",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] {new ResourceContainer.StoredItem("res_apple", 3), new ResourceContainer.StoredItem("res_bottle", 1) },
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_apple_juice", 1)})
        },
        { "res_medicine",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_tea", 2), new ResourceContainer.StoredItem("res_spices", 1), new ResourceContainer.StoredItem("res_bottle", 1)},
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_medicine", 1)})
        },
         { "res_bread",
            new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_wheat", 5) },
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_bread", 2)})
        },
         { "res_gear",
             new ItemCraft.Recipe(
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_iron_ingot", 1) },
            new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem("res_gear", 3)})
        }
    }
    /// <summary>
    /// readonly fixes only the reference to the dictionary: entries can still be added, removed or
    /// replaced through it, and every reader shares that one table.
    /// </summary>
    ;
}
