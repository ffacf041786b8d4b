using UnityEngine;

public class TapControl : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))  
		{  
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);  
			RaycastHit hit;  
			Physics.Raycast(ray, out hit);  

			if(hit.transform != null && hit.transform.GetComponent<Click>() != null && hit.transform.gameObject != null){
                hit.transform.GetComponent<Click>().SendMessage();
			}
		} 
	}
}
