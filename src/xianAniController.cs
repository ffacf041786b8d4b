using UnityEngine;

public class xianAniController : MonoBehaviour {
    private Animator ani;
    void Awake()
    {
        ani = transform.GetComponent<Animator>();
    }
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if(Input.GetMouseButtonDown(0))
        {
            ani.SetBool("isPlay",true);
        }
	}
}
