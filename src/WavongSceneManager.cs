/*
 * Loads scenes by name: the one-player scene for a menu choice of 0, the two-player scene for any
 * other value, and the start scene when a finished match is left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WavongSceneManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void ChangeScene(int amountOfPlayers)
    {
        if (amountOfPlayers == 0)
        {
            SceneManager.LoadScene("1Player");
        }
        else
        {
            SceneManager.LoadScene("2Player");
        }
    }

    static internal void BackToMainMenu()
    {
        SceneManager.LoadScene("StartScene");
    }
}
