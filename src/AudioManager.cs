// Music and sound effects: volumes from S, the music's fades (coroutines) and its pitch, which rises as a player nears defeat.
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	static AudioManager instance;

	public AudioSource audioSourceMusic;
	public AudioSource audioSourceSound;

	public AudioClip clipTapButton;
	public AudioClip clipTapBonus;
	public AudioClip clipTapHammerAnvil;
	public AudioClip clipTapBurnout;
	public AudioClip clipTapHammerSwing;
	public AudioClip clipTapDiscardHeavymetal;
	public AudioClip clipTapWrongMove;
	public AudioClip clipCount;
	public AudioClip clipCountGO;

	float musicFade = 1f;
	IEnumerator fade;

	public static AudioManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;

				if(instance == null)
				{
					throw new UnityException("AudioManager not found");
				}
			}

			return instance;
		}
	}

	void Start()
	{
		audioSourceMusic.Play();
	}

	// The volume is read every frame, so a change of S.volumeMusic is heard at once.
	void Update()
	{
		audioSourceMusic.volume = S.volumeMusic * musicFade;
	}

	public void PlayAudio(AudioClip clip)
	{
		audioSourceSound.volume = S.volumeSound;
		audioSourceSound.PlayOneShot(clip);
	}

	public void AudioTapButton() { PlayAudio(clipTapButton); }
	public void AudioTapBonus() { PlayAudio(clipTapBonus); }
	public void AudioTapHammerAnvil() { PlayAudio(clipTapHammerAnvil); }
	public void AudioTapBurnout() { PlayAudio(clipTapBurnout); }
	public void AudioTapHammerSwing() { PlayAudio(clipTapHammerSwing); }
	public void AudioTapDiscardHeavymetal() { PlayAudio(clipTapDiscardHeavymetal); }
	public void AudioTapWrongMove() { PlayAudio(clipTapWrongMove); }
	public void AudioCount() { PlayAudio(clipCount); }
	public void AudioCountGO() { PlayAudio(clipCountGO); }

	// value: 0.5 or more is a safe lead (normal pitch), 0 is the edge of defeat (fastest).
	public void SetMusicPitch(float value)
	{
		audioSourceMusic.pitch = 1f + 0.3f * Mathf.Max(0f, 1f - value * 2f);
	}

	public void ResetMusicPitch()
	{
		audioSourceMusic.pitch = 1f;
	}

	public void FadeOutMusicVolume()
	{
		FadeMusic(0.25f);
	}

	public void FadeInMusicVolume()
	{
		FadeMusic(1f);
	}

	void FadeMusic(float target)
	{
		if(fade != null)
			StopCoroutine(fade);
		fade = IEFadeMusic(target);
		StartCoroutine(fade);
	}

	IEnumerator IEFadeMusic(float target)
	{
		while(musicFade != target)
		{
			float step = Time.deltaTime * 2f;
			musicFade = musicFade < target ? Mathf.Min(musicFade + step, target) : Mathf.Max(musicFade - step, target);
			yield return null;
		}
	}
}
