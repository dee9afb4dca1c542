/*
 * Plays background music and sound effects across scenes. Start loads clip sets from Resources,
 * reads the BGM and SE switches from PlayerPrefs and applies the matching mixer snapshot. Sound
 * effects go through a queue that a coroutine hands to idle sources, while music uses one looping
 * source. snapShotDirection changes the switches, saves them and cross-fades the mixer, and Update
 * can mute and later restore both switches through two flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System;

public class soundManager : SingletonMonoBehaviour<soundManager>
{
    [SerializeField]
    private AudioMixer Mixer;

    /// <summary>
    /// Indexed by snapShotState, so the array order must match all, all_off, bgm_off.
    /// </summary>
    [SerializeField]
    private AudioMixerSnapshot[] snapShot;

    [SerializeField]
    private AudioSource bgmSource;

    [SerializeField]
    private AudioSource[] seSources;
    /// <summary>
    /// True while the queue coroutine runs, so PlaySe starts at most one at a time.
    /// </summary>
    private bool isLoopSeCorutine = false;

    private bool stopAllSoundForAdmob = false;
    private bool startAllSoundForAdmob = false;
    /// <summary>
    /// Switch values saved when sound is muted, which the start flag restores.
    /// </summary>
    private bool admobBgm;
    private bool admobSe;

    static readonly string bgmPrfx = "bgmDirection";
    static readonly string sePrfx = "seDirection";
    public static readonly string defaultBgmName = "opening";

    /// <summary>
    /// Slot 0 holds the target snapshot and slot 1 the previous one; with weights 1 and 0 the mixer
    /// moves fully to slot 0.
    /// </summary>
    private AudioMixerSnapshot[] currentSnapshots = new AudioMixerSnapshot[2];
    private float[] directionWeights = new float[] { 1,0 };
    private string currentBgm = string.Empty;

    private List<AudioClip> seQueue = new List<AudioClip>();

    /// <summary>
    /// Keyed by the int value of soundManger_clipState; setClips must have filled a type before
    /// getClips reads it, because the dictionary indexer throws for a missing key.
    /// </summary>
    public Dictionary<int, audioClips> clips = new Dictionary<int, audioClips>();

    public bool onBgm
    {
        get;
        private set; 
    }

    public bool onSe
    {
        get;
        private set;
    }

    public void setClips(soundManger_clipState type,string folderName) {
        clips[(int)type] = new audioClips(folderName);
    }

    public audioClips getClips(soundManger_clipState type)
    {
        return clips[(int)type];
    }

    public class audioClips
    {
        public AudioClip[] clips;
        /// <summary>
        /// Maps each clip name to its array index; when names repeat, the last clip wins.
        /// </summary>
        public Dictionary<string, int> index = new Dictionary<string, int>();

        public audioClips(string resouceFolderName)
        {
            clips = Resources.LoadAll<AudioClip>(resouceFolderName);

            if (clips == null)
            {
                Debug.LogError(resouceFolderName + "というファイル名はResoucesに存在しないよ");
            }

            for (var i = 0; i < clips.Length; i++)
            {
                index[clips[i].name] = i;
            }
        }

        public int lenth()
        {
            return clips.Length;
        }
        
        public bool hasName(string souceName) {
            return index.ContainsKey(souceName);
        }

        public AudioClip getSouce(string souceName) {
            if (!index.ContainsKey(souceName)) {
                return null;
            }

            return clips[index[souceName]];
        }
    }

    //=============================================================

    public enum snapShotState : int
    {
        all = 0 ,
        all_off = 1,
        bgm_off =2,
    }

    protected override void Awake()
    {
        base.Awake();
        // Keeps the manager and its audio sources alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private void Start () {
        setClips(soundManger_clipState.SE, "Sound/SE");
        setClips(soundManger_clipState.BGM, "Sound/BGM");
        
        // Both switches default to on when nothing has been saved.
        onBgm = PlayerPrefs.GetInt(bgmPrfx, 1) == 1;
        onSe = PlayerPrefs.GetInt(sePrfx, 1) == 1;

        currentSnapshots[0] = onBgm ? getSnapShot(snapShotState.all) : getSnapShot(snapShotState.bgm_off);
        // Lets a later switch to BGM on start the default track even if nothing has played yet.
        currentBgm = defaultBgmName;
        Mixer.TransitionToSnapshots(currentSnapshots, directionWeights, 0f);
    }

    private void Update()
    {
        if (stopAllSoundForAdmob)
        {
            // Saves the current switches before muting so the restore flag can reapply them;
            // snapShotDirection also writes the muted state to PlayerPrefs.
            admobBgm = onBgm;
            admobSe = onSe;
            if (admobBgm)
            {
                onBgm = false;
            }
            if (admobSe)
            {
                onSe = false;
            }
            snapShotDirection(onSe, onBgm);
            stopAllSoundForAdmob = false;
        }
        if (startAllSoundForAdmob)
        {
            snapShotDirection(admobSe, admobBgm);
            startAllSoundForAdmob = false;
        }
    }

    public readonly int special_bgm_story = 20;
    public readonly int special_bgm_end_pageCount = 33;
    public readonly int special_bgm_change_pageCount = 63;

    public void Play(string name, soundManger_clipState state) {
        if (state == soundManger_clipState.BGM || state == soundManger_clipState.BGM_PRELOAD) {
            PlayBgm(name, state);
        }
        else if (state == soundManger_clipState.SE || state == soundManger_clipState.SE_PRELOAD)
        {
            PlaySe(name, state);
        }
    }

    public void PlayBgm(string name, soundManger_clipState state = soundManger_clipState.BGM, bool isLoop = true )
    {
        // The BGM asked for is already set, so it goes on without restarting.
        if (bgmSource.clip != null && bgmSource.clip.name == name)
        {
            return;
        }

        var clip = getBgm(name,state);
        if (clip == null)
        {
            return;
        }

        bgmSource.Stop();
        bgmSource.clip = clip;
        bgmSource.loop = isLoop;
        bgmSource.Play();
        currentBgm = bgmSource.clip.name;
    }

    private AudioClip getBgm(string name, soundManger_clipState state)
    {
        // Returns null when music is off or no name is given, so PlayBgm then leaves the current
        // clip untouched.
        if (!onBgm || string.IsNullOrEmpty(name))
        {
            return null;
        }

        AudioClip clip = getClips(state).getSouce(name);
        if (clip == null)
        {
            // Falls back to the other BGM clip set and logs that the wrong set was used.
            clip = getClips((state == soundManger_clipState.BGM ?  soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM)).getSouce(name);

            Debug.LogError((state == soundManger_clipState.BGM ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM).ToString() + " 用のサウンドを参照してるよ");
        }
        if (clip == null)
        {
            Debug.LogError(name + " は " + state.ToString() + " にないよ");
        }

        return clip;
    }

    public void StopBgm()
    {
        if (bgmSource.clip == null)
        {
            return;
        }

	    bgmSource.Stop();
        // Unloading the data and clearing currentBgm mean a later BGM switch-on does not restart
        // this track.
        bgmSource.clip.UnloadAudioData();
        bgmSource.clip = null;
        currentBgm = string.Empty;
    }

    public void PlaySe(string name, soundManger_clipState state = soundManger_clipState.SE)
    {
        if (!onSe)
        {
            return;
        }

        var clip = getClips(state).getSouce(name);
        if (clip == null)
        {
            clip = getClips(state == soundManger_clipState.SE_PRELOAD ? soundManger_clipState.SE : soundManger_clipState.BGM).getSouce(name);

            Debug.LogError((state == soundManger_clipState.SE_PRELOAD ? soundManger_clipState.SE : soundManger_clipState.BGM).ToString() + " 用のサウンドを参照してるよ");
        }
        if (clip == null)
        {
            Debug.LogError(name + " は " + state.ToString() + " にないよ");
        }

        seQueue.Add(clip);
        // Only the first call starts the coroutine; later calls just add to the queue.
        if (isLoopSeCorutine) return;
        isLoopSeCorutine = true;
       
        StartCoroutine(PlaySe(state));
    }

    private IEnumerator PlaySe(soundManger_clipState state)
    {
        while (true)
        {
            // At most one queued clip starts per frame because the loop breaks after the first
            // idle source; for example, three queued clips with two idle sources start over three
            // frames.
            for (var i = 0; i < seSources.Length; i++)
            {
                if (!seSources[i].isPlaying && seQueue.Count > 0)
                {
                    seSources[i].clip = seQueue[0];
                    seSources[i].Play();
                    seQueue.RemoveAt(0);
                    break;
                }
            }

            // Ends once the queue is empty or SE is off, dropping anything left and resetting the
            // flag so the next PlaySe starts a new loop; a single clip that starts at once ends
            // the coroutine in the same frame.
            if (seQueue.Count == 0 || !onSe)
            {
                seQueue.Clear();
                isLoopSeCorutine = false;
                yield break;
            }
            yield return null;
        }
    }

    public void StopAllSe()
    {
        seQueue.Clear();

        for (int i = 0; i < seSources.Length; i++)
        {
            // Sources with no clip are skipped; the others are stopped, unloaded and cleared.
            if (seSources[i].clip == null) continue;

            seSources[i].Stop();
            seSources[i].clip.UnloadAudioData();
            seSources[i].clip = null;
        }
    }

    public void StopSe(string name)
    {
        for (int i = 0; i < seSources.Length; i++)
        {
            // Only sources whose clip has the given name are stopped.
            if (seSources[i].clip == null || (seSources[i].clip != null && seSources[i].clip.name != name)) continue;

            seSources[i].Stop();
            seSources[i].clip.UnloadAudioData();
            seSources[i].clip = null;
        }
    }

    public void snapShotDirection(bool onSe,bool onBgm){
        this.onSe = onSe;
        this.onBgm = onBgm;
        
        //bgmを再生する場合は、snapShot変更前に設定したい
        if (onBgm && !string.IsNullOrEmpty(currentBgm))
        {
            PlayBgm(currentBgm, currentBgm == defaultBgmName ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.SE_PRELOAD);
        }
        
        //SEを止める場合は、snapShot変更前に設定したい
        if (!onSe)
        {
            StopAllSe();
        }

        // The bgm_off target is used only when music is off, since _snapShotDirection picks all
        // when music is on; both switches are then saved.
        _snapShotDirection(getSnapShot(snapShotState.bgm_off), onBgm);
        PlayerPrefs.SetInt(sePrfx, onSe ? 1 : 0);
        PlayerPrefs.SetInt(bgmPrfx, onBgm ? 1 : 0);
    }
    
    private void _snapShotDirection(AudioMixerSnapshot targesnapshots,bool isOnBgm ,float changeSpeed = 1.5f) {

        // Moves the current snapshot into the fading-out slot before choosing the new one, then
        // cross-fades over changeSpeed seconds, 1.5 by default.
        currentSnapshots[1] = currentSnapshots[0];

        if (isOnBgm)
        {
            currentSnapshots[0] = getSnapShot(snapShotState.all);
        }
        else {
            currentSnapshots[0] = targesnapshots;
        }

        Mixer.TransitionToSnapshots(currentSnapshots, directionWeights, changeSpeed);
    }

    private AudioMixerSnapshot getSnapShot(snapShotState target)
    {
        return snapShot[(int)target];
    }

    IEnumerator delay(float time, Action callBack) {
        // Waits the given number of seconds, then calls the callback.
        yield return new WaitForSeconds(time);
        callBack();
        yield break;
    }
}
