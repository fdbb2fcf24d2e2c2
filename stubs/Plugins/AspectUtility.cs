/*
 * Stand-in for AspectUtility, a community script that the game used to keep its camera's aspect:
 * only mousePosition, the mouse position inside the camera's view. The stand-in camera fills the
 * screen, so it is the screen's mouse position.
 */
using UnityEngine;

public class AspectUtility : MonoBehaviour
{
    public static Vector3 mousePosition => Input.mousePosition;
}
