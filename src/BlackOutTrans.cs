/*
 * Loads the Outro scene when called; the string argument is unused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlackOutTrans : MonoBehaviour
{
    public void MoveToOutroScene(string s)
    {
        SceneManager.LoadScene("Outro");

    }

}
