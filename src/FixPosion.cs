/*
 * Every frame copies the parent's world position onto this object and leaves rotation and scale
 * unchanged.
 */
using UnityEngine;

public class FixPosion : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = transform.parent.position;
    }
}
