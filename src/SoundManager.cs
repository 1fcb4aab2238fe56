/*
 * Plays the game's audio through five scene AudioSources: one for one-shot effects and a pair each
 * for music and voice, so a new clip can fade in on the idle source of a pair while the audible
 * one fades out. PlayMusic and PlayVoice start the first clip directly on source 1 and send every
 * later request to CrossFadeMusic or CrossFadeVoice. Those load the clip into the idle source,
 * start it at volume 0, and set a fading flag with a start time. Update then ramps both volumes
 * linearly each frame and, once the fade time has passed, stops the old source and swaps the
 * active index. Start must run before any other call, and everything stays silent until
 * UpdatePlayerVolumes supplies nonzero player volumes.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {


    /// <summary>
    /// Seconds a music crossfade lasts; MUSIC_VOL scales the player's music volume, so a player
    /// volume of 1 gives a source volume of 0.8.
    /// </summary>
    public const float	MUSIC_FADINGOUT_TIME	= 1.2f;
    public const float	MUSIC_VOL				= 0.8f;
    /// <summary>
    /// Voice crossfades are shorter, at 0.2 seconds, and voice plays at the player's full voice
    /// volume.
    /// </summary>
    public const float	VOICE_FADINGOUT_TIME	= 0.2f;
    public const float	VOICE_VOL				= 1.0f;
    
    //One shot sound source
    private AudioSource m_OneShotSource;
    
    //Music sources and infos
    private AudioSource m_MusicSource1;
    private AudioSource m_VoiceSource1;
    private AudioSource m_MusicSource2;
    private AudioSource m_VoiceSource2;
    /// <summary>
    /// Which source of the music pair is audible, always 1 or 2; the other source is idle or fading
    /// in.
    /// </summary>
    private int			m_MusicActive;
    /// <summary>
    /// True from a started CrossFadeMusic until Update finishes the fade; while it is set, further
    /// crossfade requests are dropped, not queued.
    /// </summary>
    private bool 		m_MusicFading;
    private float 		m_MusicStartFadingTime;
    /// <summary>
    /// Set by the first successful PlayMusic and not cleared in this class, so every later
    /// PlayMusic crossfades.
    /// </summary>
    private bool 		m_WasMusicPlaying;
    /// <summary>
    /// Same roles as the music fields above, for the voice pair.
    /// </summary>
    private int			m_VoiceActive;
    private bool 		m_VoiceFading;
    private float 		m_VoiceStartFadingTime;
    private bool 		m_WasVoicePlaying;
    
    //References to other game objects
    private GameManager	m_GameManager;
    
    //Volumes of the game
    private float		m_PlayerMusicVolume;
    /// <summary>
    /// Player-chosen levels multiplied into every source volume; they start at 0 in Start, so
    /// nothing is heard until UpdatePlayerVolumes is called.
    /// </summary>
    private float		m_PlayerVoiceVolume;
    private float		m_PlayerSoundVolume;
    
    

	void Start ()
    {
        // Sources are found by GameObject name, so the scene must contain objects with exactly
        // these names, each carrying an AudioSource, or this lookup throws.
        m_OneShotSource 		= GameObject.Find("SoundSource").GetComponent<AudioSource>();
        
        m_MusicSource1 			= GameObject.Find("MusicSource").GetComponent<AudioSource>();
        m_MusicSource2 			= GameObject.Find("MusicSource2").GetComponent<AudioSource>();
        m_VoiceSource1 			= GameObject.Find("VoiceSource").GetComponent<AudioSource>();
        m_VoiceSource2 			= GameObject.Find("VoiceSource2").GetComponent<AudioSource>();
        
        m_MusicSource1.playOnAwake 	= false;
        // Music loops so it keeps playing until a crossfade replaces it; the voice sources below
        // play once.
        m_MusicSource1.loop 	= true;
        m_MusicSource2.playOnAwake 	= false;
        m_MusicSource2.loop 	= true;
        m_MusicActive 			= 1;
        m_MusicFading 			= false;
        m_MusicStartFadingTime 	= 0;
        m_WasMusicPlaying 		= false;
        
        m_VoiceSource1.playOnAwake 	= false;
        m_VoiceSource1.loop 	= false;
        m_VoiceSource2.playOnAwake 	= false;
        m_VoiceSource2.loop 	= false;
        m_VoiceActive 			= 1;
        m_VoiceFading 			= false;
        m_VoiceStartFadingTime 	= 0;
        m_WasVoicePlaying 		= false;
        
        m_GameManager 			= GameObject.Find("GameManager").GetComponent<GameManager>();
        m_PlayerMusicVolume		= 0;
	    m_PlayerSoundVolume		= 0;
        m_PlayerVoiceVolume		= 0;
        
	}
	

	void Update ()
    {
        //Fading between musics management
        if(m_MusicFading)
        {
            // Fade finished: silence and stop the outgoing source, give the incoming one its full
            // level, and make it the active one.
            if((Time.time - m_MusicStartFadingTime) > MUSIC_FADINGOUT_TIME)
            {
                if(m_MusicActive == 1)
                {
                    m_MusicSource1.volume = 0.0f;
                    m_MusicSource1.Stop();
                    m_MusicSource2.volume = MUSIC_VOL * m_PlayerMusicVolume;
                    m_MusicActive = 2;
                }
                else
                {
                    m_MusicSource2.volume = 0.0f;
                    m_MusicSource2.Stop();
                    m_MusicSource1.volume = MUSIC_VOL * m_PlayerMusicVolume;
                    m_MusicActive = 1;
                }
                
                m_MusicFading = false;
            }
            
            else
            {
                // Linear ramp: with a player music volume of 1, at 0.6 s into the 1.2 s fade the
                // outgoing source gets 0.8 × (1 − 0.5) = 0.4 and the incoming one 0.8 × 0.5 = 0.4.
                // The player volume is read every frame, so a change made mid-fade applies at
                // once.
                if(m_MusicActive == 1)
                {
                    m_MusicSource1.volume = MUSIC_VOL * m_PlayerMusicVolume *(1.0f - (Time.time - m_MusicStartFadingTime)/MUSIC_FADINGOUT_TIME);
                    m_MusicSource2.volume = MUSIC_VOL * m_PlayerMusicVolume * (0.0f + (Time.time - m_MusicStartFadingTime)/MUSIC_FADINGOUT_TIME);
                }
                else
                {
                    m_MusicSource2.volume = MUSIC_VOL * m_PlayerMusicVolume * (1.0f - (Time.time - m_MusicStartFadingTime)/MUSIC_FADINGOUT_TIME);
                    m_MusicSource1.volume = MUSIC_VOL * m_PlayerMusicVolume * (0.0f + (Time.time - m_MusicStartFadingTime)/MUSIC_FADINGOUT_TIME);
                }
            }
        }
        
        //Fading between voices management
        if(m_VoiceFading)
        {
            // Same completion step as the music, after 0.2 seconds.
            if((Time.time - m_VoiceStartFadingTime) > VOICE_FADINGOUT_TIME)
            {
                if(m_VoiceActive == 1)
                {
                    m_VoiceSource1.volume = 0.0f;
                    m_VoiceSource1.Stop();
                    m_VoiceSource2.volume = VOICE_VOL * m_PlayerVoiceVolume;
                    m_VoiceActive = 2;
                }
                else
                {
                    m_VoiceSource2.volume = 0.0f;
                    m_VoiceSource2.Stop();
                    m_VoiceSource1.volume = VOICE_VOL * m_PlayerVoiceVolume;
                    m_VoiceActive = 1;
                }
                
                m_VoiceFading = false;
            }
            
            else
            {
                // Same linear ramp; at 0.1 s both voice sources sit at half the player voice
                // volume.
                if(m_VoiceActive == 1)
                {
                    m_VoiceSource1.volume = VOICE_VOL * m_PlayerVoiceVolume *(1.0f - (Time.time - m_VoiceStartFadingTime)/VOICE_FADINGOUT_TIME);
                    m_VoiceSource2.volume = VOICE_VOL * m_PlayerVoiceVolume * (0.0f + (Time.time - m_VoiceStartFadingTime)/VOICE_FADINGOUT_TIME);
                }
                else
                {
                    m_VoiceSource2.volume = VOICE_VOL * m_PlayerVoiceVolume * (1.0f - (Time.time - m_VoiceStartFadingTime)/VOICE_FADINGOUT_TIME);
                    m_VoiceSource1.volume = VOICE_VOL * m_PlayerVoiceVolume * (0.0f + (Time.time - m_VoiceStartFadingTime)/VOICE_FADINGOUT_TIME);
                }
            }
        }
	}
    
    
    //Play new music only if current one is near the end
    public void PlayMusicIfAlmostDone(string newSndName)
    {
        // Compares the played fraction of the active clip with 0.8: for a 100 s clip, at 79 s the
        // ratio is 0.79 and the request is ignored, while at 80 s it goes through to PlayMusic.
        if(m_MusicActive == 1)
        {
            if(m_MusicSource1.time/m_MusicSource1.clip.length < 0.8f)
            {
                return;
            }
        }
        
        else
        {
            if(m_MusicSource2.time/m_MusicSource2.clip.length < 0.8f)
            {
                return;
            }
        }
        
        PlayMusic(newSndName);
    }
    
    
    //Main music is loopable
    public void PlayMusic(string sndName)
    {
        // Only the very first music request plays directly on source 1; later ones go through the
        // crossfade.
        if(m_WasMusicPlaying)
        {
            CrossFadeMusic(sndName);
        }
        
        else
        {
            // A clip missing from a Resources folder leaves the music state untouched, so a later
            // call can still take this direct path.
            var clip = Resources.Load(sndName) as AudioClip;
            if(clip)
            {
                m_MusicSource1.clip = clip;
                m_MusicSource1.volume = MUSIC_VOL * m_PlayerMusicVolume;
                m_MusicSource1.Play();
                m_WasMusicPlaying = true;
            }
            else
            {
                Debug.LogWarning("Clip not found in Resources: " + sndName);
            }
        }
    }
    
    
    public void CrossFadeMusic(string sndName)
    {
        // A request made during a running fade is dropped rather than queued.
        if(m_MusicFading)
        {
            return;
        }
        
        if(m_MusicActive == 1)
        {
            // Asking for the clip that is already active is ignored; the check compares the
            // requested string with the loaded clip's name.
            if(m_MusicSource1.clip != null && m_MusicSource1.clip.name == sndName)
            {
                return;
            }
        }
        
        else
        {
            if(m_MusicSource2.clip != null && m_MusicSource2.clip.name == sndName)
            {
                return;
            }
        }
        
        if(m_MusicActive == 1)
        {
            // The new clip goes onto the idle source at volume 0; if loading fails, the method
            // returns before any fade state is set, so the current music keeps playing.
            var clip = Resources.Load(sndName) as AudioClip;
            if(clip)
            {
                m_MusicSource2.clip = clip;
                m_MusicSource2.volume = 0.0f;
            }
            else
            {
                Debug.LogWarning("Clip not found in Resources: " + sndName);
                return;
            }
        }
        
        else
        {
            var clip = Resources.Load(sndName) as AudioClip;
            if(clip)
            {
                m_MusicSource1.clip = clip;
                m_MusicSource1.volume = 0.0f;
            }
            else
            {
                Debug.LogWarning("Clip not found in Resources: " + sndName);
                return;
            }
        }
        
        // The start time feeds Update's ramp; Update handles all later volume changes and the swap
        // of m_MusicActive.
        m_MusicFading = true;
        m_MusicStartFadingTime = Time.time;
        
        if(m_MusicActive == 1)
        {
            m_MusicSource2.Play();
        }
        
        else
        {
            m_MusicSource1.Play();
        }
    }
    
    //Sound One shot
    public void FireSound(string sndName)
    {
        //Mute check
        if(m_PlayerSoundVolume == 0.0f)
        {
            return;
        }
        
        // Unlike music and voice, a missing clip here is skipped without a warning. The one-shot
        // source's volume is set just before each play, so the latest player sound volume is used.
        var clip = Resources.Load(sndName) as AudioClip;
        if(clip)
        {
            m_OneShotSource.volume = m_PlayerSoundVolume;
            m_OneShotSource.PlayOneShot(clip);
        }
    }
    
    
    //Use this function when user change his volumes in settings
    public void UpdatePlayerVolumes(float newMusicVol, float newSoundVol, float newVoiceVol)
    {
        m_PlayerSoundVolume = newSoundVol;
        m_PlayerMusicVolume = newMusicVol;
        m_PlayerVoiceVolume = newVoiceVol;
        
        // Only the active source of each pair is set here. During a fade, Update recomputes both
        // sources from the new values on the next frame, and the one-shot volume is applied on the
        // next FireSound.
        if(m_MusicActive == 1)
        {
            m_MusicSource1.volume = MUSIC_VOL * m_PlayerMusicVolume;
        }
        else
        {
            m_MusicSource2.volume = MUSIC_VOL * m_PlayerMusicVolume;
        }
        
        if(m_VoiceActive == 1)
        {
            m_VoiceSource1.volume = VOICE_VOL * m_PlayerVoiceVolume;
        }
        else
        {
            m_VoiceSource2.volume = VOICE_VOL * m_PlayerVoiceVolume;
        }
    }
    
    
    //Main voice isn't played in loop
    public void PlayVoice(string sndName)
    {
        // As with music, only the first voice plays directly on source 1. Voice sources don't
        // loop, so a finished voice keeps its clip on the active source.
        if(m_WasVoicePlaying)
        {
            CrossFadeVoice(sndName);
        }
        
        else
        {
            var clip = Resources.Load(sndName) as AudioClip;
            if(clip)
            {
                m_VoiceSource1.clip = clip;
                m_VoiceSource1.volume = VOICE_VOL * m_PlayerVoiceVolume;
                m_VoiceSource1.Play();
                m_WasVoicePlaying = true;
            }
            else
            {
                Debug.LogWarning("Clip not found in Resources: " + sndName);
            }
        }
    }
    
    
    //Volume of the voice goes to 0, this function should be called as rarely as possible since it's not smooth
    public void StopVoice()
    {
        // Only the active source is silenced and stopped, so the next voice request's fade and a
        // volume change leave it quiet.
        if(m_VoiceActive == 1)
        {
            m_VoiceSource1.volume = 0.0f;
            m_VoiceSource1.Stop();
        }
        
        else
        {
            m_VoiceSource2.volume = 0.0f;
            m_VoiceSource2.Stop();
        }
    }
    
    
    public void CrossFadeVoice(string sndName)
    {
        if(m_VoiceFading)
        {
            return;
        }
        
        // Because a finished voice keeps its clip, asking again for the same voice name while it
        // is the active clip is ignored rather than replayed.
        if(m_VoiceActive == 1)
        {
            if(m_VoiceSource1.clip != null && m_VoiceSource1.clip.name == sndName)
            {
                return;
            }
        }
        
        else
        {
            if(m_VoiceSource2.clip != null && m_VoiceSource2.clip.name == sndName)
            {
                return;
            }
        }
        
        if(m_VoiceActive == 1)
        {
            // Same load-and-prepare step as CrossFadeMusic, with Update completing the swap after
            // VOICE_FADINGOUT_TIME.
            var clip = Resources.Load(sndName) as AudioClip;
            if(clip)
            {
                m_VoiceSource2.clip = clip;
                m_VoiceSource2.volume = 0.0f;
            }
            else
            {
                Debug.LogWarning("Clip not found in Resources: " + sndName);
                return;
            }
        }
        
        else
        {
            var clip = Resources.Load(sndName) as AudioClip;
            if(clip)
            {
                m_VoiceSource1.clip = clip;
                m_VoiceSource1.volume = 0.0f;
            }
            else
            {
                Debug.LogWarning("Clip not found in Resources: " + sndName);
                return;
            }
        }
        
        m_VoiceFading 			= true;
        m_VoiceStartFadingTime 	= Time.time;
        
        // The idle source starts at volume 0, and Update raises it over 0.2 seconds while lowering
        // the active one.
        if(m_VoiceActive == 1)
        {
            m_VoiceSource2.Play();
        }
        
        else
        {
            m_VoiceSource1.Play();
        }
    }

}
