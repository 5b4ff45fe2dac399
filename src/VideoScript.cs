/*
 * Plays a wrap-around playlist of clips on one VideoPlayer, starting with the first clip; Next and
 * Back need a non-empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoScript : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public List<VideoClip> audioClipList;
    private int index = 0;
    private void Start()
    {
        videoPlayer.clip = audioClipList[index];
        videoPlayer.Play();
    }

    public void Next()
    {
        // Next past the last clip wraps to index 0: with three clips, index 2 goes to 0.
        if(audioClipList.Count-1 > index)
        {
            index += 1;
            videoPlayer.clip = audioClipList[index];
            videoPlayer.Play();
        }
        else
        {
            index = 0;
            videoPlayer.clip = audioClipList[index];
            videoPlayer.Play();
        }
    }

    public void Back()
    {
        // Back from index 0 wraps to the last clip, e.g. index 2 of three.
        if(index == 0)
        {
            index = audioClipList.Count - 1;
            videoPlayer.clip = audioClipList[index];
            videoPlayer.Play();
        }
        else
        {
            index -= 1;
            videoPlayer.clip = audioClipList[index];
            videoPlayer.Play();
        }
    }
    
}
