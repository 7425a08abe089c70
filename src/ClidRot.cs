/*
 * Spins the object around its Y axis with gravity off until its first collision with anything not
 * tagged Floor. After that it stops spinning and falls under gravity. The switch happens once, and
 * later collisions are ignored.
 */
using UnityEngine;

public class ClidRot : MonoBehaviour
{
    private bool isClid;
    public float rotSpeed = -250;

    private void OnEnable()
    {
        GetComponent<Rigidbody>().useGravity = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isClid)
        {
            return;
        }
        if(collision.gameObject.tag != "Floor")
        {
            isClid = true;
            GetComponent<Rigidbody>().useGravity = true;
        }
    }

    private void Update()
    {
        if (!isClid)
        {
            transform.Rotate(0, rotSpeed * Time.deltaTime, 0);
        }
    }
}
