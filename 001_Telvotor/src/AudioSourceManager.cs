/*
 * Holds one sound object's AudioSource and destroys that object, either at once or 0.1 s after its
 * clip ends, also dropping it from Audio's effect list.
 */
using UnityEngine;

public class AudioSourceManager : MonoBehaviour
{
    public AudioSource source;
    public void DestroyWhenClipFinished()
    {
        Invoke("DestroyMe", source.clip.length + 0.1f);
    }
    public void DestroyMe()
    {
        Audio.instance.sounds.Remove(this);
        Destroy(this.gameObject);
    }
}
