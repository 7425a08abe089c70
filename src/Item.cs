/*
 * Marks an obstacle. Unless isSafe is set, contact with an object tagged Ball during play ends the
 * run through UIManager.TryToEndGame, swaps in the hit material and plays the fail sound.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public bool isSafe;
    private void OnCollisionEnter(Collision collision)
    {
        if(UIManager.gameState != UIManager.GameState.InGame)
        {
            return;
        }

        if(isSafe)
        {
            return;
        }
        if (collision.gameObject.tag == "Ball")
        {
            UIManager.Instance.TryToEndGame();
            // Unity returns a copy of the materials array, so the edited array has to be assigned
            // back for the change to show.
            Material[] mats = GetComponent<MeshRenderer>().materials;
            mats[0] = UIManager.Instance.clidItemMat;
            GetComponent<MeshRenderer>().materials = mats;

            UIManager.Instance.PlayFailSound();
        }
    }

}
