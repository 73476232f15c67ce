/*
 * Plays a video clip, loaded by address through Addressables, onto a RawImage. Init caches the
 * VideoPlayer and the RawImage that UnityHelper finds under the name "RawImage", and must run
 * first. Play starts the asynchronous load; its completion callback assigns the clip, releases the
 * previously held clip handle and starts playback. Update copies the player's texture to the
 * RawImage every frame and clears m_IsPlay once the last frame is reached. StopPlay stops
 * playback, and PauseThis toggles between pause and play.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UIFrame;
/// <summary>
/// 视频播放管理器 用来播放引导视频
/// </summary>
public class VedioPlayerMgr : MonoBehaviour
{
    private VideoPlayer m_VideoPlayer;
    public RawImage m_RawImage;
    /// <summary>
    /// True while playback is treated as running; BeginPlay skips restarting when it is set, and
    /// PauseThis uses it to choose between pause and resume.
    /// </summary>
    private bool m_IsPlay;
    private AsyncOperationHandle<VideoClip> m_ClipHandle;

    public void Init()
    {
        m_VideoPlayer = GetComponent<VideoPlayer>();
        m_RawImage = UnityHelper.GetComponent<RawImage>(this.gameObject, "RawImage");
        m_IsPlay = false;
    }

    /// <summary>
    /// 播放
    /// </summary>
    /// <param name="movieName"></param>
    public void Play(string movieName)
    {
        Addressables.LoadAssetAsync<VideoClip>(movieName).Completed += OnLoadResouceComplete;

        Debug.Log("引导视频开始下载   " + movieName);
    }

    void Update()
    {
        PlayMovie();
    }

    private void PlayMovie()
    {
        m_RawImage.texture = m_VideoPlayer.texture;
        // The end is detected when the current frame equals frameCount, which is cast to long
        // because frame is a long and frameCount an unsigned long.
        if (m_IsPlay && m_VideoPlayer.frame == (long)m_VideoPlayer.frameCount)
        {
            Debug.Log("视频播放完毕动作！");
            m_IsPlay = false;
        }
    }

    private void OnLoadResouceComplete(AsyncOperationHandle<VideoClip> handle)
    {
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            Debug.Log("引导视频下载完成   " + handle.DebugName);
            m_VideoPlayer.clip = handle.Result;
            // The clip it replaces is no longer played, so its load is released.
            if (m_ClipHandle.IsValid())
                Addressables.Release(m_ClipHandle);
            m_ClipHandle = handle;
            BeginPlay();
        }
        else
        {
            Debug.Log("引导视频下载失败  " + handle.DebugName);
        }
    }

    private void BeginPlay()
    {
        if (!m_IsPlay)
        {
            Debug.Log("开始播放引导视频 m_IsPlay == false ");
            m_VideoPlayer.frame = 0;
            m_VideoPlayer.Play();
            m_IsPlay = true;
        }
        else
        {
            Debug.Log("开始播放引导视频 m_IsPlay == true ");
        }
    }

    public void StopPlay()
    {
        if (m_IsPlay)
        {
            m_VideoPlayer.Stop();
            m_IsPlay = false;
        }
    }

    public void PauseThis()
    {
        if (m_IsPlay)
        {
            m_VideoPlayer.Pause();
            m_IsPlay = false;
        }
        else
        {
            m_VideoPlayer.Play();
            m_IsPlay = true;
        }
    }
}
