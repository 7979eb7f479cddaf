/*
 * Drives background music and cleans up finished sound sources each frame. SetMusicType only
 * records the wanted type and starts a fade. Update fades the current track out, stops it, and
 * plays a new clip for that type once the source has stayed silent for more than three frames.
 * Music volume is recomputed every frame from the music toggle and volume options.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public class SAudio : SSingletonMono<SAudio>
{
    public enum Type
    {
        None,
        Menu,
        Day,
        Night
    }

    /////////////////////////////////////////////////////////////////////////////////////
    
    public static CSound Get(string id, string mod = "Solo")
    {
        return SModsManager.Inst.GetDesc<CSound>(id, mod);
    }

    public void SetMusicType(Type type)
    {
        // Dropping the fade value just below 1 starts the fade branch in Update; asking for the
        // same type again leaves the track alone.
        if (m_type != type)
        {
            m_type = type;
            m_fadeOutVolume -= 0.00001f;
        }
    }

    internal AudioSource CreateAudioSource(AudioClip clip)
    {
        // The new source is silent and looping, and it is not added to m_soundSources; the caller
        // sets its volume and plays it.
        AudioSource source = SMisc.CreateGameObject("Looped sound", transform).gameObject.AddComponent<AudioSource>();

        source.clip = clip;
        source.volume = 0;
        source.loop = true;

        return source;
    }

    public string GetMusic()
    {
        return m_source.clip != null ? (m_source.clip.name + " (" + m_source.time + "/" + m_source.clip.length + ")") : string.Empty;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    protected void Start()
    {
        m_source = GetComponent<AudioSource>();
    }

    protected void Update()
    {
        // Music fade-out.
        if (m_fadeOutVolume < 1 && m_type != Type.None)
        {
            // The fade runs at one unit per real second, so a full fade takes about a second. The
            // field starts at 0, so the first Update with a type set snaps it to 1 and stops the
            // source.
            m_fadeOutVolume -= G.m_deltaTimeReal * 1;
            if (m_fadeOutVolume <= 0)
            {
                m_fadeOutVolume = 1;
                m_source.Stop();
            }
            m_source.volume = m_fadeOutVolume * (SDataOptions.Music.Value ? 1 : 0) * SDataOptions.MusicVolume.Value;
        }
        else
        {
            m_source.volume = (SDataOptions.Music.Value ? 1 : 0) * SDataOptions.MusicVolume.Value;
        }

        // Detect loop.
        if (!m_source.isPlaying && m_fadeOutVolume == 1 && m_type != Type.None)
        {
            // Counts only while no fade runs; on the fourth silent frame in a row a new clip
            // starts.
            m_nbFramesNoMusic++;
        }
        else
        {
            m_nbFramesNoMusic = 0;
        }

        // Play a music.
        if (m_nbFramesNoMusic > 3)
        {
            if (m_type == Type.Menu)
            {
                // Menu music alternates: after the menu track a random day track plays, and after
                // anything else the menu track plays again.
                m_source.clip = m_source.clip == m_musicMenu ? m_musicsDay[UnityEngine.Random.Range(0, m_musicsDay.Length)] : m_musicMenu;
            }
            else if (m_type == Type.Day)
            {
                m_source.clip = m_musicsDay[UnityEngine.Random.Range(0, m_musicsDay.Length)];
            }
            else if (m_type == Type.Night)
            {
                m_source.clip = m_musicsNight[UnityEngine.Random.Range(0, m_musicsNight.Length)];
            }
            m_source.Play();
        }

        // Update.

        for (int i = 0; i < m_soundSources.Count; i++)
        {
            if (!m_soundSources[i].isPlaying)
            {
                // Entries are nulled here and removed after the loop so indices don't shift
                // mid-loop. A source added before it starts playing is destroyed on the next
                // Update.
                Destroy(m_soundSources[i].gameObject);
                m_soundSources[i] = null;
            }
        }
        m_soundSources.RemoveAll(x => x == null);

        List<CSound> descs = SModsManager.Inst.GetDescs<CSound>();
        for (int i = 0; i < descs.Count; i++)
        {
            descs[i].Update();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public AudioClip m_musicMenu;
    public AudioClip[] m_musicsDay;
    public AudioClip[] m_musicsNight;

    AudioSource m_source;
    public List<AudioSource> m_soundSources = new List<AudioSource>();

    Type m_type;
    float m_fadeOutVolume;
    int m_nbFramesNoMusic;
}
