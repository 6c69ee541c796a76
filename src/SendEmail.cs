/*
 * Uploads the level set to the server with the email entered in the input field. Mail shows a
 * loading message and saves the editor's state before the upload coroutine starts. The coroutine
 * stores the email in PlayerPrefs and posts the Base64-encoded level text with its version, then
 * shows a success or failure message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using System;


public class SendEmail : MonoBehaviour 
{

	public InputField tex;

	// Use this for initialization
	void Start () {
        // The field starts with the last email used, or a default.
        tex.text = PlayerPrefs.GetString("email", "example@mail.com");
	}


	public void Mail()
	{
        UIMsgPanel.ShowMsg("Loading...");
        EditorField.inst.Save();
        StartCoroutine(StartMail());
	}
	
	IEnumerator StartMail()
	{   
        // The email is stored before the upload, so it is kept even if the request fails.
        PlayerPrefs.SetString("email", tex.text);
        
        string levels = LevelManager.inst.GetLevelsStr();
        // Double quotes become single quotes before encoding.
        levels = levels.Replace('"','\'');

        byte[] plainTextBytes = Encoding.UTF8.GetBytes(levels);
        string encoded = System.Convert.ToBase64String(plainTextBytes);

        WWWForm form = new WWWForm();
        form.AddField("ver", LevelManager.inst.version);
        form.AddField("mail", tex.text);

        form.AddField("data", encoded);

        WWW www = new WWW("https://game-server.example/app/mail.php", form);
        yield return www;
        Debug.Log("Send");
        if (www.error != null)
        {
            UIMsgPanel.ShowMsg("levels upload failed: " + www.error);
            // On error the success message is not shown.
            yield break;
        }
        UIMsgPanel.ShowMsg(string.Format("levels v{0} successfully uploaded to the server",LevelManager.inst.version));
        
	}

}
