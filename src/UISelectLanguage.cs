/*
 * When its toggle turns on, saves this object's name as the chosen language.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;


public class UISelectLanguage : MonoBehaviour 
{


    public void OnValueChanged(bool value)
    {
        if (value)
        {
            GameSave.inst.language = name;        
        }

    }


}
