/*
 * Splash object that destroys itself after three seconds, then forces a garbage collection.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    private float count;

    void Start()
    {
    }

    void Update()
    {
        count += Time.deltaTime;

        if (count >= 3)
        {
            GameObject.DestroyImmediate(this.gameObject);
            System.GC.Collect();
        }
    }
}
