/*
 * Stores integer x and y coordinates on a scene object.
 */
using UnityEngine;

public class CandyController : MonoBehaviour {

    public int xCoord;
    public int yCoord;

}
