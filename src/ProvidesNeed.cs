using UnityEngine;

/// <summary>
/// Marks a tile where workers meet the named need, "Food" or "Fun".
/// </summary>
public class ProvidesNeed : MonoBehaviour {
    public string need;
}
