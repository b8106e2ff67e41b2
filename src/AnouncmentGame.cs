/*
 * Plays a short pop-up announcement: a random message with its matching sound and a particle
 * burst, while tweens grow the panel, shrink it again and move it upward before hiding it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnouncmentGame : MonoBehaviour
{
    public Transform anouncment;
    public Text textAnouncment;
    public ParticleSystem particleAnouncment;
    public string[] AnouncmentString;
    public AudioClip[] anounceSound;
    public void ShowAnouncment()
    {
        // Random.Range with ints excludes the upper bound, so index is 0 to Length-1. The same
        // index picks the sound, so anounceSound needs at least as many clips as AnouncmentString.
        // An empty string array makes the indexing throw.
        var index = Random.Range(0, AnouncmentString.Length);
        textAnouncment.text = AnouncmentString[index];
        SoundManager.Manager.EnvSound.PlayOneShot(anounceSound[index]);
        transform.DOKill();
        anouncment.gameObject.SetActive(true);
        transform.localScale = new Vector3(0, 0, 0);
        transform.localPosition = new Vector3(0, -200f, 0);
        particleAnouncment.Play();
        transform.DOScale(1, 0.5f).OnComplete(
            () =>
            {
                // Timeline: the panel grows from 0 to 1 over 0.5s, waits 1s, then shrinks over
                // 0.5s, ending at 2.0s. The upward move from y -200 to 200 takes 2.5s and
                // deactivates the panel when it finishes.
                anouncment.transform.DOScale(0, 0.5f).SetDelay(1f);
            }
            );
        transform.DOLocalMove(new Vector3(0, 200f), 2.5f).OnComplete(() =>
        {
            anouncment.gameObject.SetActive(false);
        });

    }
}
