using UnityEngine;

/// <summary>
/// Plays the menu or the game music on the main camera's AudioSource, silent while music is
/// switched off in the settings.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MuteMusic : MonoBehaviour {
    public AudioClip menuMusic;
    public AudioClip gameMusic;

    public void switchGameMode(bool toMenu) {
        var clip = toMenu ? menuMusic : gameMusic;
        // The same music keeps playing on without restarting.
        if (audio.clip == clip && audio.isPlaying) return;
        audio.clip = clip;
        audio.Play();
    }

    void Update() {
        audio.mute = !GeneralInfo.musicOn;
    }
}
