/*
 * Calls handler.Get once per HitByRay, then ignores further calls for five seconds.
 */
using UnityEngine;

public class UpdateScore : MonoBehaviour
{
    public ScoreHandler handler;
    bool active = true;

    void HitByRay()
    {
        if (active)
        {
            handler.Get();
            active = false;
            // Invoke finds SetActive by its string name, so renaming that method would stop the
            // reset.
            Invoke("SetActive", 5f);
        }
    }
    
    void SetActive()
    {
        active = true;
    }                        
}
