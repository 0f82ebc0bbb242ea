/*
 * Stores a pair of public integer coordinates, xCoord and yCoord.
 */
using EduUtils.Visual;
using UnityEngine;

public class BottleController : MonoBehaviour
{
    public int xCoord, yCoord;
}
