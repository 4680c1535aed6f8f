/*
 * Plays sounds from the sound table: Bgm entries replace the clip on one looping source, and other
 * entries take a source from a pool of five effect sources. Taking a source moves it to the busy
 * list; Update moves each source that has stopped back to the free list. A key played twice at the
 * same frame time plays once.
 */
using System.Collections.Generic;
using UnityEngine;
public class SoundMgr : DontDestroySingleton<SoundMgr>
{
	private float _lastSoundPlayTime;

	private AudioSource _bgmSource;

	private List<AudioSource> _freeEffectSoundGameObjs = new List<AudioSource>();

	private List<AudioSource> _busyEffectSoundGameObjs = new List<AudioSource>();

	private List<string> _lastPlaySoundDataIdList = new List<string>();

	protected override void SingletonAwaked()
	{
		base.SingletonAwaked();
		_bgmSource = base.gameObject.AddComponent<AudioSource>();
		_bgmSource.loop = true;
		// Five pooled sources cap overlapping effects at five; when all are busy PlaySound drops
		// the sound.
		for (int i = 0; i < 5; i++)
		{
			_freeEffectSoundGameObjs.Add(base.gameObject.AddComponent<AudioSource>());
		}
	}

	private void Update()
	{
		int count = _busyEffectSoundGameObjs.Count;
		if (count == 0)
		{
			return;
		}
		// Walks backward so RemoveAt does not skip the next entry.
		for (int i = count - 1; i >= 0; i--)
		{
			AudioSource audioSource = _busyEffectSoundGameObjs[i];
			if (!audioSource.isPlaying)
			{
				_busyEffectSoundGameObjs.RemoveAt(i);
				_freeEffectSoundGameObjs.Add(audioSource);
			}
		}
	}

	public static void PlayClickSound()
	{
		SoundMgr.Instance.PlaySound("click");
	}

	public void PlaySound(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return;
		}
		Res.Sound data = ResourceMgr.Instance.soundLoader.GetData(key);
		AudioClip audioClip = (AudioClip)ResourceMgr.Load(data._path);
		if (data._type == SoundType.Bgm)
		{
			_bgmSource.volume = data._volume;
			_bgmSource.clip = audioClip;
			_bgmSource.Play();
		}
		else
		{
			// The key list holds only keys played at the current Time.time; a new time clears it,
			// so a key repeated later plays again.
			if (_lastSoundPlayTime != Time.time)
			{
				_lastSoundPlayTime = Time.time;
				_lastPlaySoundDataIdList.Clear();
			}
			else if (_lastPlaySoundDataIdList.Contains(key))
			{
				UnityEngine.Debug.Log("The sound was played at the same time. " + key);
				return;
			}
			AudioSource freeAudioSource = GetFreeAudioSource();
			if (freeAudioSource == null)
			{
				return;
			}
			freeAudioSource.volume = data._volume;
			freeAudioSource.ignoreListenerVolume = true;
			freeAudioSource.Stop();
			freeAudioSource.clip = audioClip;
			freeAudioSource.loop = false;
			freeAudioSource.playOnAwake = false;
			_lastPlaySoundDataIdList.Add(key);
			freeAudioSource.Play();
		}
	}

	private AudioSource GetFreeAudioSource()
	{
		AudioSource result = null;
		if (_freeEffectSoundGameObjs.Count > 0)
		{
			result = _freeEffectSoundGameObjs[0];
			_busyEffectSoundGameObjs.Add(result);
			_freeEffectSoundGameObjs.RemoveAt(0);
		}
		return result;
	}

	public void SetBgmMute(bool mute)
	{
		_bgmSource.mute = mute;
	}

	/// <summary>
	/// Mutes the pooled sources in both lists; they are never replaced, so the setting persists.
	/// </summary>
	public void SetSeMute(bool mute)
	{
		for (int i = 0; i < _freeEffectSoundGameObjs.Count; i++)
		{
			_freeEffectSoundGameObjs[i].mute = mute;
		}
		for (int i = 0; i < _busyEffectSoundGameObjs.Count; i++)
		{
			_busyEffectSoundGameObjs[i].mute = mute;
		}
	}
}
