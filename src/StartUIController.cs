/*
 * Start-screen handler whose button callback replaces the current scene with the scene named
 * "Main".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StartUIController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }

    public void OnStartBtnClick()
    {
        SceneManager.LoadScene("Main");
    }
}
