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
            // Tile i is shown for levels 0 through buildingLevel, so level 0 shows one tile.
            if (i > tile.buildingLevel)
                storageTiles[i].gameObject.SetActive(false);
            else storageTiles[i].gameObject.SetActive(true);
        }

    }

    // Update is called once per frame
    void Update() {

    }
    public int getPrice(string key) {
        var f = tile.GetPriceRatio(key);
              
        // A non-positive ratio means the item is not traded here, signalled by -1.
        if (f > 0) {
            // Rounded to the nearest coin: base 10 at ratio 1.25 gives 13 after rounding 12.5 to
            // even 12? Mathf.Round rounds halves to even, so 12.
            var price = Mathf.Round(ResourceLoader.activeLoader.resourceDictionary[key].basePriceBronzeCoins * f);
            return (int)price;
        }
        return -1;
    }
}
