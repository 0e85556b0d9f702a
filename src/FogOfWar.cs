using System.IO;
using UnityEngine;

/// <summary>
/// The world map's fog. While the map is open every active Revealer uncovers the cells within its
/// sight around its position on the map; what is seen is kept in the session's RevealMap.
/// </summary>
public class FogOfWar : MonoBehaviour
{
    /// <summary>
    /// Map units per cell side. The grid also covers a margin around the map size, where the
    /// generator's border and zigzag place islands.
    /// </summary>
    public const int CELL_SIZE = 10;
    private const int MARGIN_CELLS = 10;

    /// <summary>
    /// Which cells of the world map have been seen, row by row.
    /// </summary>
    public class RevealMap
    {
        public int w;
        public int h;
        public bool[] revealed;

        public RevealMap(int _w, int _h)
        {
            w = _w;
            h = _h;
            revealed = new bool[w * h];
        }

        /// <summary>
        /// Reveals every cell whose centre lies within sight of the map position.
        /// </summary>
        public void Reveal(Vector2 mapPosition, int sight)
        {
            for (int y = Mathf.Max(0, (int)((mapPosition.y - sight) / CELL_SIZE)); y < h && y * CELL_SIZE <= mapPosition.y + sight; y++)
            {
                for (int x = Mathf.Max(0, (int)((mapPosition.x - sight) / CELL_SIZE)); x < w && x * CELL_SIZE <= mapPosition.x + sight; x++)
                {
                    if (Vector2.Distance(new Vector2((x + 0.5f) * CELL_SIZE, (y + 0.5f) * CELL_SIZE), mapPosition) <= sight)
                    {
                        revealed[y * w + x] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads what Save writes: width, height, then one flag per cell.
        /// </summary>
        public void Load(BinaryReader reader, int saveVer)
        {
            w = reader.ReadInt32();
            h = reader.ReadInt32();
            revealed = new bool[w * h];
            for (int i = 0; i < revealed.Length; i++)
            {
                revealed[i] = reader.ReadBoolean();
            }
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(w);
            writer.Write(h);
            for (int i = 0; i < revealed.Length; i++)
            {
                writer.Write(revealed[i]);
            }
        }
    }

    private RevealMap revealMap;

    /// <summary>
    /// A session without a reveal map gets one sized to its world map; the fog then works on the
    /// session's own object, so what is revealed is saved with the session.
    /// </summary>
    public void LoadRevealMap(ref RevealMap map)
    {
        if (map == null)
        {
            GameMap gameMap = Profile.getInstance().activeSession.currentMap;
            map = new RevealMap(gameMap.mapW / CELL_SIZE + MARGIN_CELLS, gameMap.mapH / CELL_SIZE + MARGIN_CELLS);
        }
        revealMap = map;
    }

    void Update()
    {
        if (revealMap == null)
        {
            return;
        }
        foreach (Revealer revealer in FindObjectsOfType<Revealer>())
        {
            revealMap.Reveal((revealer.transform as RectTransform).anchoredPosition, revealer.sight);
        }
    }
}
