/*
 * Behaviour whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class Close : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
