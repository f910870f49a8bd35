/*
 * A persistent background music player that cross-fades on one AudioSource: it fades the current
 * looping clip out, then fades the chosen clip from bgms in, while Stop only fades out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
    static MusicManager _instance;
    public static MusicManager instance { get { return _instance; } }

    public List<AudioClip> bgms;

    /// <summary>
    /// Taken from the same GameObject in Awake; Play and Stop both need it.
    /// </summary>
    AudioSource _audioSrc;

    void Awake()
    {

        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);

        _audioSrc = GetComponent<AudioSource>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Play(int index)
    {
        // Indexes at or past the end of the list are ignored.
        if (index >= bgms.Count)
        { return; }

        StartCoroutine(SwitchBGM(bgms[index]));
    }

    public void Stop()
    {
        StartCoroutine(StopBGM());
    }

    private IEnumerator SwitchBGM(AudioClip clip)
    {
        var timer = 0f;

        if (_audioSrc.isPlaying)
        {
            while (_audioSrc.volume > 0)
            {
                // timer grows by 0.5 per second, so each fade takes about two seconds. Lerp clamps
                // its third argument to 0..1, so volume ends at exactly 0 or 1 and the loop exits.
                _audioSrc.volume = Mathf.Lerp(1, 0, timer);
                timer += 0.5f * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            _audioSrc.Stop();
        }

        // Set to 0 even when nothing was playing, so the new clip always fades in from silence.
        _audioSrc.volume = 0;
        _audioSrc.clip = clip;
        _audioSrc.loop = true;
        _audioSrc.Play();

        timer = 0;
        while (_audioSrc.volume < 1)
        {
            _audioSrc.volume = Mathf.Lerp(0f, 1, timer);
            timer += 0.5f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator StopBGM()
    {
        var timer = 0f;

        if (_audioSrc.isPlaying)
        {
            while (_audioSrc.volume > 0)
            {
                _audioSrc.volume = Mathf.Lerp(1, 0, timer);
                timer += 0.5f * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            _audioSrc.Stop();
        }

        _audioSrc.volume = 0;
    }
}
