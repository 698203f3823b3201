using UnityEngine;

/// <summary>
/// While under a character, keeps arrows from sticking in it.
/// </summary>
public class ShieldController : MonoBehaviour
{
}
