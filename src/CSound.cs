using UnityEngine;

/// <summary>
/// Sound descriptor created by the mods' Lua (Create("CSound"), then its fields are set):
/// m_clipName is the clip under Resources/Sounds, m_volume its volume, m_range the distance from
/// the view centre at which it can no longer be heard.
/// A loop is kept alive by calling PlayLoop every frame; Update fades it out once the calls stop.
/// </summary>
public class CSound : CDesc
{
    public string m_clipName;
    public float m_volume = 1;
    public float m_range = 40;

    CAssetAudioClip m_clip;
    AudioSource m_loopSource;
    float m_loopVolume;
    int m_loopFrame = -1;

    public override void Init()
    {
        base.Init();
        m_clip = new CAssetAudioClip(m_clipName);
    }

    float GetVolume(Vector2 pos, float volume)
    {
        // Fades linearly with the distance to the centre of the view.
        float dist = (pos - (G.m_camMin + G.m_camMax) * 0.5f).magnitude;
        float options = SDataOptions.Sound.Value ? SDataOptions.SoundVolume.Value : 0;
        return volume * m_volume * options * Mathf.Clamp01(1 - dist / m_range);
    }

    public void Play(Vector2 pos, float volume = 1)
    {
        float v = GetVolume(pos, volume);
        if (v <= 0)
            return;
        AudioSource source = SMisc.CreateGameObject("Sound " + m_id, SAudio.Inst.transform).gameObject.AddComponent<AudioSource>();
        source.clip = m_clip.AudioClip;
        source.volume = v;
        source.Play();
        SAudio.Inst.m_soundSources.Add(source);
    }

    public void PlayLoop(Vector2 pos, float volume = 1)
    {
        if (m_loopSource == null)
            m_loopSource = SAudio.Inst.CreateAudioSource(m_clip.AudioClip);
        // Several callers in one frame keep the loudest.
        m_loopVolume = m_loopFrame == Time.frameCount ? Mathf.Max(m_loopVolume, GetVolume(pos, volume)) : GetVolume(pos, volume);
        m_loopFrame = Time.frameCount;
        if (!m_loopSource.isPlaying)
            m_loopSource.Play();
    }

    public void Update()
    {
        if (m_loopSource == null)
            return;
        // Not played this frame or the last one: fade out in 0.2 s, then stop.
        if (Time.frameCount > m_loopFrame + 1)
            m_loopVolume = Mathf.MoveTowards(m_loopVolume, 0, G.m_deltaTimeReal * 5);
        m_loopSource.volume = m_loopVolume;
        if (m_loopVolume <= 0 && m_loopSource.isPlaying)
            m_loopSource.Stop();
    }
}
