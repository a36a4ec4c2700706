/*
 * What an ItemAudioSource plays: the sound id, its clip (null when the sound has no clip in
 * Resources/Sounds), whether it loops and whether it is a background (music) sound.
 */
using System;
using UnityEngine;

[Serializable]
public class DataSound
{
	public string soundID;
	public AudioClip sound;
	public bool loop;
	public bool background;
}
