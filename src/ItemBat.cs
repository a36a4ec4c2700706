/*
 * Flies a bat across the scene in a loop. Activate picks a random side and heights and waits a
 * random time, then PlayBat moves the bat along that path over 5.4 s, picks a new path and delay,
 * and waits again.
 */
using UnityEngine;

public class ItemBat : MonoBehaviour
{
    public bool active;
    public float minTime;
    public float maxTime;
    public float timeValue;
    public Vector3 positionFrom;
    public Vector3 positionTo;

    public void Activate()
    {
        // Random.Range(0, 2) with ints returns 0 or 1, so both sides are equally likely; the 10f
        // makes the other call use the float overload, giving any height from 10 to 20.
        if (Random.Range(0, 2) == 0)
        {
            positionFrom = new Vector3(-5f, Random.Range(9f, 15f), 0f);
            positionTo = new Vector3(16f, Random.Range(10f, 20), 0f);
        }
        else
        {
            positionFrom = new Vector3(16f, Random.Range(10f, 20), 0f);
            positionTo = new Vector3(-5f, Random.Range(9f, 15f), 0f);
        }
        gameObject.SetActive(true);
        transform.position = positionFrom;
        timeValue = Random.Range(minTime, maxTime);
        active = true;
        // Each Activate ends an earlier wait-and-fly chain and its flight before starting its own,
        // and coroutines stop if the object is deactivated.
        StopAllCoroutines();
        iTween.Stop(gameObject);
        StartCoroutine(DelayPlay(timeValue));
    }

    System.Collections.IEnumerator DelayPlay(float time)
    {
        yield return new WaitForSeconds(time);
        PlayBat();
    }

    public void PlayBat()
    {
        iTween.ValueTo(gameObject, iTween.Hash(new object[]
            {
                "from",
                0f,
                "to",
                1f,
                "time",
                5.4f,
                "easetype",
                iTween.EaseType.easeOutBounce,
                "onupdate",
                    new System.Action<float>(delegate(float newValue)
                {
                    // The bounce ease makes the bat dip back and forth near positionTo before it
                    // settles.
                    transform.localPosition = Vector3.Lerp(positionFrom, positionTo, newValue);
                }),
                "oncomplete",
                     new System.Action(delegate()
                {
                    active = true;
                    timeValue = Random.Range(minTime, maxTime);

                    if (Random.Range(0, 2) == 0)
                    {
                        positionFrom = new Vector3(-5f, Random.Range(9f, 15f), 0f);
                        positionTo = new Vector3(16f, Random.Range(10f, 20), 0f);
                    }
                    else
                    {
                        positionFrom = new Vector3(16f, Random.Range(10f, 20), 0f);
                        positionTo = new Vector3(-5f, Random.Range(9f, 15f), 0f);
                    }
                    // The delay is drawn from minTime to maxTime again, so every flight waits a
                    // different time.
                    StartCoroutine(DelayPlay(timeValue));
                })
            }));
    }
}
