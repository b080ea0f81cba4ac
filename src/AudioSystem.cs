/*
 * Plays music and ambient audio, switches mixer snapshots for normal play, slow motion and
 * silence, and keeps music and effects mute state in step with the saved options. Mute state lives
 * in two private flags that resetAudio reloads from UserData. After each snapshot transition the
 * mute check runs again, so a muted channel is set back to -100 and its button sprite is updated.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioSystem : MonoBehaviour
{
	public AudioMixer audioMixer;

	//Snapshots
	public AudioMixerSnapshot normalAudio;

	public AudioMixerSnapshot bulletTime;

	public AudioMixerSnapshot noMusic;

	//Audio Sources
	public AudioSource musicPlayer;

	public AudioSource sfxPlayer;

	public AudioClip[] playlist;

	public AudioSource ambientSound;


	private bool muteMusic;	
	
	private bool muteSFX;

	public Sprite[] audioButtons;
	public Image muteSFXButton;
	public Image muteMusicButton;

	void Start ()
	{
		resetAudio ();
	}

	public void PlayRandomMusic (TrackEnvironment environment)
	{
		// Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can be
		// picked; an empty playlist fails on the index.
		musicPlayer.clip = playlist[UnityEngine.Random.Range(0, playlist.Length)];
		musicPlayer.Play();

		// The path comes from the enum name, so Desert loads "Audio/Ambient/Track/Desert".
		ambientSound.clip = Resources.Load<AudioClip>("Audio/Ambient/Track/"+environment);
		ambientSound.Play();
	}

	public void PlayTutorialTrack()
	{
		// Fixed indices need a playlist of at least three clips.
		musicPlayer.clip = playlist[1];
		musicPlayer.Play();
	}

	public void PlayActionTrack()
	{
		musicPlayer.clip = playlist[2];
		musicPlayer.Play();
	}
		
	public void setMusicVol(float musicVolume)
	{
		audioMixer.SetFloat("MusicVolume", musicVolume);
	}
		
	public void setSfxVol(float sfxVolume)
	{
		// Both effects parameters get the same value, so the two effects volumes never drift
		// apart.
		audioMixer.SetFloat("SfxVolume", sfxVolume);
		audioMixer.SetFloat("SfxVolumeNoTimeScale", sfxVolume);
	}

	public void LowPass()
	{
		bulletTime.TransitionTo(.3f);

		if(muteSFX)
		{
			MuteSFXCheck();
		}

		if(muteMusic)
		{
			MuteMusicCheck();
		}
	}
		
	public void KillMusic(float time)
	{
		noMusic.TransitionTo(time);

		if(muteMusic)
		{
			MuteMusicCheck();
		}
	}

	public void resetAudio()
	{
		normalAudio.TransitionTo(.3f);

		muteMusic = UserData.OptionMusicMuted;
		muteSFX = UserData.OptionSFXMuted;

		if(muteSFX)
		{
			MuteSFXCheck();
		}

		if(muteMusic)
		{
			MuteMusicCheck();
		}

	}

	public void ToggleMusic()
	{
		
		muteMusic = !muteMusic;
		UserData.OptionMusicMuted = muteMusic;
		MuteMusicCheck();
		SetupAudioSession.singleton.Refresh ();

		if (muteMusic == false) 
		{
			// Unmuting music sets it to -7 and unmuting effects sets them to 0, because the mute
			// check only writes a volume when muting.
			setMusicVol (-7);
		}

		// Logs "mute_music_on" when the toggle has just muted music, and "mute_music_off"
		// otherwise.
		CustomAnalytics.singleton.LogEvent ("mute_music_"+(!muteMusic ? "off": "on"));
	}

	public void ToggleSFX()
	{
		muteSFX = !muteSFX;
		UserData.OptionSFXMuted = muteSFX;
		MuteSFXCheck();
		if (muteSFX == false) 
		{
			setSfxVol (0);
		}

		CustomAnalytics.singleton.LogEvent ("mute_sfx_"+(!muteSFX ? "off": "on"));
	}

	void MuteSFXCheck()
	{
		if(muteSFX)
		{
			setSfxVol(-100);
			if (muteSFXButton != null)
			{
				// audioButtons needs four sprites: 0 and 1 for effects unmuted and muted, 2 and 3
				// for music.
				muteSFXButton.sprite = audioButtons[1];
			}
		}
		else
		{
			if (muteSFXButton != null)
			{
				muteSFXButton.sprite = audioButtons[0];
			}
		}
	}

	void MuteMusicCheck()
	{
		if(muteMusic)
		{
			setMusicVol(-100);
			if (muteMusicButton != null)
			{
				muteMusicButton.sprite = audioButtons[3];
			}
		}
		else
		{
			if (muteMusicButton != null)
			{
				muteMusicButton.sprite = audioButtons[2];
			}
		}
	}
}
