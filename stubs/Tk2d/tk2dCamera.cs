// Stand-in for 2D Toolkit (outside code, not rebuilt): tk2dCamera, a MonoBehaviour that sits beside a Camera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
}
