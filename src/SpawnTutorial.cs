/*
 * Advances the tutorial by one step when a "Player"-tagged collider enters the trigger, then
 * destroys this object.
 */
using UnityEngine;

public class SpawnTutorial : MonoBehaviour
{
    private TutorialUI tutorialUI;
    private HudManager hudManager;

    void Start()
    {
        tutorialUI = FindObjectOfType<TutorialUI>();
        hudManager = FindObjectOfType<HudManager>();
    }

    void CheckTutorialStep()
    {
        tutorialUI.StepsTutorial();
        Destroy(this.gameObject);
    }


    void OnTriggerEnter(Collider collision)
    {
        if(collision.tag == "Player")
        {
            CheckTutorialStep();
        }
    }
}
