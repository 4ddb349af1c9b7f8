/*
 * In Awake it builds one looping music source and one source per sound clip, muted according to
 * the saved music and sound switches; Start then passes both switches to UIManager. A music change
 * runs as a coroutine that fades the current clip out, swaps the clip and fades the new one in,
 * and starting another change stops the one in progress. Music and SoundFX values are used as
 * indexes into the clip arrays, so clip order must follow those enums. Toggling a switch flips the
 * flag, mutes or unmutes its sources, saves it as 1 or 0 and updates UIManager.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. The music and sound switches are saved, mute what they
/// name and are shown through UIManager.
/// </summary>
public class AudioManager : MonoBehaviour {
    public AudioClip[] musicClips; //by Music
    public AudioClip[] soundFxClips; //by SoundFX
    public float crossfadeDuration = 1.0f;
    public AudioSource musicSource;
    public AudioSource[] soundFxSources;
    private bool music = true;
    private bool sounds = true;

    void Awake () {
        music = Manager.instance.storageManager.LoadInt("settingsMusic", 1) == 1;
        sounds = Manager.instance.storageManager.LoadInt("settingsSounds", 1) == 1;

        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.mute = !music;
        soundFxSources = new AudioSource[soundFxClips.Length];
        for (int i = 0; i < soundFxClips.Length; i++) {
            soundFxSources[i] = gameObject.AddComponent<AudioSource>();
            soundFxSources[i].clip = soundFxClips[i];
            // Only the PowerupRoulette source loops; it plays until StopSoundFx or
            // StopGlobalSoundFX stops it.
            soundFxSources[i].loop = i == (int)SoundFX.PowerupRoulette;
            soundFxSources[i].mute = !sounds;
        }
    }

    void Start () {
        Manager.instance.uiManager.SetMusic(music);
        Manager.instance.uiManager.SetSounds(sounds);
    }

    public void PlayMusic (Music _music, float _fadeInDuration) {
        StopAllCoroutines();
        StartCoroutine(FadeToMusic(musicClips[(int)_music], 0, _fadeInDuration));
    }

    public void CrossfadeMusic (Music _music) {
        StopAllCoroutines();
        // The crossfade splits crossfadeDuration evenly: with the default 1, that is a 0.5 s
        // fade-out then a 0.5 s fade-in; PlayMusic skips the fade-out.
        StartCoroutine(FadeToMusic(musicClips[(int)_music], crossfadeDuration / 2, crossfadeDuration / 2));
    }

    IEnumerator FadeToMusic (AudioClip _clip, float _fadeOutDuration, float _fadeInDuration) {
        // A zero duration skips its loop, so the clip swaps at once, and the final volume of 1
        // still applies.
        for (float time = 0; time < _fadeOutDuration; time += Time.deltaTime) {
            musicSource.volume = 1 - time / _fadeOutDuration;
            yield return null;
        }
        musicSource.clip = _clip;
        musicSource.Play();
        for (float time = 0; time < _fadeInDuration; time += Time.deltaTime) {
            musicSource.volume = time / _fadeInDuration;
            yield return null;
        }
        musicSource.volume = 1;
    }

    public void PlaySoundFx (SoundFX _soundFx) {
        soundFxSources[(int)_soundFx].Play();
    }

    public void StopSoundFx (SoundFX _soundFx) {
        soundFxSources[(int)_soundFx].Stop();
    }

    public void StopGlobalSoundFX () {
        foreach (AudioSource source in soundFxSources)
            source.Stop();
    }

    public bool GetMusic () {
        return music;
    }

    public void ToggleMusic () {
        music = !music;
        musicSource.mute = !music;
        Manager.instance.storageManager.SaveInt("settingsMusic", music ? 1 : 0);
        Manager.instance.uiManager.SetMusic(music);
    }

    public bool GetSounds () {
        return sounds;
    }

    public void ToggleSounds () {
        sounds = !sounds;
        foreach (AudioSource source in soundFxSources)
            source.mute = !sounds;
        Manager.instance.storageManager.SaveInt("settingsSounds", sounds ? 1 : 0);
        Manager.instance.uiManager.SetSounds(sounds);
    }
}
