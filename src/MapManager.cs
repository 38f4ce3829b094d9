using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the map's tiles by cell and makes new ones from the tile prefabs, found by name.
/// </summary>
public class MapManager : MonoBehaviour {
    public GameObject[] tilePrefabs;
    public AudioClip digSound;

    Dictionary<(int, int), Tile> tiles = new Dictionary<(int, int), Tile>();

    /// <summary>
    /// Returns the tile at the cell, or null off the map.
    /// </summary>
    public Tile GetTileAt(int x, int y) 
    {
        tiles.TryGetValue((x, y), out Tile t);
        return t;
    }

    /// <summary>
    /// Puts a new tile of the named type at the cell, destroying the one that was there.
    /// </summary>
    public void SetTileToType(int x, int y, string type) 
    {
        Tile old = GetTileAt(x, y);
        if(old != null) 
        {
            Destroy(old.gameObject);
        }

        GameObject go = Instantiate(System.Array.Find(tilePrefabs, p => p.name == type));
        go.transform.position = new Vector3(x, y, 0f);

        Tile t = go.GetComponent<Tile>();
        t.x = x;
        t.y = y;
        tiles[(x, y)] = t;
    }

    public void PlayDigSound() 
    {
        AudioSource.PlayClipAtPoint(digSound, transform.position);
    }
}
