/*
 * Player singleton holding the maximum health, 100 unless the scene sets it.
 */
using UnityEngine;

public class PlayerInteractions : Singleton<PlayerInteractions>
{
    [SerializeField]
    public int MaxHealthPoints = 100;
}
