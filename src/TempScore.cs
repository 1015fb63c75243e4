/*
 * Rewrites the attached UI Text every frame with the static ScoreHandler.score value.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempScore : MonoBehaviour
{
    Text text;       
    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        text.text = "Score: " + ScoreHandler.score;
    }
}
