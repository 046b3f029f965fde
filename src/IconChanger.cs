/*
 * Looks up an ID across icon entries, each of which may hold several IDs, and applies the matching
 * entry's sprite to an Image. It also fills up to two optional Text labels, each framed by a
 * localized prefix and suffix. Start falls back to an Image on the same object if none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class IconChanger : MonoBehaviour {

    public InterfaceIconStruct[] iconStructs;
    public Image icon;
    public string text1Prefix;
    public string text1Suffix;
    public string text2Prefix;
    public string text2Suffix;
    public Text text1;
    public Text text2;

    [SerializeField]
    private bool localizeText1 = true;
    [SerializeField]
    private bool localizeText2 = true;

    void Start()
    {
        if(icon == null)
        {
            icon = GetComponent<Image>();
        }
    }

	public void SetIcon (string ID) 
	{
	    // The search does not stop at the first match, so if an ID appears in several entries the
	    // last one wins; with no match, nothing changes.
	    for (int index = 0; index < iconStructs.Length; index++)
	    {
	        for (int idIndex = 0; idIndex < iconStructs[index].ID.Length; idIndex++)
	        {
	            if (iconStructs[index].ID[idIndex] == ID)
	            {
	                icon.sprite = iconStructs[index].iconImage;

	                if (text1 != null)
	                {
	                    if(localizeText1)
	                    {
	                        text1.text = ScriptLocalization.Get(text1Prefix) + " " + ScriptLocalization.Get(iconStructs[index].text1) + " " + ScriptLocalization.Get(text1Suffix);
	                    }
	                    else
	                    {
	                        text1.text = ScriptLocalization.Get(text1Prefix) + " " + iconStructs[index].text1 + " " + ScriptLocalization.Get(text1Suffix);
	                    }
	                    
	                }

	                if (text2 != null)
	                {
	                    if(localizeText2)
	                    {
	                        text2.text = ScriptLocalization.Get(text2Prefix) + " " + ScriptLocalization.Get(iconStructs[index].text2) + " " + ScriptLocalization.Get(text2Suffix);
	                    }
	                    else
	                    {
	                        text2.text = ScriptLocalization.Get(text2Prefix) + " " + iconStructs[index].text2 + " " + ScriptLocalization.Get(text2Suffix);
	                    }
	                }
	            }
	        }
	    }
	}
}
