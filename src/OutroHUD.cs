/*
 * Test buttons that respawn a chosen pooled zombie quantosZombies times at refPointZombietest, and
 * step that count up or down while showing it in a text field.
 */
using UnityEngine;
using UnityEngine.UI;


public class OutroHUD : MonoBehaviour
{
    public Transform refPointZombietest;
    public int quantosZombies;
    public Text textoQuantosZombies;

    public void BotaoTrocaZombie(string qualZombie)
    {
        // Every pooled clone is despawned first, so each press replaces the current set rather
        // than adding to it.
        Ez.Pooly.Pooly.DespawnAllClones();
        for (int a = 0; a < quantosZombies; a++)
        {
            Ez.Pooly.Pooly.Spawn(qualZombie, refPointZombietest.position, Quaternion.Euler(0, 0, 0));
        }
    }

    public void BotaoMaisZombies()
    {
        quantosZombies = quantosZombies + 1;
        textoQuantosZombies.text = quantosZombies.ToString();
    }

    public void BotaoMenosZombies()
    {
        quantosZombies = quantosZombies - 1;
        if (quantosZombies < 1)
        {
            quantosZombies = 1;
        }
        textoQuantosZombies.text = quantosZombies.ToString();
    }
}
