using UnityEngine;

/// <summary>
/// Goal zone behind a paddle; player is the paddle whose goal it is.
/// </summary>
public class LoseArea : MonoBehaviour
{
    public PlayerController player;
}
