/*
 * Each physics step, pushes the rigidbody along x with a constant force and along z with a force
 * from device tilt, both applied one unit above its position. A tilt of 0.2 gives a z force of
 * -10. Break pushes against the current x velocity.
 */
using UnityEngine;

public class AccelerometerInput : MonoBehaviour {
    public void Break(){
        var moveVelocity = gameObject.GetComponent <Rigidbody>().velocity;
        gameObject.GetComponent <Rigidbody>().AddForceAtPosition(new Vector3 (-moveVelocity.x,0,0),new Vector3( transform.position.x,transform.position.y + 1, transform.position.z));
    }

    void FixedUpdate () {
        gameObject.GetComponent <Rigidbody>().AddForceAtPosition(new Vector3 (10,0,-Input.acceleration.x * 50),new Vector3( transform.position.x,transform.position.y + 1, transform.position.z));
    }
}
