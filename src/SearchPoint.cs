/*
 * Cycles the first six children as a looping sign: Start collects and hides them, then each second
 * startAnima shows one more, and after the sixth it hides all and starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchPoint : MonoBehaviour
{
	private List<GameObject> points = new List<GameObject>();
	// Use this for initialization
	int index;
	void Start ()
	{

		for (int t = 0; t < 6; t++) {
			points.Add (transform.GetChild (t).gameObject);
			points [t].SetActive (false);
		}

		InvokeRepeating ("startAnima", 1f, 1f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void startAnima ()
	{
		points [index].SetActive (true);
		index++;
		if (index == 6) {
			for (int t = 0; t < 6; t++) {
				points [t].SetActive (false);
			}
			index = 0;
		}

	}
}
