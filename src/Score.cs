/*
 * Holds one side's point total and copies it into a UI text on each increase.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public int score;

    [SerializeField]
    private Text text;

    public void IncreaseScore()
    {
        score++;
        text.text = score.ToString();
    }


}
