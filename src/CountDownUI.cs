/*
 * Shows a seconds countdown with three rings spinning at different speeds. StartCountDown shows
 * the panel and starts the count, and Update ticks the displayed number down each frame.
 * CounterFinished stops the count when time runs out, when close is pressed, or when the app is
 * paused. It then reports true (time ran out) or false (cancelled) through callBack.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CountDownUI : MonoBehaviour
{
    public Transform outer;
    public Transform middle;
    public Transform inner;
    public Text     counter;
    public GameObject mainParent;

    private int _counter;
    private float targetTime;
    private bool started;

    public Action<bool> callBack;
    // Use this for initialization
    void Start()
    {

    }

    public void StartCountDown(float seconds)
    {
        mainParent.SetActive(true);
        // The extra second makes the display hold each number for a full second, ending on 0. For
        // example, StartCountDown(3) sets targetTime 4 and shows 3; truncation then shows 2, 1 and
        // 0, each about a second long.
        targetTime = seconds + 1;
        started = true;
        gameObject.SetActive(true);
        _counter = (int)seconds;
        counter.text = string.Empty + _counter;
    }

    void Update()
    {
        if (!started)
            return;

        targetTime -= Time.deltaTime;
        // The >= 0 check keeps a negative value from being shown on the last frame.
        if (_counter != (int)targetTime && (targetTime) >= 0)
        {
            _counter = (int)targetTime;
            counter.text = string.Empty + _counter;
        }

        if (targetTime <= 0)
            CounterFinished(true);

        middle.Rotate(Vector3.forward * Time.deltaTime * 180);
        outer.Rotate(-Vector3.forward * Time.deltaTime * 90);
        inner.Rotate(-Vector3.forward * Time.deltaTime * 360);
    }

    void CounterFinished(bool finish)
    {
        // Clearing started first stops Update from calling this again. The callback and hiding are
        // then deferred one frame by FrameDelay.
        started = false;
        mainParent.SetActive(false);
        StartCoroutine(FrameDelay(()=>
            {
                if (callBack != null)
                    callBack(finish);
                gameObject.SetActive(false);
            }));
    }

    IEnumerator FrameDelay(Action call)
    {
        yield return null;
        if (call != null)
            call();
    }

    void OnDisable()
    {
        started = false;
        _counter = 0;
    }

    public void OnClosePressed()
    {
        CounterFinished(false);
    }

    void OnApplicationPause(bool pause)
    {
        // Pausing only cancels a running count, and it reports false like the close button.
        if (started && pause)
        {
            OnClosePressed();
        }
    }
}
