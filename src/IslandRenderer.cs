/*
 * Lays island tiles out left to right as a chain of building sprites joined by bridges. Every
 * placement moves one shared x cursor. Init builds the whole chain without effects. AddTile
 * appends a bridge and then a tile, and a just-built tile flies in from below while a coroutine
 * reveals it through a shader. Each tile's waypoint holder is added to the connector, rightBorder
 * follows the cursor, and two lookups find tiles by building type or by x position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class IslandRenderer : MonoBehaviour
{
    public Canvas mainCanvas;

    /// <summary>
    /// Created in Init, so AddTile and AddBridge must not run before Init.
    /// </summary>
    private SpriteOrderingGenerator islandOrderGenerator;

    public Material buildingMaterial;
    public Material normalMaterial;
    [System.Serializable]
    public struct IslandDisplay
    {
        public string buildingType;
        public GameObject[] buildingDisplay;
    }

    public IslandDisplay[] possibleIslandSprites;

    public GameObject[] bridgeVariations;

    public List<GameObject> islandList;

    public MultipathConnector waypointConnector;

    IslandMapStruct activeIsland;

    public float firstCalculatedCameraPos;

    /// <summary>
    /// Running x cursor. Tiles and bridges each move it across their own half-widths, so the order
    /// of calls decides the layout.
    /// </summary>
    private float lastX = 0;

    public float rightBorder;

    public const float TILE_FLY_IN_TIME = 0.75f;
    /// <summary>
    /// A just-built bridge appears over the fly-in plus reveal time, 1.75 s, which spans the tile's
    /// whole build animation.
    /// </summary>
    public const float TILE_REVEAL_TIME = 1.00f;

    /// <summary>
    /// Matches the building type case-insensitively and returns the prefab for the level, clamped
    /// to the highest variant; level 5 with three variants gives index 2. Returns null when no type
    /// matches.
    /// </summary>
    public GameObject GetTileBuilding(string buildingName, int buildingLevel)
    {
        for (int x = 0; x < possibleIslandSprites.Length; x++)
        {
            if (possibleIslandSprites[x].buildingType.ToLower() == buildingName.ToLower())
            {
                return (possibleIslandSprites[x].buildingDisplay[Mathf.Min(possibleIslandSprites[x].buildingDisplay.Length - 1, buildingLevel)]);
            }
        }
        return null;
    }
    /// <summary>
    /// Example: with the cursor at 0, a 100-wide sprite and an adjuster x of 10, the tile is placed
    /// at 40 and the cursor ends at 88. The 2-unit pullback makes neighbours overlap slightly.
    /// </summary>
    public void AddTileToChain(IslandTileStruct tile, bool justBuilt)
    {
        GameObject relevantIsland = GetTileBuilding(tile.buildingType, tile.buildingLevel);
        // tile.buildingType has to match an entry in possibleIslandSprites, because the returned
        // prefab is used directly.
        SpriteRenderer relevantSr = relevantIsland.GetComponent<SpriteRenderer>();

        lastX += (relevantSr.sprite.rect.width) / 2;
        float yAddition = 0.0f;
        BuildingCoordinateAdjuster bca = relevantIsland.GetComponent<BuildingCoordinateAdjuster>();
        if (bca != null)
        {
            yAddition = bca.adjustedDrawCoordinates.y;
            lastX -= bca.adjustedDrawCoordinates.x;
            // tileId is written on the prefab's component before the copy is created from it.
            bca.tileId = tile.tileId;
        }

        // The y offset comes only from the adjuster, so tiles without one sit at y 0.
        GameObject islandBase = IxnenexPoolManager.Create(relevantIsland, new Vector3(lastX, yAddition), Quaternion.identity);
        islandBase.GetComponentInChildren<BuildingInteractionIcon>().Init(tile);

        relevantSr = islandBase.GetComponent<SpriteRenderer>();

        relevantSr.sortingOrder = islandOrderGenerator.RequestNewOrder();

        lastX += (relevantSr.sprite.rect.width) / 2 - 2;

        islandList.Add(islandBase);

        if (justBuilt)
        {
            // The reveal coroutine starts together with the fly-in; its first wait equals
            // TILE_FLY_IN_TIME, so the reveal begins as the tile lands.
            StartCoroutine(BuildBuilding(islandBase.GetComponent<SpriteRenderer>(), TILE_FLY_IN_TIME, TILE_REVEAL_TIME, buildingMaterial, normalMaterial));
            // The tile is dropped 200 units first. The tween target is read after the drop and
            // adds 200 back, so the tile lands on its placed height.
            islandBase.transform.position -= new Vector3(0, 200, 0);
            islandBase.transform.DOMoveY((islandBase.transform.position.y) + 200, TILE_FLY_IN_TIME).SetEase(Ease.InSine).OnComplete(() =>
            {
                BuildingInteractionIcon bii = islandBase.GetComponentInChildren<BuildingInteractionIcon>();
                if (bii != null)
                    bii.FadeIn();
            });
        }

        // Attach a waypoint pathholder
        waypointConnector.connectedPaths.Add(islandBase.GetComponent<WaypointPathHolder>());
        rightBorder = lastX;

    }

    /// <summary>
    /// Covers the sprite fully in one colour and plays a sound halfway through the fly-in wait. It
    /// then fires particle bursts every 0.1 s for 0.35 s. Next it fades the one-colour strength to
    /// 0 over duration, with bursts during the first quarter, and finally swaps in the normal
    /// material.
    /// </summary>
    IEnumerator BuildBuilding(SpriteRenderer sr, float initialWait, float duration, Material initialMaterial, Material finalMaterial)
    {
        sr.material = initialMaterial;
        // In Unity, reading sr.material gives a per-renderer instance, so this float changes only
        // this building.
        sr.material.SetFloat("_OneColorStrength", 1);

        yield return new WaitForSeconds(initialWait / 2);


        MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.buildingBeingBuilt, 1.0f, 1, 1.5f);

        yield return new WaitForSeconds(initialWait / 2);



        float t = 0;
        float lastAppear = 0;

        // Bursts start on the first frame, because lastAppear begins at zero and drops below it
        // straight away.
        while (t < 0.35f)
        {
            lastAppear -= Time.deltaTime;
            if (lastAppear < 0)
            {
                // The building's world position is converted to screen space, and its pixel width
                // is scaled by the canvas scale to size the burst on the UI layer.
                EffectDirector.activeDirector.CreateConvergingUI(EffectDirector.activeDirector.uiBurstParticlePrefabNoGlow, 0.25f, 5, EffectDirector.activeDirector.uiEffectHolder.transform, Color.white, true, Camera.main.WorldToScreenPoint(sr.gameObject.transform.position), sr.sprite.rect.size.x * mainCanvas.transform.localScale.x);

                lastAppear = 0.1f;
            }
            t += Time.deltaTime;
            yield return null;
        }

        t = 0;

        while (t < duration)
        {
            if (t < duration / 4)
            {
                lastAppear -= Time.deltaTime;
                if (lastAppear < 0)
                {
                    EffectDirector.activeDirector.CreateConvergingUI(EffectDirector.activeDirector.uiBurstParticlePrefabNoGlow, 0.25f, 5, EffectDirector.activeDirector.uiEffectHolder.transform, Color.white, true, Camera.main.WorldToScreenPoint(sr.gameObject.transform.position), sr.sprite.rect.size.x * mainCanvas.transform.localScale.x);

                    lastAppear = 0.1f;
                }
            }

            t += Time.deltaTime;
            // Strength falls linearly, for example to 0.75 at a quarter of the duration, and is
            // clamped at 0 if the last frame overshoots.
            sr.material.SetFloat("_OneColorStrength", Mathf.Max(0, 1 - t / duration));
            yield return null;
        }
        sr.material = finalMaterial;

        MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.buildingDoneBuilt, 0.75f, 0.8f, 0.5f);
    }

    /// <summary>
    /// Reads the last placed tile, so at least one tile must exist. Example: with the cursor at 88,
    /// a 40-wide bridge and an after-offset of 6, the bridge goes to x 114 at fixed y -11 and the
    /// cursor ends at 132.
    /// </summary>
    public void AddBridge(bool justBuilt)
    {
        BuildingCoordinateAdjuster bca = islandList[islandList.Count - 1].GetComponent<BuildingCoordinateAdjuster>();

        GameObject bridgeBase = bridgeVariations[0];
        SpriteRenderer relevantSr = bridgeBase.GetComponent<SpriteRenderer>();

        lastX += (relevantSr.sprite.rect.width) / 2;

        if (bca != null)
        {

            lastX += bca.adjustedDrawCoordinatesAfter.x;
        }

        GameObject newBridge = IxnenexPoolManager.Create(bridgeBase, new Vector3(lastX, -11), Quaternion.identity);
        newBridge.GetComponent<SpriteRenderer>().sortingOrder = islandOrderGenerator.RequestNewOrder();

        if(justBuilt)
            newBridge.GetComponent<Bridge>().GradualAppear(TILE_FLY_IN_TIME + TILE_REVEAL_TIME);

        lastX += (relevantSr.sprite.rect.width) / 2 - 2;
    }

    public void Init(IslandMapStruct _drawableIsland)
    {
        // Recreated on each Init; islands and bridges share this generator, which is separate from
        // the crew's.
        islandOrderGenerator = new SpriteOrderingGenerator(2);
        activeIsland = _drawableIsland;

        float calcMidPos = 0;
        // Interleaves tiles and bridges, so n tiles get n-1 bridges, all without build effects.
        for (int x = 0; x < activeIsland.tiles.Count; x++)
        {
            AddTileToChain(activeIsland.tiles[x], false);
            if (x != activeIsland.tiles.Count - 1)
            {
                AddBridge(false);
            }
        }

        if (activeIsland.tiles.Count == 1)
        {
            firstCalculatedCameraPos = calcMidPos / 2;
        }
    }

    /// <summary>
    /// The bridge goes first because AddBridge reads the adjuster of the tile that was last before
    /// the new one.
    /// </summary>
    internal void AddTile(IslandTileStruct tile, bool justBuilt)
    {
        AddBridge(justBuilt);

        AddTileToChain(tile, justBuilt);
    }

    /// <summary>
    /// Returns the first tile whose icon's building type matches exactly, case-sensitive unlike
    /// GetTileBuilding, or null.
    /// </summary>
    public GameObject getTileWithType(string tileType)
    {
        for (int x = 0; x < islandList.Count; x++)
        {
            BuildingInteractionIcon bii = islandList[x].GetComponentInChildren<BuildingInteractionIcon>();
            if (bii != null && bii.islandTile.buildingType == tileType)
            {
                return islandList[x];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the index of the first tile whose x lies strictly within lookupRange of xPosition,
    /// or -1. With tiles at 40 and 132 and a range of 50, position 100 gives 1.
    /// </summary>
    public int GetBuildingAt(float xPosition, float lookupRange)
    {
        for (int x = 0; x < islandList.Count; x++)
        {
            if (islandList[x].transform.position.x > xPosition - lookupRange)
            {
                if (islandList[x].transform.position.x < xPosition + lookupRange)
                {
                    return x;
                }
            }
        }
        return -1;
    }
}
