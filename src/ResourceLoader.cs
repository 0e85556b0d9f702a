/*
 * Builds a name-keyed table of the resources set up in the inspector and loads each icon from
 * Resources/icons/resources in Awake. It then publishes itself as the static activeLoader, which
 * other code uses to look up icons, stack sizes and prices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoader : MonoBehaviour {
    public const string RES_APPLE = "res_apple";
    public const string RES_BOTTLE = "res_bottle";
    public const string RES_BREAD = "res_bread";
    public const string RES_BRICK = "res_brick";
    public const string RES_DYES = "res_dyes";
    public const string RES_GEAR = "res_gear";
    public const string RES_GEM = "res_gem";
    public const string RES_GLASS = "res_glass";
    public const string RES_IRON = "res_iron";
    public const string RES_IRON_INGOT = "res_iron_ingot";
    public const string RES_LUMBER = "res_lumber";
    public const string RES_SAND = "res_sand";
    public const string RES_STONE = "res_stone";
    public const string RES_WOOD = "res_wood";
    [Serializable]
    public class Resource {
        public string resourceName;
        public string resourceIconPath;
        public int maxStackSize;
        public int basePriceBronzeCoins;
        public Sprite icon;
    }

    public Resource[] defaultResources;
    public static ResourceLoader activeLoader;
    public Dictionary<string, Resource> resourceDictionary;
    private List<Resource> possibleResources;
    /// <summary>
    /// A missing sprite only logs; the entry is still registered, with a null icon.
    /// </summary>
    public void InitResource(Resource r) {
        r.icon = Resources.Load<Sprite>("icons/resources/" + r.resourceIconPath);
        if (r.icon == null) {
            Debug.Log("Failed to load resource:" + r.resourceIconPath);
            return;
        }
    }
    public void InitResources() {
        possibleResources = new List<Resource>();
        resourceDictionary = new Dictionary<string, Resource>();

        for (int i = 0; i < defaultResources.Length; i++) {
            InitResource(defaultResources[i]);
            // Dictionary.Add throws on a duplicate resourceName, which stops the rest of the list.
            resourceDictionary.Add(defaultResources[i].resourceName, defaultResources[i]);
        }
        

    }
    void Awake() {
        InitResources();
        // activeLoader is set only after InitResources completes, so it never points at a loader
        // with an unfilled dictionary.
        activeLoader = this;
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for unknown keys, unlike GetStackSize.
    /// </summary>
    public Resource GetResource(string key) {
        return resourceDictionary[key];
    }

    /// <summary>
    /// Falls back to 999 when no loader exists yet or when the key is unknown.
    /// </summary>
    public static int GetMaxStackSize(string key) {
        if (activeLoader != null) {
            return activeLoader.GetStackSize(key);
        }
        return 999;
    }
    public int GetStackSize(string key) {
        
        if (resourceDictionary.ContainsKey(key)) {
            return resourceDictionary[key].maxStackSize;
        }
        return 999;
    }
}
