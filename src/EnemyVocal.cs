/*
 * Plays occasional voice lines for an enemy, one at a time. Each Play method picks a clip at
 * random, and a line that plays blocks further lines until its length plus half a second has
 * passed; Update clears the block. Most calls play nothing.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemyVocal : MonoBehaviour
{
    public AudioSource AudioPlayer;

    public AudioClip Ahhh;
    public AudioClip Uggh;
    public AudioClip FindAndDestroy;
    public AudioClip Neutralised;
    public AudioClip TargetLost;
    public AudioClip TargetMustBeEliminated;

    private float nextTimeToVocal = 0f;
    private bool isAudioPlaying = false;

    public float vocalRate = 1f;

    public void Update()
    {
        if (isAudioPlaying && (Time.time >= nextTimeToVocal))
        {
            isAudioPlaying = false;
        }
    }

    public void PlayTargetLost()
    {
        if (isAudioPlaying)
        {
            return;
        }

        float time = 0f;
        // Random.Range with int arguments excludes the upper bound, so rand runs from 1 to 99 and
        // 30 of those 99 values play the line.
        int rand = UnityEngine.Random.Range(1, 100);
        if (rand >= 0 && rand <= 30)
        {
            AudioPlayer.clip = this.TargetLost;
            time = TargetLost.length + 0.5f;

            isAudioPlaying = true;
            nextTimeToVocal = Time.time + time;
            AudioPlayer.Stop();
            AudioPlayer.Play();
        }
    }

    public void PlayFindAndDestroy()
    {
        if (isAudioPlaying)
        {
            return;
        }

        float time = 0f;
        // Values 1–10 pick FindAndDestroy and 11–20 pick TargetMustBeEliminated. The rand < 21
        // check then plays whichever clip was set, so 20 of 99 calls speak.
        int rand = UnityEngine.Random.Range(1, 100);
        if (rand >= 0 && rand <= 10)
        {
            AudioPlayer.clip = this.FindAndDestroy;
            time = FindAndDestroy.length + 0.5f;
        }

        if (rand > 10 && rand <= 20)
        {
            AudioPlayer.clip = this.TargetMustBeEliminated;
            time = TargetMustBeEliminated.length + 0.5f;
        }
        if (rand < 21)
        {
            isAudioPlaying = true;
            nextTimeToVocal = Time.time + time;

            AudioPlayer.Stop();
            AudioPlayer.Play();
        }
    }

    /// <summary>
    /// Uses the same odds as PlayFindAndDestroy, with the hit cries. The block lasts the clip
    /// length plus 0.5 s; for example, a 1.2 s clip blocks lines for 1.7 s.
    /// </summary>
    public void PlayEnemyHit()
    {
        if (isAudioPlaying)
        {
            return;
        }

        float time = 0f;
        int rand = UnityEngine.Random.Range(1, 100);
        if (rand >= 0 && rand <= 10)
        {
            AudioPlayer.clip = this.Ahhh;
            time = Ahhh.length + 0.5f;
        }

        if (rand > 10 && rand <= 20)
        {
            AudioPlayer.clip = this.Uggh;
            time = Uggh.length + 0.5f;
        }
        if (rand < 21)
        {
            isAudioPlaying = true;
            nextTimeToVocal = Time.time + time;

            AudioPlayer.Stop();
            AudioPlayer.Play();
        }
    }

}
