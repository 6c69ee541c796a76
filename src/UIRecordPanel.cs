/*
 * Records and plays voice clips by name through VoiceManager. Each clip name is remembered before
 * the matching call, and "Hello" is the default name. Recording first asks the player to choose a
 * microphone when there are several, and reports when recording has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIRecordPanel : UIBasePanel {

    string playingClipName = "Hello";
    string recordClipName = "Hello";

    public bool microChosen = false;

    public void RecordClipForAnim(string name)
    {
        recordClipName = name;
        Record();
    }

    public void PlayClipForAnim(string name)
    {
        playingClipName = name;
        PlayClip();
    }

    public void DefaulClipOn(string nameanim)
    {
        VoiceManager.inst.DefaultVoiceClipOn(nameanim);
    }

    public void Record()
    {
        // Several devices with no choice made open the microphone panel; no devices shows a
        // message; exactly one device, or a choice already made, starts recording.
        if(Microphone.devices.Length > 1 && !microChosen)
        {
            UIMap.current.microphonePanel.ShowNext();
        }else if(Microphone.devices.Length == 0)
        {
            UIMap.current.messagePanel.ShowMessage("Включите микрофон!");
        }else
        {
        UIMap.current.messagePanel.ShowMessage("Запись началась! Говорите!");                
        VoiceManager.inst.endRecord.AddListener(ShowEndRecordMessage);
        VoiceManager.inst.RecAudioStart(recordClipName);
        // The choice is cleared after each recording, so the next recording with several devices
        // asks again.
        microChosen = false;
        }
    }
    
    private void PlayClip()
    {
        VoiceManager.inst.PlayClip(playingClipName);
    }

    public void ShowEndRecordMessage()
    {
        UIMap.current.messagePanel.ShowMessage("Готово!");
        // The listener removes itself, so each recording's end message is shown once.
        VoiceManager.inst.endRecord.RemoveListener(ShowEndRecordMessage);
    }


}
