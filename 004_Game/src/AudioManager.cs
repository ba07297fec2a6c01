/*
 * Plays one-shot sound effects through GameMain's UI audio source. PlayAudio looks an ID up in the
 * Sound table and loads its asset asynchronously through ResourceMgr. It keeps the loaded resource
 * and clip, so asking again for the same ID replays the clip without loading. StopAudio and
 * Release free that resource and forget the ID.
 */
using UnityEngine;
using Game.Tables;

namespace Game
{
/// <summary>
/// 声音播放组件，单例
/// 包括背景音乐和音效
/// </summary>
public class AudioManager:Singleton<AudioManager>
{
    public AudioSource m_AudioSource;
    AudioClip m_PlayClip;
    int m_CurAudioID = -1;    
    ResourceSet.ResourceInfo resInfo;
    public AudioManager()
    {
    }

    public void PlayAudio(int resid)
    {
        if (resid == -1)
            return;
		if (!GameMain.singleton.audioOpen)
			return;
        SoundItem audio = TableMgr.singleton._Sound.GetItemByID(resid);
        if (audio == null)
        {
            MyLog.LogError.Invoke("sound not find id={0}", resid);
            return;
        }
        // The ID is recorded when the load is requested, not when it finishes, so a repeat call
        // with that ID takes the else branch and replays whatever m_PlayClip holds.
        if (m_CurAudioID != resid)
        {
            ResourceMgr.singleton.AddResourceAsync(audio.sound
                , (ResourceSet.ResourceInfo loadInfo)=> {
                if (loadInfo == null)
                {
                    MyLog.LogError.Invoke("ResourceMgr.singleton.AddResourceAsync loadInfo=null,path={0}", audio.sound);
                    return;
                }                
                // Release drops the previous clip and deletes its resource before the new one is
                // stored, so only one loaded sound is held at a time.
                Release();
                if (resInfo != null)
                    ResourceMgr.singleton.DeleteResource(resInfo);
                resInfo = loadInfo;
                m_PlayClip = loadInfo.GetResObject() as AudioClip;
                if (m_PlayClip != null)
                {
                    PlayAudio(m_PlayClip, audio.volume);
                }
                else
                {
                    MyLog.LogError.Invoke("ResourceMgr.singleton.AddResourceAsync loadInfo.GetResObject()=null,path={0}", audio.sound);
                }
            });
            m_CurAudioID = resid;
        }
        else
        {
            if (m_PlayClip != null)
            {
                PlayAudio(m_PlayClip, audio.volume);
            }
        }      
    }

    void PlayAudio(AudioClip audio,float fVolume)
    {
        if (!GameMain.singleton.audioOpen)
            return;
        if (audioSource != null)
        {
            // Final volume is the global sound volume times the table row's volume, for example
            // 0.5 times 0.8 gives 0.4. PlayOneShot lets repeated effects overlap.
            audioSource.PlayOneShot(audio, GameMain.singleton.soundVolume * fVolume);
        }
        
    }
    AudioSource audioSource 
    { 
        get
        {
            if (GameMain.singleton != null)
                return GameMain.singleton.uiAudioSource;
            return null;
        }        
    }

    public void StopAudio()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
        Release();
        // Resetting to -1 makes the next PlayAudio load again, even for the same ID.
        m_CurAudioID = -1;
    }

    void Release()
    {
        m_PlayClip = null;
        if (resInfo != null)
        {
            // Deletion is skipped when ResourceMgr.singleton is null, but the reference is still
            // cleared.
            if (ResourceMgr.singleton != null)
            {
                ResourceMgr.singleton.DeleteResource(resInfo);
            }
            resInfo = null;
        }
    }

    
}

}
