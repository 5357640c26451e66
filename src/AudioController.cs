using UnityEngine;

// Music on its own source, fading in and out; sounds on the given object's source or on soundSource.
public class AudioController : MonoBehaviour {

    public AudioSource musicSource;
    public AudioSource soundSource;
    public float musicVolume = 1f;
    // Volume change per second of real time while fading.
    public float fadeSpeed = 2f;

    private float musicTargetVolume;

    void Start() {
        musicTargetVolume = musicVolume;
        musicSource.mute = !SaveManager.playersDataSave.MusicOn;
        soundSource.mute = !SaveManager.playersDataSave.SoundOn;
        musicSource.Play();
    }

    void Update() {
        musicSource.volume = Mathf.MoveTowards(musicSource.volume, musicTargetVolume, fadeSpeed * Time.unscaledDeltaTime);
    }

    public void FadeOutMusic() {
        musicTargetVolume = 0f;
    }

    public void FadeInMusic() {
        musicTargetVolume = musicVolume;
    }

    // go null: the controller's own sound source. oneShot false replaces the source's clip.
    public void playAudio(GameObject go, AudioClip clip, bool oneShot) {
        if (!SaveManager.playersDataSave.SoundOn) {
            return;
        }
        AudioSource source = getSource(go);
        if (oneShot) {
            source.PlayOneShot(clip);
        } else {
            source.clip = clip;
            source.Play();
        }
    }

    public void stopSound(GameObject go) {
        getSource(go).Stop();
    }

    private AudioSource getSource(GameObject go) {
        if (go == null) {
            return soundSource;
        }
        AudioSource source = go.GetComponent<AudioSource>();
        return source != null ? source : go.AddComponent<AudioSource>();
    }

    public void TurnOnSounds() {
        soundSource.mute = false;
    }

    public void TurnOffSounds() {
        soundSource.mute = true;
    }

    public void TurnOnMusic() {
        musicSource.mute = false;
    }

    public void TurnOffMusic() {
        musicSource.mute = true;
    }
}
