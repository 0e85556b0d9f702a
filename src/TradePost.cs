/*
 * Links a placed trade post to its tile in the active session's island map and shows as many
 * storage tiles as its building level allows. It also prices resources from each resource's base
 * price and the tile's ratio.
 */
using UnityEngine;

public class TradePost : MonoBehaviour {
    BuildingCoordinateAdjuster adjuster;
    [HideInInspector]
    public TradePostTileStruct tile;
    public GameObject[] storageTiles;
    public ResourceContainer exchangeContainerPlayerBuying = new ResourceContainer(6);
    public ResourceContainer exchangeContainerPlayerSelling = new ResourceContainer(6);

    void Start() {
        adjuster = GetComponent<BuildingCoordinateAdjuster>();
        var p = Profile.getInstance();
        tile = (p.activeSession.currentMap.islands[p.activeSession.islandId].tiles[adjuster.tileId]) as TradePostTileStruct;

        for (int i = 0; i < storageTiles.Length; i++) {
            // Storage tiles 0 through buildingLevel are shown, so level 1 shows the first two.
            if (i > tile.buildingLevel)
                storageTiles[i].gameObject.SetActive(false);
            else storageTiles[i].gameObject.SetActive(true);
        }

    }

    // Update is called once per frame
    void Update() {

    }
    public int getPrice(string key) {
        var ratio = tile.GetPriceRatio(key);
              
        if (ratio > 0) {
            // Rounded to the nearest coin, halves to even: base 10 at ratio 1.25 gives 12.5, which
            // Mathf.Round makes 12.
            return (int)Mathf.Round(ResourceLoader.activeLoader.resourceDictionary[key].basePriceBronzeCoins * ratio);
        }
        // Returns -1 when the ratio is zero or negative.
        return -1;
    }
}
