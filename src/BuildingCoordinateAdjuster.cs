/*
 * Per-building offsets that IslandRenderer reads to shift tiles and the bridges placed after them.
 */
using UnityEngine;

public class BuildingCoordinateAdjuster : MonoBehaviour
{
    [HideInInspector]
    public int tileId;
    public Vector2 adjustedDrawCoordinates;
    public Vector2 adjustedDrawCoordinatesAfter;
    public float dockingYAdjuster;
}
