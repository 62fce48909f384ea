/*
 * Plays a coin sound each time the particle system's live particle count drops, and limits how
 * often the sound repeats. It compares the count with the previous frame, plays one shot, then
 * waits a slice of the clip length. For example, a 0.8 s clip waits 0.05 to 0.075 s, so at most
 * about 16 sounds overlap per clip length.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(AudioSource))]
public class CoinRewardParticles : MonoBehaviour {
    private const int maxConsecutiveSounds = 16;
    private const float minRandomTimeFactor = 1f;
    private const float maxRandomTimeFactor = 1.5f;

    private ParticleSystem particleSystemComponent;
    private AudioSource audioSourceComponent;

    private void Awake() {
        particleSystemComponent = GetComponent<ParticleSystem>();
        audioSourceComponent = GetComponent<AudioSource>();
    }

    private void OnEnable() {
        StartCoroutine(PrepareToPlayCoinSounds());
    }

    private IEnumerator PrepareToPlayCoinSounds() {
        int lastParticlesCount = particleSystemComponent.particleCount;
        while (true) {
            if (particleSystemComponent.particleCount < lastParticlesCount) {
                audioSourceComponent.PlayOneShot(audioSourceComponent.clip);
                lastParticlesCount = particleSystemComponent.particleCount;
                // The count is recorded before this wait, so any drop during the wait still sounds
                // once afterwards.
                yield return new WaitForSeconds(audioSourceComponent.clip.length / maxConsecutiveSounds * Random.Range(minRandomTimeFactor, maxRandomTimeFactor));
            } else {
                lastParticlesCount = particleSystemComponent.particleCount;
                yield return null;
            }
        }
    }
}
