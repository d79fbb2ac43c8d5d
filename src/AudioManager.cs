/*
 * Plays sounds by id from a fixed pool of AudioSources. Each source sits on its own child object
 * that also carries an AudioFalow. Awake builds the pool and the id table, reads the saved
 * volumes, and publishes Play and the two volume setters through static delegates, so callers must
 * not use them before Awake has run. Each played sound remembers its group and requested volume. A
 * later volume change then rescales only that group's sources and saves the new value to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public delegate AudioSource PlayAudioHandler (Transform transf,string id,float volume);
public delegate void VolumeAudioHandler (float volume);

public enum AudioType { FX, Music }

/// <summary>
/// One playable sound, filled in the scene: the id that PLAY takes, its clip and its volume group.
/// </summary>
[System.Serializable]
public class AudioManagerClip {
	public string id;
	public AudioClip clip;
	public AudioType audioType;
}

/// <summary>
/// A pooled source with what it is playing now: its group, and the volume asked for before the
/// group's volume scales it.
/// </summary>
public class MyAudioSource {
	public AudioSource source;
	public AudioFalow audioFalow;
	public AudioType audioType;
	public float baseVolume;
}

public class AudioManager : MonoBehaviour {

	public AudioManagerClip[] audioClips;
	public int bufferSize = 12;

	private Hashtable audioIDsHash;
	private MyAudioSource[] audioSources;
	
	public static PlayAudioHandler PLAY;
	public static VolumeAudioHandler SET_FX_VOLUME;
	public static VolumeAudioHandler SET_MUSIC_VOLUME;	

	/// <summary>
	/// Ring index where the next search for a free source starts; it is left on the last source
	/// used.
	/// </summary>
	private int currentAudio; 
	
	private float FXvolume;
	public static float musicVolume;

	void Awake()
	{
		audioSources = new MyAudioSource[bufferSize];
		
		for(int i=0; i<bufferSize; i++ ){
			GameObject obj = new GameObject("audioSource" + i);
			obj.transform.parent = transform;
			obj.AddComponent<AudioSource>();
			obj.AddComponent<AudioFalow>();
			
			audioSources[i] = new MyAudioSource();
			audioSources[i].source = obj.GetComponent<AudioSource>();
			audioSources[i].source.loop = false;
			audioSources[i].source.playOnAwake = false;
			audioSources[i].source.rolloffMode = AudioRolloffMode.Linear;
			
			audioSources[i].audioFalow = obj.GetComponent<AudioFalow>();
		}

		audioIDsHash = new Hashtable();
				
		for(int i=0; i<audioClips.Length; i++){
			// Hashtable.Add throws on a duplicate id, so every id in audioClips must be distinct.
			audioIDsHash.Add(audioClips[i].id, audioClips[i]);
		}

		PLAY = Play;
		
		SET_FX_VOLUME = SetVolume;
		SET_MUSIC_VOLUME = SetMusicVolume;
		
	
		
		FXvolume = PlayerPrefs.GetFloat("FXvolume", 1);
		musicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
	
		
	}
	
	void SetVolume(float volume){
		FXvolume = volume;
		
		PlayerPrefs.SetFloat("FXvolume", FXvolume);
		
		// Only sources whose last sound was FX are rescaled; for example, baseVolume 0.3 with FX
		// volume 1 becomes 0.3.
		for(int i=0; i<bufferSize;i++) {
			if (audioSources[i].audioType == AudioType.FX)
				audioSources[i].source.volume = audioSources[i].baseVolume * FXvolume;
				}
		
	}
	
	void SetMusicVolume(float volume){
		musicVolume = volume;
		
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		
		for(int i=0; i<bufferSize;i++) {
			if (audioSources[i].audioType == AudioType.Music)
				audioSources[i].source.volume = audioSources[i].baseVolume * musicVolume;
				}
		
	}
	
	AudioSource Play(Transform transf, string id, float volume){

		// The first pass walks the ring from currentAudio to the first source that is not playing;
		// setting i past bufferSize ends the loop with currentAudio still on that source.
		bool found = false;
		
		for(int i=0; i<bufferSize; i++){
			if (!audioSources[currentAudio].source.isPlaying){
				found = true;
				i=100000;
				
			}else{
				currentAudio ++;
				
				if (currentAudio == bufferSize){
					currentAudio = 0;
				}
			}
		}
		
		if (!found){
			// If every source is busy, this pass stops at the first source that is idle or not
			// looping, skipping any source a caller set to loop. If all of them loop, currentAudio
			// returns to its starting point and that source is cut off.
			for(int i=0; i<bufferSize; i++){
				if (!audioSources[currentAudio].source.isPlaying || !audioSources[currentAudio].source.loop){
					i=100000;
					
				}else{
					currentAudio ++;
					
					if (currentAudio == bufferSize){
						currentAudio = 0;
					}
				}
			}
		}

		
		if (transf != null){
			audioSources[currentAudio].source.transform.position = transf.position;
		}

		// The target is set even when transf is null, which clears whatever target the source had
		// before.
		audioSources[currentAudio].audioFalow.target = transf;

		// The id must match an entry in audioClips.
		AudioManagerClip mac = (AudioManagerClip) audioIDsHash[id];
		
		audioSources[currentAudio].source.clip = mac.clip;
		
		audioSources[currentAudio].audioType = mac.audioType;
		
		// The unscaled volume is kept so the setters can rescale it later; for example, 0.3 with
		// FX volume 0.5 plays at 0.15, and raising FX volume to 1 brings it to 0.3.
		audioSources[currentAudio].baseVolume = volume; 
		
		switch(mac.audioType){
			case AudioType.FX:
				audioSources[currentAudio].source.volume = volume * FXvolume;
				break;
				
			case AudioType.Music:
				audioSources[currentAudio].source.volume = volume * musicVolume;
				break;
		}

		// Pitch and loop are reset because an earlier caller may have changed them on the returned
		// source.
		audioSources[currentAudio].source.pitch = 1f;
		audioSources[currentAudio].source.loop = false;
		
		audioSources[currentAudio].source.Play();
		
		return audioSources[currentAudio].source;
	}
}
