/*
 * Moves this object along its local Z axis at floorSpeed times rate units per second, only during
 * InGame and Pass.
 */
using UnityEngine;

public class FloorMove : SingletonBehaviour<FloorMove>
{
    public float floorSpeed;

    public float rate = 1;

    private void LateUpdate()
    {
        if(UIManager.gameState == UIManager.GameState.InGame || UIManager.gameState == UIManager.GameState.Pass)
        {
            transform.Translate(0, 0, floorSpeed * rate * Time.deltaTime);
        }
    }
}
