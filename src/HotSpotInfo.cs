using UnityEngine;

/// <summary>
/// A hotspot on a house type's floor plan: tapping it opens the room scene with this code.
/// </summary>
public class HotSpotInfo : MonoBehaviour
{
    public string RoomSceneCode;
}
