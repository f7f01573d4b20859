/*
 * Draws the main menu with immediate-mode GUI on every OnGUI pass: a 2:1 background, the title and
 * two buttons over button images. Either button plays the select sound and, after 0.45 seconds,
 * either quits or loads the Lobby scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuGUI : MonoBehaviour
{
    public Texture2D m_bgrnd;
    public Texture2D m_title;

    private SoundHandler m_handler;

    public GUISkin m_skin;
    public Texture2D m_buttonBgrnd;

    void OnGUI()
    {
        m_handler = Camera.mainCamera.GetComponent<SoundHandler>();

        int imageHeight = Screen.height;
        // The background is twice as wide as the screen is tall and aligned to the bottom. On
        // screens wider than 2:1 it is sized from the width instead, so 1920×800 gives 1922×961.
        int imageWidth = imageHeight * 2;
        if (Screen.height * 2 < Screen.width)
        {
            imageWidth = Screen.width + 2;
            imageHeight = imageWidth / 2;
        }

        GUI.DrawTexture(new Rect(-1, Screen.height - imageHeight, imageWidth, imageHeight), m_bgrnd);
        GUI.DrawTexture(new Rect(-1, -1, m_title.width, m_title.height), m_title);

        GUI.DrawTexture(new Rect(Screen.width - 256, Screen.height / 2 - 64, m_buttonBgrnd.width, m_buttonBgrnd.height), m_buttonBgrnd);
        if (GUI.Button(new Rect(Screen.width - 128 - 128 + 53, Screen.height / 2 - 64 + 39, 150, 50), "Start Game", m_skin.customStyles[8]))
        {
            StartCoroutine(ChangeScene("Lobby"));
        }

        GUI.DrawTexture(new Rect(Screen.width - 256, Screen.height / 2 + 100 - 39, m_buttonBgrnd.width, m_buttonBgrnd.height), m_buttonBgrnd);
        if (GUI.Button(new Rect(Screen.width - 128 - 75, Screen.height / 2 + 100, 150, 50), "Quit Game", m_skin.customStyles[8]))
        {
            StartCoroutine(ChangeScene("Quit"));
        }
    }

    private IEnumerator ChangeScene(string scene)
    {
        m_handler.m_select.Play();

        yield return new WaitForSeconds(0.45f);
        if (scene == "Quit")
        {
            Application.Quit();
        }
        else
        {
            // Any name other than "Quit" loads Lobby.
            Application.LoadLevel("Lobby");
        }
    }
}
