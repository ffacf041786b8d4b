/*
 * On Awake shifts itself in local space by (x, -y, y) taken from its own position, then sinks two
 * units per second along its local down axis.
 */
using UnityEngine;

public class BoxFloat : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        transform.Translate(new Vector3(transform.position.x, -transform.position.y, transform.position.y));
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(-Vector3.up * 2 * Time.deltaTime, Space.Self);
    }
}
