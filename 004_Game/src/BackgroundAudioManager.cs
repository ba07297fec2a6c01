/*
 * Plays a single looping background track on GameMain's background audio source. PlaySound(int)
 * resolves a Sound table ID, loads the asset asynchronously and starts it, keeping the loaded
 * resource until a later load replaces it. PlaySound(AudioClip, float) does the actual start and
 * remembers the row's volume. The constructor hooks GameMain's volume-change event so the source
 * follows the global setting, so GameMain.singleton must exist when this singleton is first used.
 */
using UnityEngine;
using Game.Tables;

namespace Game
{
/// <summary>
/// 背景声音播放组件，单例
/// 只播放单独的背景声音
/// </summary>
public class BackgroundAudioManager : Singleton<BackgroundAudioManager>
{
    AudioClip m_PlayClip;
    int m_CurAudioID = -1;
    float m_CurVolume = 1;
    ResourceSet.ResourceInfo resInfo;
    public BackgroundAudioManager()
    {
        GameMain.singleton.AddChangeVolumeEvent((float old, float _new) =>
        {
            // The new source volume is the stored row volume times the new global volume, e.g. 0.5
            // times 0.6 gives 0.3.
            Singleton<BackgroundAudioManager>.singleton.soundSource.volume = Singleton<BackgroundAudioManager>.singleton.m_CurVolume* _new ;
        });
    }
    /// <summary>
    /// 背景声音音源组件
    /// </summary>
    AudioSource soundSource
    {
        get
        {
            return GameMain.singleton.backgroundAudioSource;
        }
        
    }
    /// <summary>
    /// 播放背景声音
    /// </summary>
    /// <param name="resid">声音ID，对应TableSound表</param>
    public void PlaySound(int resid)
    {
        if (resid == -1)
            return;
        if (!GameMain.singleton.soundOpen)
            return;
        SoundItem audio = TableMgr.singleton._Sound.GetItemByID(resid);
        if (audio == null)
        {
            MyLog.LogError.Invoke("not find sound id={0}", resid);
            return;
        }
        //同一背景声音不重复播放
        if (m_CurAudioID != resid)
        {
            ResourceMgr.singleton.AddResourceAsync(audio.sound
                , (ResourceSet.ResourceInfo loadInfo)=>
                {
                    // A null load result is ignored silently, leaving the previous track and
                    // resource in place.
                    if (loadInfo == null)
                        return;
                    if (resInfo != null)
                        ResourceMgr.singleton.DeleteResource(resInfo);
                    resInfo = loadInfo;
                    m_PlayClip = loadInfo.GetResObject() as AudioClip;
                    if (m_PlayClip != null)
                    {
                        PlaySound(m_PlayClip, audio.volume);
                    }
                    else
                    {
                        MyLog.LogError.Invoke("ResourceMgr.singleton.AddResourceAsync  loadInfo.GetResObject()==null,path={0}", audio.sound);
                    }
                });
            m_CurAudioID = resid;
        }
        else
        {
            if (m_PlayClip != null)
            {
                PlaySound(m_PlayClip, audio.volume);
            }
        }
    }
    /// <summary>
    /// 播放背景声音
    /// </summary>
    /// <param name="audio">AudioClip声音</param>
    /// <param name="fVolume">音量</param>
    public void PlaySound(AudioClip audio, float fVolume)
    {
        if (!GameMain.singleton.soundOpen)
            return;
        soundSource.clip = audio;
        // m_CurVolume is kept so the volume-change handler can rescale this track later.
        m_CurVolume = fVolume;
        soundSource.loop = true;
        soundSource.volume = GameMain.singleton.soundVolume * fVolume;

        if (!GameMain.singleton.soundOpen)
            return;
        // Stopping before Play restarts the clip from its beginning even if it was already
        // playing.
        soundSource.Stop();
        soundSource.pitch = 1f;
        soundSource.Play();
    }

    public void StopSound()
    {
        if (soundSource != null)
        {
            soundSource.Stop();
        }
        // Only the ID is reset here; the clip and loaded resource stay held until the next load's
        // callback deletes the resource, and the next PlaySound(int) loads again even for the same
        // ID.
        m_CurAudioID = -1;
    }

    public void PlaySound()
    {
        if (!GameMain.singleton.soundOpen)
            return;
        if (soundSource != null)
        {
            // Plays whatever clip is already assigned to the source, as the last
            // PlaySound(AudioClip, float) left it.
            soundSource.Play();
        }
    }
}
}
