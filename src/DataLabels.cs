/*
 * Fills a UI Text label from data chosen by the type field, and builds localized objective strings
 * from an objective id and a count. Start runs as a coroutine: it waits briefly, falls back to the
 * Text on the same object, and only the USER_ID type writes anything, copying the account's user
 * ID. OnEnable reruns that coroutine so the label refreshes each time the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class DataLabels : MonoBehaviour
{
    public Text text;
    public DataLabelType type;
    public enum DataLabelType {
        MISSION_NAME,
        MISSION_OBJECTIVE1,
        MISSION_OBJECTIVE2,
        MISSION_OBJECTIVE3,
        CAMPAIGN_NAME,
        USER_ID
    }

    private static Dictionary<string, int> ut;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.01f);

        if (text == null) {
            text = GetComponent<Text>();
        }
        // Other enum values have no case here, so the label's text is left unchanged.
        switch (type) {
            case DataLabelType.USER_ID:
                text.text = Singleton<AccountData>.Instance.userID;
                break;
        }
    }

    void OnEnable() {
        StartCoroutine(Start());
    }

    //get object text by id
    public string GetTextByID(string id, int tick) {
        // Each known id joins localized words around the count with spaces, e.g. KILL_ALL with
        // tick 5 gives Get("Kill") + " 5 " + Get("Zombies"); WALK_METERS ignores tick, COMPLETED
        // returns a fixed literal, and unknown ids return NOT FOUND.
        switch (id) {
            case "KILL_ALL":
                return ScriptLocalization.Get("Kill") + " " + tick.ToString() + " " + ScriptLocalization.Get("Zombies");
            case "KILL_BOSS":
                return ScriptLocalization.Get("Kill") + " " + tick.ToString() + " " + ScriptLocalization.Get("Boss");
            case "WALK_METERS":
                return ScriptLocalization.Get("Specific point");
            case "SURVIVE_TIME":
                return ScriptLocalization.Get("Survival") + " " + tick.ToString() + " " + ScriptLocalization.Get("Seconds");
            case "FINISH_TIME":
                return ScriptLocalization.Get("Finish") + " " + tick.ToString() + " " + ScriptLocalization.Get("Seconds");
            case "RESCUE_SURVIVOR":
                return ScriptLocalization.Get("Rescue") + " " + tick.ToString() + " " + ScriptLocalization.Get("Survivals");
            case "DESTROY_OBJ":
                return ScriptLocalization.Get("Destroy") + " " + tick.ToString() + " " + ScriptLocalization.Get("Objects");
            case "COLLECT_OBJ":
                return ScriptLocalization.Get("Collect") + " " + tick.ToString() + " " + ScriptLocalization.Get("Objects");
            case "COMPLETED":
                return "Completo";
            default:
                break;
        }
        return "NOT FOUND";
    }

}
