using UnityEngine;

/// <summary>
/// Where a character's arrows leave from, and the arrow they are cloned from.
/// </summary>
public class WeaponGenerator : MonoBehaviour
{
    public GameObject arrowPrefab;
}
