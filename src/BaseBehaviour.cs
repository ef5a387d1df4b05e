using UnityEngine;

/// <summary>
/// Base of the game's own behaviours.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
}
