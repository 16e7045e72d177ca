/*
 * Holds the inspector values index and powerNum. Its Start and Update are empty.
 */
using Peekaboo;
using UnityEngine;

public class Power : MonoBehaviour
{
   
    public int index;
    public int powerNum;

    void Start()
    {
      
    }

    void Update()
    {
        
    }
}
