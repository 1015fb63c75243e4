using UnityEngine;

/// <summary>
/// One level's settings, on the scene's object tagged GlobalScripts.
/// </summary>
public class Data : MonoBehaviour {

    public int level;
    public string levelName;
    public int scene;
    // track must be 0 to 5, one of AudioController's six track slots.
    public int track;
    public bool playOnStart;
    public bool allowPause;

    // HUD counters shown on this level
    public bool canUI, grainUI, savedUI, protectedUI, killUI;

    // Only dev mode starts with these grains.
    public int startingGrains;
}
