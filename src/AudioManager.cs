/*
 * Plays sounds by name from the Resources "Audio/" folder through static methods that forward to
 * the one instance stored in Awake, so no static call works before Awake has run. One-shot sounds
 * rotate through a pool of 2D sources: the existing AudioSource components, or eight added ones.
 * Positional sounds rotate through five child objects with linear falloff. Music loops on a
 * separate source.
 */
using UnityEngine;
 


public class AudioManager : MonoBehaviour {
	private static AudioManager instance;
	private AudioSource[] sources;
	int currentSource=0;
	GameObject[] sources3D;
	int current3DSource=0;
	AudioSource musicSource;
	public string music;
	public float musicVolume=0.8f;
	void Awake(){
		instance=this;
		sources = GetComponents<AudioSource>();
		// GetComponents returns an empty array rather than null when there are none, so the Length
		// check is what triggers the fallback pool.
		if(sources == null || sources.Length==0){
			var listCount=8;
			sources = new AudioSource[listCount];
			for(int i=0;i<listCount;i++){
				sources[i]=gameObject.AddComponent<AudioSource>();
			}
		}
		musicSource=gameObject.AddComponent<AudioSource>();
		musicSource.volume=musicVolume;
		musicSource.loop=true;
		Add3DSources();
	}
	void Add3DSources(){
		var listCount=5;
		sources3D = new GameObject[listCount];
		for(int i=0;i<listCount;i++){
			var g =new GameObject("3D audio");
			var s=g.AddComponent<AudioSource>();
			s.rolloffMode=AudioRolloffMode.Linear;
			s.maxDistance=60;
			g.transform.parent=transform;
			sources3D[i]=g;
		}
	}
	// Use this for initialization
	void Start () {
	}
	void PlayClip(string clipName,AudioSource source){
		var clip=Resources.Load("Audio/"+ clipName) as AudioClip;
		source.clip=clip;
		source.Play();
	}
	void PlayAndForget(string clipName,float pitch=1f){
		var source = sources[currentSource];
		// Round-robin: with eight sources, index 7 wraps to 0, so the ninth call reuses the first
		// source and restarts it even if it is still playing.
		currentSource = (currentSource+1) % sources.Length;
		source.pitch=pitch;
		PlayClip(clipName,source);
	}
	void PlayMusic(string clipName){
		PlayClip(clipName,musicSource);
	}
	public static void Play(string clipName,float pitch){
		instance.PlayAndForget(clipName,pitch);
	}
	public static void Play(string clipName,bool music=false){
		if(music){
    		instance.PlayMusic(clipName);
		}else{
			instance.PlayAndForget(clipName);
		}
	}
	public static void Play3D(string clipName,Transform attachToThis){
		instance.PlayAndForget3D(clipName,attachToThis);
	}
	void PlayAndForget3D(string clipName,Transform attachToThis){
		var source = sources3D[current3DSource];
		// Reparenting makes the sound follow the target, and the source stays attached there until
		// its turn comes round again.
		source.transform.parent=attachToThis;
		current3DSource = (current3DSource+1) % sources3D.Length;
		PlayClip(clipName,source.audio);
	}
}
