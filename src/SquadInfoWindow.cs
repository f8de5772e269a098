using UnityEngine;

/// <summary>
/// The squad information window of the battle scene. The battle only switches it on at start.
/// </summary>
public class SquadInfoWindow : MonoBehaviour
{
}
