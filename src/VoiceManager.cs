/*
 * Records the player's voice from the first microphone and either plays it straight back (repeat
 * mode) or stores it as a WAV that replaces a named default clip (record mode). Each frame, Update
 * checks for a microphone and, for the active mode, starts a looping microphone capture if needed.
 * It then runs a state machine driven by the loudness that GetDBValue measures: loud input starts
 * copying the capture into a clip, and two quiet checks in a row end it. Repeat mode plays the
 * take back while switching talk animations on AnimationController. Record mode saves through
 * SavWav and sets a PlayerPrefs flag that PlayClip reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class VoiceManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to run Start; RepeatOn and RepeatOff act through it rather than
    /// through this.
    /// </summary>
    public static VoiceManager inst;
    public AudioSource microListener;
    AudioSource sourceAudio;
    public string animationName;

    public string choisenMicrophone;
    public int timeClip = 5;
    public int frequencyClip = 44100;
    AudioClip repeatClip = new AudioClip();
    AudioClip savedClip = new AudioClip();

    public List<AudioClip> defaultClips = new List<AudioClip>();

    /// <summary>
    /// Recorded clips keyed by default clip name; filled from disk by GetRepeatedClips and by
    /// SavedClip, and read by PlayClip.
    /// </summary>
    public Dictionary<string, AudioClip> repeatedClips = new Dictionary<string, AudioClip>();

    public bool loopClip;
    public string[] preloadClipNames;
    public bool repeatengOn = false;
    bool voiceListenerStarted;
    bool microDevices;//наличие подключенных микрофонов


    public float chekRecordTime = 1;//время ожидани€ для проверки тишины в записывающемс€ клипе
    /// <summary>
    /// chekRecordTime is reset from this value after each check, so this initializer, not the
    /// public field, sets every interval after the first one.
    /// </summary>
    float chekRecordTimeTemp = 1;

    public float chekPlayClipTime = 0.2f;//врем€ через которое будут отслеживться шумы во врем€ проигрывани€ повтор€емого клипа
    float chekPlayClipTimeTemp = 0.2f;

    /// <summary>
    /// Position of the microphone buffer when loud input was first heard; PlayRepetClip starts
    /// playback from here.
    /// </summary>
    int timeSemple;
    /// <summary>
    /// Grows by the frame time while recording and shrinks while playing, so playback stops after
    /// as long as the take was recorded.
    /// </summary>
    float realLenghtClip;//настоящее врем€ повтор€емого клипа
    bool firstChek;//нужна ли проверка второй раз или есть шум

    bool playingRepeatClip;//играет ли кажча повтор€емый клип

    public bool recordRepeatClip = false;//записываетс€ ли сейчас клип

    public float pausePreviosPlay = 0.5f;
    float pausePreviosPlayTemp = 0.5f;

    bool recordSavedCleap = false;
    bool recordOn;

    public UnityEvent endRecord = new UnityEvent();

    float lengthL;
    float samplesL;
    float samplesPerSec;
    float[] listenerSamples;

    public float volumeVoice;

    bool animationTalPlay;//если идет анимаци€ разговора

    void Start()
    {
        if (inst == null)
        {
            inst = this;
        }
        if (sourceAudio == null)
        {
            sourceAudio = transform.GetComponent<AudioSource>();
        }
        ChoiseDefaultMicrophone();
        // Saved WAVs load over several frames, so until a name's file has loaded PlayClip plays
        // nothing for a name flagged as recorded.
        StartCoroutine(GetRepeatedClips());
        inst.repeatengOn = false;
    }

    void Update()
    {
        ChekMicrophoneDevices();
        // Repeat mode runs only while the main panel is active and a microphone exists. Record
        // mode below needs only the microphone.
        if (repeatengOn == true && UIMap.current != null && UIMap.current.mainPanel != null && UIMap.current.mainPanel.isActiveAndEnabled && microDevices == true)
        {
            // CleanManager clears voiceListenerStarted, so the first active frame after a mode
            // change restarts the microphone.
            if (voiceListenerStarted == false)
            {
                ChoiseDefaultMicrophone();
                StartVoiceListener();
            }
            AnalyzeRepeatClip();
        }
        if (recordSavedCleap == true && microDevices == true)
        {
            if (voiceListenerStarted == false)
            {
                ChoiseDefaultMicrophone();
                StartVoiceListener();
            }
            AnalyzeRecordClip();
        }
    }

    void ChekMicrophoneDevices()
    {
        if (Microphone.devices.Length > 0)
        {
            microDevices = true;
        }
        else
        {
            microDevices = false;
        }
    }

    /// <summary>
    /// Takes the first listed device; with none connected, choisenMicrophone keeps its previous
    /// value.
    /// </summary>
    void ChoiseDefaultMicrophone()
    {
        foreach (string dev in Microphone.devices)
        {
            Debug.Log("dev " + dev);
        }
        if (Microphone.devices.Length > 0)
        {
            choisenMicrophone = Microphone.devices[0];
        }
    }

    /// <summary>
    /// Only arms record mode; capture starts in Update once AnalyzeRecordClip hears input above -15
    /// dB.
    /// </summary>
    public void RecAudioStart(string animName)
    {
        animationName = animName;
        Debug.Log("Record " + animName);
        CleanManager();
        recordSavedCleap = true;
    }

    /// <summary>
    /// The loop does not stop at the first match, so with repeated names the last match plays; an
    /// unknown name plays nothing.
    /// </summary>
    public void PlayDefaultClipVoice(string name)
    {
        AudioClip choisenClip = null;
        foreach (AudioClip clip in defaultClips)
        {
            if (name == clip.name)
            {
                choisenClip = clip;
            }
        }
        if (choisenClip != null)
        {
            sourceAudio.PlayOneShot(choisenClip);
        }
    }

    public void StartPlayClipCoroutine(string name)
    {
        PlayClip(name);
    }

    public void PlayClip(string name)
    {
        // GetInt returns 0 for a missing key, so a name that was never recorded plays its default
        // clip; a flag of 1 plays the recording only if it is in repeatedClips.
        if (PlayerPrefs.GetInt("default" + name) == 0)
        {
            PlayDefaultClipVoice(name);
        }
        else
        {
            if (repeatedClips.ContainsKey(name))
            {
                sourceAudio.PlayOneShot(repeatedClips[name]);
            }
        }
    }

    public void SavedClip()
    {
        // Writes the file under animationName, the name GetRepeatedClips loads at the next Start,
        // then sets the flag so PlayClip prefers the recording.
        SavWav.Save(animationName, savedClip);
        if (repeatedClips.ContainsKey(animationName))
        {
            repeatedClips[animationName] = savedClip;
        }
        else
        {
            repeatedClips.Add(animationName, savedClip);
        }
        PlayerPrefs.SetInt("default" + animationName, 1);
    }

    public void SavedClipInWEBGL()
    {
    }

    public void CleanClip()
    {
        savedClip = null;
        repeatClip = null;
        animationName = string.Empty;
    }

    public void StartVoiceListener()
    {
        sourceAudio.Stop();
        // Loops a 30-second buffer at 15000 Hz (450000 samples); microListener plays it so that
        // GetDBValue can read the microphone through the source's output.
        microListener.clip = Microphone.Start(choisenMicrophone, true, 30, 15000);
        microListener.loop = true;
        // Spins until the device has delivered its first samples, so playback starts on captured
        // data.
        while (Microphone.GetPosition(choisenMicrophone) <= 0) { }
        microListener.Play();
        iPhoneSpeaker.ForceToSpeaker();
        recordRepeatClip = false;
        voiceListenerStarted = true;
    }

    public void RepeatOn()
    {
        inst.repeatengOn = true;
        inst.CleanManager();
    }

    public void RepeatOff()
    {
        inst.repeatengOn = false;
        inst.CleanManager();
    }

    void AnalyzeRepeatClip()
    {
        AnimationController cont = AnimationController.inst;
        float db = GetDBValue(microListener);
        // Silence gives an RMS of 0, and Log10(0) is negative infinity, so the value is floored at
        // -160 dB.
        if (db < -160)
        {
            db = -160;
        }
        if (recordRepeatClip == false && playingRepeatClip == false)
        {
            // -15 dB is an RMS of about 0.018 against the 0.1 reference used in GetDBValue.
            if (db > -15)
            {
                recordRepeatClip = true;
                repeatClip = null;
                timeSemple = microListener.timeSamples;
                // Mono, 15000 Hz and as many samples as the capture buffer, so RecClip can copy
                // the whole buffer from its start.
                repeatClip = AudioClip.Create("repeatClip", microListener.clip.samples, 1, 15000, false);
                cont.PlayListening();
            }
        }
        else if (recordRepeatClip == true && playingRepeatClip == false)
        {
            RecClip();
            realLenghtClip += Time.deltaTime;
            // Loudness is checked only when the countdown expires, and two quiet checks in a row
            // end the take. With the 1-second interval, a voice that stops is echoed after about 1
            // to 2 seconds, and a loud check clears firstChek and starts counting again.
            if (chekRecordTime > 0)
            {
                chekRecordTime -= Time.deltaTime;
            }
            else
            {
                if (db < -15)
                {
                    if (firstChek == false)
                    {
                        firstChek = true;
                        chekRecordTime = chekRecordTimeTemp;
                    }
                    else
                    {
                        cont.ContinueAnimatorListening();
                        PlayRepetClip();
                        chekRecordTime = chekRecordTimeTemp;
                        firstChek = false;
                        recordRepeatClip = false;
                    }
                }
                else
                {
                    firstChek = false;
                    chekRecordTime = chekRecordTimeTemp;
                }
            }
        }
        else if (playingRepeatClip == true)
        {
            float dbPlayingClip = GetDBValue(sourceAudio);
            // Talking starts above -15 dB but only stops below -40 dB, checked every
            // chekPlayClipTime, so a level in between keeps the current animation.
            if (dbPlayingClip > -15 && animationTalPlay == false)
            {
                cont.PlayTalkInRepeat();
                animationTalPlay = true;
            }
            if (chekPlayClipTime > 0)
            {
                chekPlayClipTime -= Time.deltaTime;
            }
            else
            {
                if (dbPlayingClip < -40 && animationTalPlay == true)
                {
                    cont.StopTalkInRepeat();
                    animationTalPlay = false;
                    pausePreviosPlay = pausePreviosPlayTemp;
                }
                chekPlayClipTime = chekPlayClipTimeTemp;
            }
            realLenghtClip -= Time.deltaTime;
            // Once the take has played for as long as it was recorded, all flags reset and
            // StartVoiceListener stops sourceAudio and restarts the microphone for the next
            // phrase.
            if (realLenghtClip <= 0)
            {
                cont.StopTalkInRepeat();
                animationTalPlay = false;
                recordRepeatClip = false;
                playingRepeatClip = false;
                sourceAudio.Stop();
                sourceAudio.clip = null;
                StartVoiceListener();
                firstChek = false;
            }
        }
    }

    void AnalyzeRepeatClipWebGL()
    {

    }

    void AnalyzeRecordClip()
    {
        float db = GetDBValue(microListener);
        if (db < -160)
        {
            db = -160;
        }
        if (recordOn == false)
        {
            if (db > -15)
            {
                // Record mode restarts the microphone with a 15-second loop (225000 samples at
                // 15000 Hz) and sizes savedClip to match.
                microListener.clip = null;
                microListener.clip = Microphone.Start(choisenMicrophone, true, 15, 15000);
                microListener.Play();
                recordOn = true;
                repeatClip = null;
                timeSemple = microListener.timeSamples;
                savedClip = AudioClip.Create("savedClip", microListener.clip.samples, 1, 15000, false);

            }
        }
        else if (recordOn == true)
        {
            RecClip();
            realLenghtClip += Time.deltaTime;
            if (chekRecordTime > 0)
            {
                chekRecordTime -= Time.deltaTime;
            }
            else
            {
                if (db < -15)
                {
                    if (firstChek == false)
                    {
                        firstChek = true;
                        chekRecordTime = chekRecordTimeTemp;
                    }
                    else
                    {
                        chekRecordTime = chekRecordTimeTemp;
                        firstChek = false;
                        recordSavedCleap = false;
                        recordOn = false;
                        // endRecord fires before SavedClip writes the file and puts the clip into
                        // repeatedClips.
                        endRecord.Invoke();
                        SavedClip();
                    }
                }
                else
                {
                    firstChek = false;
                    chekRecordTime = chekRecordTimeTemp;
                }
            }
        }
    }

    void AnalyzeRecordClipWEBGL()
    {

    }

    //определ€ет текущий уровень звука
    float GetDBValue(AudioSource audiosource)
    {
        // Reads the latest 1024 output samples of channel 0 and returns 20*log10(RMS/0.1): an RMS
        // of 0.1 gives 0 dB and 0.01 gives -20 dB. It measures what a source is playing, which is
        // why the microphone is routed through microListener.
        int _SampleCount = 1024;
        float _UnclippedDb = 0.1f;
        float rmsValue;
        float[] samples = new float[_SampleCount];
        audiosource.GetOutputData(samples, 0);
        int i;
        float sum = 0;
        for (i = 0; i < _SampleCount; i++)
        {
            sum += samples[i] * samples[i];
        }
        rmsValue = Mathf.Sqrt(sum / _SampleCount);
        return 20 * Mathf.Log10(rmsValue / _UnclippedDb);
    }

    //записываем клип в переменную
    void RecClip()
    {
        // Samples per second come from the clip itself: 450000 samples over 30 s gives 15000, so
        // the buffer holds 100 seconds' worth, 1500000 floats. It is read from the capture's start
        // and written to the start of each clip whose mode flag is set.
        lengthL = microListener.clip.length;
        samplesL = microListener.clip.samples;

        samplesPerSec = samplesL / lengthL;
        listenerSamples = new float[(int)(samplesPerSec * 100)];
        microListener.clip.GetData(listenerSamples, 0);
        if (recordRepeatClip == true)
        {
            repeatClip.SetData(listenerSamples, 0);
        }
        if (recordSavedCleap == true)
        {
            savedClip.SetData(listenerSamples, 0);
        }
    }

    void StartRecordBuferWebGl()
    {
    }

    public void DefaultVoiceClipOn(string animName)
    {
        // Setting 0 makes PlayClip go back to the default clip; the recorded file and the
        // repeatedClips entry are kept.
        PlayerPrefs.SetInt("default" + animName, 0);
    }

    void PlayRepetClip()
    {
        // Starting at timeSemple skips the part of the looping buffer recorded before the voice
        // began; the volume is set after Play.
        playingRepeatClip = true;
        sourceAudio.loop = false;
        sourceAudio.Stop();
        sourceAudio.clip = repeatClip;
        sourceAudio.timeSamples = timeSemple;
        sourceAudio.Play();
        sourceAudio.volume = volumeVoice;
    }

    void PlayRepetClipInWEBGL()
    {
    }

    void StartListeningInWEbGl()
    {
    }

    IEnumerator GetRepeatedClips()
    {
        foreach (AudioClip clip in defaultClips)
        {
            // Each default clip name maps to name.wav in persistentDataPath, the file SavedClip
            // writes; an empty download is skipped.
            WWW myClip = new WWW("file:///" + Path.Combine(Application.persistentDataPath, clip.name) + ".wav");
            yield return myClip;//загружаем фал
            if (myClip.bytes.Length != 0)
            {
                AudioClip mClip = myClip.GetAudioClip();
                repeatedClips.Add(clip.name, mClip);
            }
        }
    }

    public void CleanManager()
    {
        // Called on each mode switch. Clearing voiceListenerStarted makes Update restart the
        // microphone, and resetting the timers and flags drops any take that is half recorded or
        // playing. recordSavedCleap and recordOn are left as they are.
        repeatClip = new AudioClip();
        voiceListenerStarted = false;
        timeSemple = 0;
        chekRecordTime = chekRecordTimeTemp;
        realLenghtClip = 0;
        firstChek = false;
        chekPlayClipTime = chekPlayClipTimeTemp;
        pausePreviosPlay = pausePreviosPlayTemp;
        playingRepeatClip = false;
        recordRepeatClip = false;
        lengthL = 0;
        samplesL = 0;
        samplesPerSec = 0;
    }

}
