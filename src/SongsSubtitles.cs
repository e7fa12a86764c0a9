/*
 * Shows a song's lyric lines one by one with a fill bar. ActivateNow picks the song and starts a
 * self-restarting coroutine; each pass waits that line's delay, shows the line, resets the bar and
 * restarts. Update then grows the bar while it is below full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Создание пачек песен.
/// </summary>
public class SongsSubtitles : MonoBehaviour
{
    // Структура для получение тайминга и тескта для песен
    [System.Serializable]
    public struct NumberOfSongs
    {
        public string[] songLyrics;
        public float[] timeWait;
    }

    public NumberOfSongs[] SongsList;
    int counter;
    public int songNumber = 0;
    public Text textShow;
    public GameObject imageFill;
    bool startFilling;
    float x = 0;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (startFilling)
        {
            if (imageFill.GetComponent<Image>().fillAmount < 1f)
            {
                // Counter has already moved past the shown line, so the bar fills over the wait
                // before the next line, reaching full in timeWait[counter] seconds.
                imageFill.GetComponent<Image>().fillAmount += Time.deltaTime / SongsList[songNumber].timeWait[counter];
            }
        }
    }

    IEnumerator ShowSubtitles()
    {
        if (counter < SongsList[songNumber].songLyrics.Length)
        {
            yield return new WaitForSeconds(SongsList[songNumber].timeWait[counter]);
            textShow.text = SongsList[songNumber].songLyrics[counter];
            imageFill.GetComponent<Image>().fillAmount = 0;
            x = 0;
            startFilling = true;
            counter++;
            // Each pass starts the next one, and the chain stops once counter reaches the lyric
            // count.
            StartCoroutine(ShowSubtitles());
        }
    }

    public void ActivateNow(int songNumberSent)
    {
        // The list index is the sent number plus 5, so sending 0 plays entry 5.
        songNumber = songNumberSent + 5;
        counter = 0;
        StartCoroutine(ShowSubtitles());
    }
}
